/*
 * Exercises the Ixmevia Paket wire format over a real loopback TCP pair. Each test fills a Paket
 * bound to the sending socket and sends it, then reads the frame back on the other socket with
 * Oku, which rebuilds a Paket through GelenPaket. xUnit makes a new instance per test, so the
 * constructor connects a fresh pair every time and Dispose closes both. The tests pin down item
 * indexing for the duzenli and duzensiz kinds and the header each Gonder overload writes. They
 * also check the error lines written when a send fails or incoming sizes run past the data.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixmevia;
using UnityEngine;
using Xunit;

/// <summary>
/// IDisposable lets xUnit close both sockets after each test; the two sockets are fields because
/// every test uses the pair built in the constructor.
/// </summary>
public class PaketTests : IDisposable
{
    /// <summary>
    /// Used as item values and, in GonderFormsSetNameAndKind, as a packet name; its members are 0,
    /// 1 and 2, so Yesil goes out as name 1.
    /// </summary>
    public enum Renk { Kirmizi, Yesil, Mavi }

    /// <summary>
    /// Class with public fields, sent whole through ekleObject and read back with getObject.
    /// </summary>
    public class Oyuncu
    {
        public string ad;
        public int puan;
    }

    /// <summary>
    /// gonderen is handed to Paket for sending; alan is only read by the test, through Al.
    /// </summary>
    readonly Socket gonderen, alan;

    public PaketTests()
    {
        // Port 0 lets the operating system choose a free port, which is read back from
        // LocalEndpoint for the connect.
        var dinleyici = new TcpListener(IPAddress.Loopback, 0);
        dinleyici.Start();
        gonderen = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        gonderen.Connect(IPAddress.Loopback, ((IPEndPoint)dinleyici.LocalEndpoint).Port);
        // A connect to a listening socket completes against its backlog, so AcceptSocket returns
        // at once without a second thread.
        alan = dinleyici.AcceptSocket();
        // A 5 s timeout makes Receive throw instead of blocking forever when an expected frame
        // never arrives.
        alan.ReceiveTimeout = 5000;
        // Only this one connection is needed, so the listener stops while the accepted socket
        // stays open.
        dinleyici.Stop();
    }

    public void Dispose() { gonderen.Close(); alan.Close(); }

    /// <summary>
    /// Receive may return fewer bytes than asked, so the loop keeps reading until exactly boy bytes
    /// are in; Al(4) may take, for example, two reads of 2 bytes.
    /// </summary>
    byte[] Al(int boy)
    {
        var veri = new byte[boy];
        for (int alinan = 0; alinan < boy; ) alinan += alan.Receive(veri, alinan, boy - alinan, SocketFlags.None);
        return veri;
    }

    // One frame as Gonder writes it: Int32 length, PaketTipi, PaketAdi, then length - 2 bytes of data
    Paket Oku()
    {
        // The first 4 bytes give the body length, which counts kind, name and data but not the
        // length field itself, so an empty packet arrives as length 2.
        byte[] govde = Al(BitConverter.ToInt32(Al(4), 0));
        var paket = new Paket();
        // kes with one index returns from position 2 to the end, which is the data after the kind
        // and name bytes.
        paket.GelenPaket(islem.kes(govde, 2), (PaketTipi)govde[0], govde[1]);
        return paket;
    }

    [Fact]
    public void DuzenliCarriesEveryKind()
    {
        var zaman = new DateTime(2024, 5, 6, 7, 8, 9);
        // Every ekle call takes one value or several; in the default duzenli kind each value
        // becomes its own item in the order added, so ekleEnum(Mavi) is item 0 and ekleEnum(Yesil,
        // Kirmizi) items 1 and 2.
        var paket = new Paket(gonderen);
        paket.ekleEnum(Renk.Mavi);
        paket.ekleEnum(Renk.Yesil, Renk.Kirmizi);
        paket.ekleByte(200);
        paket.ekleByte(1, 2);
        paket.ekleBool(true);
        paket.ekleBool(false, true);
        paket.ekleInt16(-300);
        paket.ekleInt16(1, 2);
        paket.ekleInt32(-70000);
        paket.ekleInt32(3, 4);
        paket.ekleInt64(1L << 40);
        paket.ekleInt64(5, 6);
        paket.ekleFloat(1.5f);
        paket.ekleFloat(2.5f, 3.5f);
        paket.ekleDouble(Math.PI);
        paket.ekleDouble(0.25, 0.5);
        paket.ekleChar('ş');
        paket.ekleChar('a', 'b');
        paket.ekleString("merhaba dünya");
        paket.ekleString("", "iki");
        paket.ekleDatetime(zaman);
        paket.ekleDatetime(zaman.AddDays(1), zaman.AddDays(2));
        paket.ekleVec2(new Vector2(1, 2));
        paket.ekleVec2(new Vector2(3, 4), new Vector2(5, 6));
        paket.ekleVec3(new Vector3(1, 2, 3));
        paket.ekleVec3(new Vector3(4, 5, 6), new Vector3(7, 8, 9));
        paket.ekleVec4(new Vector4(1, 2, 3, 4));
        paket.ekleVec4(new Vector4(5, 6, 7, 8), new Vector4(9, 10, 11, 12));
        paket.ekleObject(new Oyuncu { ad = "Ali", puan = 42 });
        // Sends under name 9 with the packet's own kind, which is duzenli here.
        paket.Gonder(9);

        var gelen = Oku();
        Assert.Equal(PaketTipi.duzenli, gelen.PaketTipi);
        Assert.Equal(9, gelen.PaketAdi);
        // Indexes count every value added above, 43 items from 0 to 42; the three Int16 values sit
        // at 9, 10 and 11, so getIn16(11) is the 2 of ekleInt16(1, 2).
        Assert.Equal(Renk.Mavi, gelen.getEnum<Renk>(0));
        Assert.Equal(Renk.Kirmizi, gelen.getEnum<Renk>(2));
        Assert.Equal(200, gelen.getByte(3));
        Assert.Equal(2, gelen.getByte(5));
        Assert.True(gelen.getBool(6));
        Assert.False(gelen.getBool(7));
        Assert.Equal(-300, gelen.getIn16(9));
        Assert.Equal(2, gelen.getIn16(11));
        Assert.Equal(-70000, gelen.getInt32(12));
        Assert.Equal(4, gelen.getInt32(14));
        Assert.Equal(1L << 40, gelen.getInt64(15));
        Assert.Equal(6, gelen.getInt64(17));
        Assert.Equal(1.5f, gelen.getFloat(18));
        Assert.Equal(3.5f, gelen.getFloat(20));
        Assert.Equal(Math.PI, gelen.getDouble(21));
        Assert.Equal(0.5, gelen.getDouble(23));
        Assert.Equal('ş', gelen.getChar(24));
        Assert.Equal('b', gelen.getChar(26));
        Assert.Equal("merhaba dünya", gelen.getString(27));
        Assert.Equal("", gelen.getString(28));
        Assert.Equal("iki", gelen.getString(29));
        Assert.Equal(zaman, gelen.getDatetime(30));
        Assert.Equal(zaman.AddDays(2), gelen.getDatetime(32));
        Assert.Equal(new Vector2(1, 2), gelen.getVector2(33));
        Assert.Equal(new Vector2(5, 6), gelen.getVector2(35));
        Assert.Equal(new Vector3(1, 2, 3), gelen.getVector3(36));
        Assert.Equal(new Vector3(7, 8, 9), gelen.getVector3(38));
        Assert.Equal(new Vector4(1, 2, 3, 4), gelen.getVector4(39));
        Assert.Equal(new Vector4(9, 10, 11, 12), gelen.getVector4(41));
        // getObject fills the supplied Oyuncu from item 42 and returns it typed.
        var oyuncu = gelen.getObject(42, new Oyuncu());
        Assert.Equal("Ali", oyuncu.ad);
        Assert.Equal(42, oyuncu.puan);
    }

    [Fact]
    public void DuzensizReadsItemsInOneArray()
    {
        // In duzensiz each kind collects into one array and the get index is the position inside
        // it: ekleByte(7) then ekleByte(8, 9) read back as bytes 0, 1 and 2.
        var paket = new Paket(gonderen, PaketTipi.duzensiz);
        paket.ekleByte(7);
        paket.ekleByte(8, 9);
        paket.Gonder(1, PaketTipi.duzensiz);
        var gelen = Oku();
        Assert.Equal(PaketTipi.duzensiz, gelen.PaketTipi);
        Assert.Equal(new byte[] { 7, 8, 9 }, new[] { gelen.getByte(0), gelen.getByte(1), gelen.getByte(2) });

        paket = new Paket(gonderen, PaketTipi.duzensiz); // a sent Paket goes back to duzenli
        paket.ekleBool(false);
        paket.ekleBool(true, false);
        paket.Gonder(2, PaketTipi.duzensiz);
        gelen = Oku();
        Assert.Equal(new[] { false, true, false }, new[] { gelen.getBool(0), gelen.getBool(1), gelen.getBool(2) });

        paket = new Paket(gonderen, PaketTipi.duzensiz);
        paket.ekleEnum(Renk.Mavi);
        paket.ekleEnum(Renk.Kirmizi, Renk.Yesil);
        paket.Gonder(3, PaketTipi.duzensiz);
        gelen = Oku();
        Assert.Equal(new[] { Renk.Mavi, Renk.Kirmizi, Renk.Yesil }, new[] { gelen.getEnum<Renk>(0), gelen.getEnum<Renk>(1), gelen.getEnum<Renk>(2) });

        paket = new Paket(gonderen, PaketTipi.duzensiz);
        paket.ekleInt32(-1);
        paket.ekleInt32(100000, 5);
        paket.Gonder(4, PaketTipi.duzensiz);
        gelen = Oku();
        Assert.Equal(new[] { -1, 100000, 5 }, new[] { gelen.getInt32(0), gelen.getInt32(1), gelen.getInt32(2) });
        // The packet holds no strings, and getString on a missing item is expected to give an
        // empty string rather than throw.
        Assert.Equal("", gelen.getString(0));
    }

    [Fact]
    public void GonderFormsSetNameAndKind()
    {
        // The kind given to the constructor is used when Gonder has no arguments, and the name
        // then defaults to 0.
        var paket = new Paket(gonderen, PaketTipi.sistem);
        paket.ekleInt32(5);
        paket.ekleString("sistem");
        paket.Gonder();
        var gelen = Oku();
        Assert.Equal(PaketTipi.sistem, gelen.PaketTipi);
        Assert.Equal(0, gelen.PaketAdi);
        Assert.Equal(5, gelen.getInt32(0));
        Assert.Equal("sistem", gelen.getString(1));

        // A Paket made without a socket can still send when Gonder is given one.
        var diger = new Paket();
        diger.Gonder(3, gonderen);
        Assert.Equal(3, Oku().PaketAdi);
        // After Temizle empties the data, the next frame is the header alone: length 2, the kind,
        // then name 0.
        paket.Temizle();
        paket.Gonder(PaketTipi.duzensiz);
        Assert.Equal(new byte[] { 2, 0, 0, 0, (byte)PaketTipi.duzensiz, 0 }, Al(6));
        // An enum name is sent as its integer value; (int)Renk.Yesil is 1.
        paket.Gonder(Renk.Yesil, PaketTipi.sistem);
        gelen = Oku();
        Assert.Equal(PaketTipi.sistem, gelen.PaketTipi);
        Assert.Equal((int)Renk.Yesil, gelen.PaketAdi);
        // No bytes are left over, so each Gonder above wrote exactly one frame.
        Assert.Equal(0, alan.Available);
    }

    [Fact]
    public void GonderReportsASendThatFails()
    {
        // Linger on with 0 seconds makes Close send a reset instead of a normal shutdown, and the
        // sleep lets the reset arrive before the send.
        alan.LingerState = new LingerOption(true, 0);
        alan.Close(); // the peer resets the connection
        Thread.Sleep(200);
        string cikti = ProcessTests.ConsoleOutput(() =>
        {
            var paket = new Paket(gonderen, PaketTipi.sistem);
            paket.Gonder(1);
            // Gonder finishes in the background; the loop waits up to 5 s (50 × 100 ms) for
            // PaketTipi to read duzenli again, so the error line is written before Console.Out is
            // restored.
            for (int i = 0; i < 50 && paket.PaketTipi != PaketTipi.duzenli; i++) Thread.Sleep(100);
        });
        Assert.Contains("Hata : Paket : gonderildi : ", cikti);
    }

    [Fact]
    public void GelenPaketReportsSizesPastTheEnd()
    {
        string cikti = ProcessTests.ConsoleOutput(() =>
        {
            var paket = new Paket();
            // Each call gets data shorter than the sizes it declares, and each is expected to
            // report rather than throw.
            paket.GelenPaket(new byte[] { 100, 0xFF, 0, 0, 0, 1 }, PaketTipi.duzenli, 1);
            paket.GelenPaket(new byte[] { 4, 1, 2 }, PaketTipi.duzenli, 1);
            paket.GelenPaket(new byte[] { 103, 1, 2 }, PaketTipi.sistem, 1);
        });
        // Splitting on the message gives one piece more than its occurrences, so 4 pieces means
        // exactly 3 reports.
        Assert.Equal(3, cikti.Split(new[] { "Hata : Paket : GelenPaket : " }, StringSplitOptions.None).Length - 1);
    }
}
