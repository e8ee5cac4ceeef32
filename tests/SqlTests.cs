/*
 * Runs the R.DB MsSql wrapper and the Ixmevia MsSql1 wrapper against a live database through
 * System.Data.SqlClient. MsSql exposes its command, reader and connection for the test to drive
 * directly. MsSql1 calls stored procedures through YeniProcedure, using SqlParameter arrays filled
 * by the Ekle extension, and its SorguTipi argument chooses between reading rows into Okuyucu and
 * only writing. Tables and procedures are created with CREATE OR REPLACE on each run, so the tests
 * do not depend on earlier contents.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Ixmevia;
using R.DB;
using Xunit;

// Needs the SQL Server stand-in and MariaDB: bash stubs/SqlServer/start.sh
public class SqlTests
{
    /// <summary>
    /// An environment variable overrides the local connection string; the port follows the comma,
    /// as SqlClient expects.
    /// </summary>
    static readonly string Baglanti = Environment.GetEnvironmentVariable("SQLSERVER_CONNECTION")
        ?? "Server=127.0.0.1,14330;Database=ixmevia;User Id=ixmevia;Password=ixmevia;";

    /// <summary>
    /// Opens one connection for all commands and runs each as a non-query in order; using closes
    /// the connection even if one command fails.
    /// </summary>
    static void Calistir(params string[] komutlar)
    {
        using (var sql = new MsSql(Baglanti))
        {
            sql.Open();
            foreach (string komut in komutlar)
            {
                sql.command.CommandText = komut;
                sql.command.ExecuteNonQuery();
            }
        }
    }

    [Fact]
    public void MsSqlRunsBatchesAndReadsRows()
    {
        using (var sql = new MsSql(Baglanti))
        {
            sql.Open();
            sql.command.CommandText = "CREATE OR REPLACE TABLE test_ms (id INT, ad NVARCHAR(20), oran DOUBLE, fiyat DECIMAL(10,2), aktif BOOL, "
                + "zaman DATETIME, buyuk BIGINT, kucuk SMALLINT, minik TINYINT UNSIGNED, tek FLOAT)";
            sql.command.ExecuteNonQuery();
            sql.command.CommandText = "INSERT INTO test_ms VALUES (1, 'bir ş', 1.5, -2.25, TRUE, '2024-01-02 03:04:05', 5000000000, -7, 200, 0.5), "
                + "(2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)";
            // Both rows go in with one INSERT, so the affected-row count is 2.
            Assert.Equal(2, sql.command.ExecuteNonQuery());

            sql.command.CommandText = "SELECT * FROM test_ms ORDER BY id";
            sql.reader = sql.command.ExecuteReader();
            var satir = new object[10];
            Assert.True(sql.reader.Read());
            sql.reader.GetValues(satir);
            // Each column type reads back as its own CLR type: INT as int, DECIMAL as decimal,
            // BIGINT as long, SMALLINT as short, TINYINT UNSIGNED as byte and FLOAT as float.
            Assert.Equal(new object[] { 1, "bir ş", 1.5, -2.25m, true, new DateTime(2024, 1, 2, 3, 4, 5), 5000000000L, (short)-7, (byte)200, 0.5f }, satir);
            Assert.True(sql.reader.Read());
            sql.reader.GetValues(satir);
            // Only id is set in the second row, so the other nine columns read as DBNull.Value.
            Assert.All(satir.Skip(1), deger => Assert.Equal(DBNull.Value, deger));
            Assert.False(sql.reader.Read());
            // The reader is closed before the command runs again, because a connection allows only
            // one open reader.
            sql.reader.Close();

            sql.command.CommandText = "SELEC 1";
            // A syntax error surfaces as a SqlException thrown by the command itself.
            var hata = Assert.Throws<SqlException>(() => sql.command.ExecuteNonQuery());
            Assert.Contains("SQL syntax", hata.Message);
            sql.Close();
            Assert.Equal(ConnectionState.Closed, sql.connection.State);
        }
    }

    [Fact]
    public void MsSql1CallsStoredProcedures()
    {
        Calistir("CREATE OR REPLACE TABLE test_oyuncu (ad NVARCHAR(20), puan INT)",
            "CREATE OR REPLACE PROCEDURE test_ekle(IN t_ad NVARCHAR(20), IN t_puan INT) INSERT INTO test_oyuncu VALUES (t_ad, t_puan)",
            "CREATE OR REPLACE PROCEDURE test_listele() SELECT ad, puan FROM test_oyuncu ORDER BY puan",
            "CREATE OR REPLACE PROCEDURE test_bul(IN t_puan INT) SELECT ad FROM test_oyuncu WHERE puan >= t_puan ORDER BY ad",
            "CREATE OR REPLACE PROCEDURE test_temizle() DELETE FROM test_oyuncu",
            "CREATE OR REPLACE PROCEDURE test_hesap(IN t_puan INT, INOUT t_oran DECIMAL(10,2), OUT t_ad NVARCHAR(20), OUT t_zaman DATETIME, "
                + "OUT t_buyuk BIGINT, OUT t_kesir DOUBLE, OUT t_yok INT) "
                + "SELECT t_oran * 2, CONCAT('puan ', t_puan), '2020-02-03 04:05:06', t_puan * 10000000000, t_puan / 8, NULL "
                + "INTO t_oran, t_ad, t_zaman, t_buyuk, t_kesir, t_yok");

        var sql = new MsSql1(Baglanti);
        sql.Ac();
        // Given only a name, YeniProcedure runs the procedure; here it empties the table so rows
        // from earlier runs do not remain.
        sql.YeniProcedure("test_temizle");
        var p = new SqlParameter[2];
        // Ekle with index, name, type and value creates parameter 0; the form with no value leaves
        // it to a later Ekle(index, value).
        p.Ekle(0, "@t_ad", SqlDbType.NVarChar, "Ayşe");
        p.Ekle(1, "@t_puan", SqlDbType.Int);
        p.Ekle(1, 30);
        sql.YeniProcedure("test_ekle", p);
        // The same array is reused, and Ekle(index, value) replaces only the values before the
        // second insert.
        p.Ekle(0, "Veli");
        p.Ekle(1, 10);
        sql.YeniProcedure("test_ekle", p, SorguTipi.Yaz);

        // SorguTipi.Oku leaves the rows in Okuyucu, and ORDER BY puan puts Veli (10) before Ayşe
        // (30).
        sql.YeniProcedure("test_listele", SorguTipi.Oku);
        Assert.True(sql.Okuyucu.Read());
        Assert.Equal("Veli", sql.Okuyucu["ad"]);
        Assert.True(sql.Okuyucu.Read());
        Assert.Equal(30, sql.Okuyucu["puan"]);
        Assert.False(sql.Okuyucu.Read());
        // Okuyucu is closed before the next call on the same connection.
        sql.Okuyucu.Close();

        var bul = new SqlParameter[1];
        // Only puan 30 is at least 20, so Ayşe is the single row.
        bul.Ekle(0, "@t_puan", SqlDbType.Int, 20);
        sql.YeniProcedure("test_bul", bul, SorguTipi.Oku);
        Assert.True(sql.Okuyucu.Read());
        Assert.Equal("Ayşe", sql.Okuyucu.GetString(0));
        Assert.False(sql.Okuyucu.Read());
        sql.Okuyucu.Close();

        var hesap = new SqlParameter[7];
        hesap.Ekle(0, "@t_puan", SqlDbType.Int, 3);
        // Here the direction is set and the value follows in a separate Ekle; Precision and Scale
        // let the decimal output keep two places.
        hesap.Ekle(1, "@t_oran", SqlDbType.Decimal, ParameterDirection.InputOutput);
        hesap[1].Precision = 10;
        hesap[1].Scale = 2;
        hesap.Ekle(1, 1.25m);
        hesap.Ekle(2, "@t_ad", SqlDbType.NVarChar, ParameterDirection.Output);
        // A variable-length output parameter needs a Size so SqlClient can hold the returned text.
        hesap[2].Size = 20;
        hesap.Ekle(3, "@t_zaman", SqlDbType.DateTime, ParameterDirection.Output);
        hesap.Ekle(4, "@t_buyuk", SqlDbType.BigInt, ParameterDirection.Output);
        hesap.Ekle(5, "@t_kesir", SqlDbType.Float, ParameterDirection.Output);
        hesap.Ekle(6, "@t_yok", SqlDbType.Int, ParameterDirection.Output);
        sql.YeniProcedure("test_hesap", hesap, SorguTipi.Yaz);
        // With t_puan 3: 1.25 × 2 = 2.5, 3 × 10000000000 = 30000000000, 3 / 8 = 0.375, and the
        // NULL output reads as DBNull.Value; the first parameter is input only and is skipped.
        Assert.Equal(new object[] { 2.5m, "puan 3", new DateTime(2020, 2, 3, 4, 5, 6), 30000000000L, 0.375, DBNull.Value },
            hesap.Skip(1).Select(parametre => parametre.Value));

        // After the table is emptied, listing returns no rows.
        sql.YeniProcedure("test_temizle", SorguTipi.Yaz);
        sql.YeniProcedure("test_listele", SorguTipi.Oku);
        Assert.False(sql.Okuyucu.Read());
        sql.Okuyucu.Close();
        sql.Kapat();
        Assert.Equal(ConnectionState.Closed, sql.Baglanti.State);
    }

    [Fact]
    public void AcWithAWrongPasswordIsReportedNotThrown()
    {
        // Ac is expected to catch the login failure and write it out instead of throwing, with
        // both its own message and the server's reason in the output.
        string cikti = ProcessTests.ConsoleOutput(() => new MsSql1(Baglanti.Replace("Password=ixmevia", "Password=yanlis")).Ac());
        Assert.Contains("Hata : MsSql bağlantı Aç", cikti);
        Assert.Contains("Login failed for user 'ixmevia'", cikti);
    }
}
