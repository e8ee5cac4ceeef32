/*
 * Runs both ends of a loopback TCP link on one thread. It listens, connects a client socket and
 * accepts it, then builds two Paket values on the client side, sends them, and reads them back
 * from the accepted socket with Oku. Each field is printed by the index it was added at, so
 * reordering the ekle calls means renumbering the get calls. Afterwards the sockets are closed and
 * Yordamlar calls three stored procedures through MsSql1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Ixmevia;
using UnityEngine;

namespace Ixmevia.Ornek
{
    public enum PaketAdlari { Giris = 1, Hareket = 2 }

    public class Oyuncu
    {
        public string ad;
        public int puan;
        public Vector2 konum;
    }

    /// <summary>
    /// Ixmevia'yı kullanan bir oyun sunucusu gibi: 127.0.0.1 üzerinde paket gönderir, alır ve yazar.
    /// Sonra saklı yordamları MsSql1 ile çağırır (bağlantı SQLSERVER_CONNECTION ortam değişkeninden).
    /// eg: Ixmevia.Example.exe [port]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // With no argument the port is 15100; a non-numeric argument makes int.Parse throw
            // before anything is opened.
            int port = args.Length > 0 ? int.Parse(args[0]) : 15100;

            var dinleyici = new TcpListener(IPAddress.Loopback, port);
            dinleyici.Start();
            var istemci = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Connect returns before AcceptSocket is called because the listener's backlog
            // completes the handshake, which lets one thread play both sides; the listener must
            // already be started or the connection is refused.
            istemci.Connect(IPAddress.Loopback, port);
            Socket baglanti = dinleyici.AcceptSocket();
            var idler = new IDislem();
            Konsol.Yaz(ConsoleColor.Cyan, "Bağlantı id : " + idler.Al());

            var paket = new Paket(istemci);
            paket.ekleInt32(42);
            paket.ekleString("Merhaba dünya");
            paket.ekleVec3(new Vector3(1.5f, 2, -3));
            paket.ekleBool(true);
            paket.ekleDatetime(new DateTime(2024, 1, 2, 3, 4, 5));
            paket.ekleObject(new Oyuncu { ad = "Ayşe", puan = 900, konum = new Vector2(4, 5) });
            paket.Gonder(PaketAdlari.Giris);

            var duzensiz = new Paket(istemci, PaketTipi.duzensiz);
            duzensiz.ekleInt32(10, 20, 30);
            duzensiz.Gonder(PaketAdlari.Hareket);

            // TCP keeps the order of the two Gonder calls, so the first Oku gets the Giris packet
            // and the second the Hareket one.
            var gelen = Oku(baglanti);
            Konsol.Yaz(ConsoleColor.Green, "Paket " + (PaketAdlari)gelen.PaketAdi + " (" + gelen.PaketTipi + ")");
            Konsol.Yaz("  int      : " + gelen.getInt32(0));
            Konsol.Yaz("  string   : " + gelen.getString(1));
            Vector3 v = gelen.getVector3(2);
            Konsol.Yaz("  Vector3  : " + v.x + ", " + v.y + ", " + v.z);
            Konsol.Yaz("  bool     : " + gelen.getBool(3));
            Konsol.Yaz("  DateTime : " + gelen.getDatetime(4).ToString("yyyy-MM-dd HH:mm:ss"));
            Oyuncu oyuncu = gelen.getObject(5, new Oyuncu());
            Konsol.Yaz("  object   : " + oyuncu.ad + " " + oyuncu.puan + " (" + oyuncu.konum.x + ", " + oyuncu.konum.y + ")");

            gelen = Oku(baglanti);
            Konsol.Yaz(ConsoleColor.Green, "Paket " + (PaketAdlari)gelen.PaketAdi + " (" + gelen.PaketTipi + ")");
            Konsol.Yaz("  int[]    : " + gelen.getInt32(0) + ", " + gelen.getInt32(1) + ", " + gelen.getInt32(2));
            Konsol.Cizgi();

            istemci.Close();
            baglanti.Close();
            dinleyici.Stop();

            // The inline connection string is used only when SQLSERVER_CONNECTION is unset.
            Yordamlar(Environment.GetEnvironmentVariable("SQLSERVER_CONNECTION")
                ?? "Server=127.0.0.1,14330;Database=ixmevia;User Id=ixmevia;Password=ixmevia;");
        }

        static void Yordamlar(string baglanti_bilgisi)
        {
            var sql = new MsSql1(baglanti_bilgisi);
            sql.Ac();

            var ekle = new SqlParameter[2];
            ekle.Ekle(0, "@oyuncu_ad", SqlDbType.NVarChar, "Ayşe");
            ekle.Ekle(1, "@oyuncu_puan", SqlDbType.Int, 900);
            sql.YeniProcedure("oyuncu_ekle", ekle);

            // The reader opened here must be closed, as below, before the next YeniProcedure,
            // because a SqlConnection without multiple active result sets allows only one open
            // reader.
            sql.YeniProcedure("oyuncu_listele", SorguTipi.Oku);
            Konsol.Yaz(ConsoleColor.Green, "oyuncu_listele :");
            while (sql.Okuyucu.Read())
                Konsol.Yaz("  " + sql.Okuyucu["id"] + " " + sql.Okuyucu["ad"] + " " + sql.Okuyucu["puan"] + " " + sql.Okuyucu["kayit"]);
            sql.Okuyucu.Close();

            var say = new SqlParameter[2];
            say.Ekle(0, "@en_az_puan", SqlDbType.Int, 500);
            say.Ekle(1, "@sayi", SqlDbType.Int, ParameterDirection.Output);
            sql.YeniProcedure("oyuncu_sayisi", say, SorguTipi.Yaz);
            // An output parameter's Value is filled only once the call has run, so say[1] is read
            // after YeniProcedure.
            Konsol.Yaz(ConsoleColor.Green, "oyuncu_sayisi (puan >= 500) : " + say[1].Value);

            sql.Kapat();
        }

        // Bir çerçeve: Int32 boy, PaketTipi, PaketAdi, sonra boy - 2 byte veri
        static Paket Oku(Socket soket)
        {
            // The inner Al reads the 4-byte length, decoded in the machine's byte order, and the
            // outer one reads that many bytes; a length of 5, for example, gives a type byte, a
            // name byte and 3 bytes of data.
            byte[] govde = Al(soket, BitConverter.ToInt32(Al(soket, 4), 0));
            var paket = new Paket();
            paket.GelenPaket(islem.kes(govde, 2), (PaketTipi)govde[0], govde[1]);
            return paket;
        }

        static byte[] Al(Socket soket, int boy)
        {
            byte[] veri = new byte[boy];
            // Receive can return fewer bytes than asked, so the loop keeps reading into the rest
            // of the array until boy bytes have arrived.
            for (int alinan = 0; alinan < boy; ) alinan += soket.Receive(veri, alinan, boy - alinan, SocketFlags.None);
            return veri;
        }
    }
}
