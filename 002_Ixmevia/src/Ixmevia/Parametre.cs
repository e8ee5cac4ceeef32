/*
 * Extension methods fill a caller-sized SqlParameter array slot by slot before it goes to
 * MsSql1.YeniProcedure. Most overloads create a named, typed parameter at an index, optionally
 * with a value or direction. Another overload only sets the value of a parameter already placed
 * there.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Ixmevia
{
    public static class Parametre
    {
        /// <summary>
        /// parametre ekleme kütüphanesi;
        /// ekleme şekli Parametrelist.Ekle(0, "@ParametreIsmi",TipTuru.sqlIntge,değer);
        /// </summary>
        /// <param name="Parameters">Parametre Array</param>
        /// <param name="index">Parametre indis</param>
        /// <param name="parametername">Parametre İsmi</param>
        /// <param name="tip">Parametre SqlDbType türü</param>
        public static void Ekle(this SqlParameter[] Parameters, int index, string parametername, SqlDbType tip, object veri)
        {
            SqlParameter yeni = new SqlParameter(parametername, tip);
            // The index must be inside the array, or an IndexOutOfRangeException is thrown. Any
            // parameter already at that index is replaced.
            Parameters[index] = yeni;
            Parameters[index].Value = veri;
        }
        public static void Ekle(this SqlParameter[] Parameters, int index, string parametername, SqlDbType tip)
        {
            SqlParameter yeni = new SqlParameter(parametername, tip);
            Parameters[index] = yeni;
        }
        public static void Ekle(this SqlParameter[] Parameters, int index, object veri)
        {
            // This creates nothing, so the slot must already hold a parameter, as in Ekle(0, "@x",
            // SqlDbType.Int) followed by Ekle(0, 5). An empty slot throws a
            // NullReferenceException.
            Parameters[index].Value = veri;
        }

        public static void Ekle(this SqlParameter[] Parameters, int index, string parametername, SqlDbType tip, ParameterDirection yon)
        {
            SqlParameter yeni = new SqlParameter(parametername, tip);
            Parameters[index] = yeni;
            // A direction such as Output lets the value be read back from this same parameter
            // object after the procedure runs.
            Parameters[index].Direction = yon;
        }
    }
}
