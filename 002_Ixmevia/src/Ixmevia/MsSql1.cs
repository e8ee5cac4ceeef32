/*
 * Wraps one SQL Server connection and one reusable command for running stored procedures. The
 * constructor binds the command to the connection. Ac must open the connection before any
 * YeniProcedure call, and Kapat closes it afterwards. Each YeniProcedure overload overwrites the
 * command text, clears the old parameters and executes the procedure. With SorguTipi.Oku it leaves
 * an open reader in Okuyucu for the caller to consume; otherwise it discards any result rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace Ixmevia
{
    public enum SorguTipi
    {
        Oku,
        Yaz
    }
    
    public class MsSql1
    {
        public SqlDataReader Okuyucu;
        public SqlConnection Baglanti;
        public SqlCommand Komut = new SqlCommand();

        //####################################################################################
        /// <summary>
        /// MsSql veritabanı kütüphanesi
        /// </summary>
        /// <param name="baglanti_bilgisi">Server=Name;Database=Name;User Id=Name;Password=Name;</param>
        public MsSql1(string baglanti_bilgisi)
        {
            Baglanti = new SqlConnection(baglanti_bilgisi);
            this.Komut.Connection = Baglanti;
            // CommandTimeout is in seconds, so 10000 allows a procedure to run for about 2.8 hours
            // (10000 / 3600) before it times out.
            Komut.CommandTimeout = 10000;
        }

        /// <summary>
        /// tip chooses between reading rows into Okuyucu and executing only for side effects.
        /// </summary>
        public void YeniProcedure(string ProcedureName, SqlParameter[] Paramater, SorguTipi tip)
        {
            Komut.CommandText = ProcedureName;
            Komut.CommandType = CommandType.StoredProcedure;
            // Clearing is needed because the same command object is reused, and parameters from
            // the previous call would otherwise be sent again.
            Komut.Parameters.Clear();
            Komut.Parameters.AddRange(Paramater);
            switch (tip)
            {
                case SorguTipi.Oku:
                    // The reader holds the connection busy until it is closed. Unless the
                    // connection string enables multiple active result sets, a further call on
                    // this command fails while Okuyucu is still open.
                    Okuyucu = Komut.ExecuteReader();
                    break;
                case SorguTipi.Yaz:
                    Komut.ExecuteNonQuery();
                    break;
            }
        }
        /// <summary>
        /// Runs a procedure that takes no parameters and ignores any rows it returns.
        /// </summary>
        public void YeniProcedure(string ProcedureName)
        {
            Komut.CommandText = ProcedureName;
            Komut.CommandType = CommandType.StoredProcedure;
            Komut.Parameters.Clear();
            Komut.ExecuteNonQuery();
        }
        public void YeniProcedure(string ProcedureName, SorguTipi tip)
        {
            Komut.CommandText = ProcedureName;
            Komut.CommandType = CommandType.StoredProcedure;
            Komut.Parameters.Clear();
            switch (tip)
            {
                case SorguTipi.Oku:
                    Okuyucu = Komut.ExecuteReader();
                    break;
                case SorguTipi.Yaz:
                    Komut.ExecuteNonQuery();
                    break;
            }
        }
        public void YeniProcedure(string ProcedureName, SqlParameter[] Paramater)
        {
            Komut.CommandText = ProcedureName;
            Komut.CommandType = CommandType.StoredProcedure;
            Komut.Parameters.Clear();
            Komut.Parameters.AddRange(Paramater);
            Komut.ExecuteNonQuery();
        }
        //####################################################################################

        public void Ac()
        {
            try
            {
                // Checking the state lets Ac be called repeatedly. A failure is only printed, not
                // thrown, so the caller continues with a connection that is not open.
                if (Baglanti.State != ConnectionState.Open)
                {
                    Baglanti.Open();
                }
            }
            catch (Exception e)
            {
                Konsol.Yaz("[kkr]Hata : MsSql bağlantı Aç : " + e);
            }
        }
        public void Kapat()
        {
            try
            {
                // Close is skipped on a connection that is already closed, and errors are likewise
                // only printed.
                if (Baglanti.State != ConnectionState.Closed)
                {
                    Baglanti.Close();
                }
            }
            catch (Exception e)
            {
                Konsol.Yaz("[kkr]Hata : MsSql bağlantı Aç : " + e);
            }
        }
    }
}
