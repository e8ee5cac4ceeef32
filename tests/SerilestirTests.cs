/*
 * Checks the Ixmevia Serilestir extension methods: Seri produces a serialized form of a value,
 * array or object, and DeSeri fills a target of the wanted type from it, while Kopyala copies
 * fields straight from one object into another. Nesne and Kap carry one field of each supported
 * kind, plus nulls, nested classes, lists and a dictionary, and AyniMi compares them field by
 * field. The same file checks the islem byte helpers, UTF-8 conversion in cevir, the IDislem id
 * counter under parallel use, and the Konsol writers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixmevia;
using UnityEngine;
using Xunit;

public class SerilestirTests
{
    /// <summary>
    /// Nested class, used both as a single field and inside lists and arrays.
    /// </summary>
    public class Ic
    {
        public string ad;
        public Vector2 konum;
    }

    public class Nesne
    {
        /// <summary>
        /// One field per value type, array type and collection; bos and bosDizi stay null so the
        /// round trip can show that nulls come back as null.
        /// </summary>
        public bool acik; public byte b; public short s; public int i; public long l;
        public float f; public double d; public char c; public decimal para;
        public DateTime zaman; public string metin; public PaketTests.Renk renk;
        public bool[] bools; public byte[] bytes; public short[] shorts; public int[] ints; public long[] longs;
        public float[] floats; public double[] doubles; public decimal[] decimals; public char[] chars;
        public string[] strings; public DateTime[] zamanlar; public Vector2[] v2ler; public Vector3[] v3ler; public Vector4[] v4ler;
        public Vector3 v3; public Vector4 v4; public Ic ic; public Ic bos;
        /// <summary>
        /// liste starts empty but not null in a new target, so the round trip must replace its
        /// contents with the source's two items.
        /// </summary>
        public List<int> liste = new List<int>();
        public List<Ic> icler;
        public Dictionary<string, int> sozluk;
        public int[] bosDizi;
    }

    public class Kap
    {
        /// <summary>
        /// yok stays null, and son is the last plain field, checked as 9 after all the arrays and
        /// lists.
        /// </summary>
        public string yok; public string[] adlar; public List<string> liste; public byte[] uzun; public Ic[] icler; public int son;
        /// <summary>
        /// sayilar and sozluk already have contents in both the source and the target.
        /// </summary>
        public List<int> sayilar = new List<int> { 1 };
        public Dictionary<string, int> sozluk = new Dictionary<string, int> { { "bir", 1 } };
    }

    static Nesne Ornek()
    {
        return new Nesne
        {
            acik = true, b = 250, s = -5, i = 123456, l = long.MinValue, f = 1.25f, d = -2.5, c = 'ğ', para = 12.345m,
            zaman = new DateTime(2023, 1, 2, 3, 4, 5), metin = "çalışır", renk = PaketTests.Renk.Mavi,
            bools = new[] { true, false }, bytes = new byte[] { 1, 2 }, shorts = new short[] { 3 }, ints = new[] { 4, 5 },
            longs = new[] { 6L }, floats = new[] { 7.5f }, doubles = new[] { 8.5 }, decimals = new[] { 9.1m, 0m },
            chars = new[] { 'x', 'ş' }, strings = new[] { "bir", "" }, zamanlar = new[] { new DateTime(2000, 1, 1) },
            v2ler = new[] { new Vector2(1, 2) }, v3ler = new[] { new Vector3(1, 2, 3) }, v4ler = new[] { new Vector4(1, 2, 3, 4) },
            v3 = new Vector3(-1, 0, 1), v4 = new Vector4(4, 3, 2, 1), ic = new Ic { ad = "iç", konum = new Vector2(5, 6) },
            liste = new List<int> { 10, 20 }, icler = new List<Ic> { new Ic { ad = "a" } },
            sozluk = new Dictionary<string, int> { { "bir", 1 }, { "iki", 2 } }
        };
    }

    static void AyniMi(Nesne a, Nesne b)
    {
        // Each value-type, array and string field is compared through reflection; the reference
        // fields (ic, the lists and the dictionary) are compared one by one below.
        foreach (var alan in typeof(Nesne).GetFields().Where(f => f.FieldType.IsValueType || f.FieldType.IsArray || f.FieldType == typeof(string)))
            Assert.Equal(alan.GetValue(a), alan.GetValue(b));
        Assert.Equal(a.ic.ad, b.ic.ad);
        Assert.Equal(a.ic.konum, b.ic.konum);
        // bos is null in the source and must still be null after copying.
        Assert.Null(b.bos);
        Assert.Equal(a.liste, b.liste);
        Assert.Equal(a.icler.Single().ad, b.icler.Single().ad);
        Assert.Equal(a.sozluk, b.sozluk);
    }

    [Fact]
    public void ClassRoundTrip()
    {
        var a = Ornek();
        // The filled target comes back and is cast to Nesne.
        var b = (Nesne)a.Seri().DeSeri(new Nesne());
        AyniMi(a, b);
        Assert.Null(b.bosDizi);
    }

    [Fact]
    public void NullStringsLongArraysClassArraysAndFilledCollectionsComeBack()
    {
        // The 40000-byte array is longer than short.MaxValue (32767), and its last byte is set to
        // 5 so both its length and its tail are compared.
        var a = new Kap { adlar = new[] { null, "a" }, liste = new List<string> { null, "b" }, uzun = new byte[40000], icler = new[] { new Ic { ad = "x" } }, son = 9 };
        a.uzun[39999] = 5;
        var b = (Kap)a.Seri().DeSeri(new Kap());
        Assert.Null(b.yok);
        Assert.Equal(a.adlar, b.adlar);
        Assert.Equal(a.liste, b.liste);
        Assert.Equal(a.uzun, b.uzun);
        Assert.Equal("x", b.icler.Single().ad);
        Assert.Equal(9, b.son);
        Assert.Equal(a.sayilar, b.sayilar);
        Assert.Equal(a.sozluk, b.sozluk);
    }

    [Fact]
    public void ValuesAndArraysComeBackFromDeSeri()
    {
        // The argument to DeSeri sets the type that is read: 0 for int, an empty string, a zero
        // vector, an empty double array.
        Assert.Equal(42, 42.Seri().DeSeri(0));
        Assert.Equal("metin", "metin".Seri().DeSeri(""));
        Assert.Equal(new Vector3(1, 2, 3), new Vector3(1, 2, 3).Seri().DeSeri(new Vector3()));
        Assert.Equal(new[] { 1.5, 2.5 }, new[] { 1.5, 2.5 }.Seri().DeSeri(new double[0]));
    }

    [Fact]
    public void KopyalaFillsTheSecondObject()
    {
        var a = Ornek();
        var b = new Nesne();
        // Kopyala writes a's fields into b, which must then pass the same field checks as a round
        // trip.
        a.Kopyala(b);
        AyniMi(a, b);
    }

    [Fact]
    public void Helpers()
    {
        byte[] dizi = { 1, 2, 3, 4 };
        // kes takes a start and a count, or a start alone to cut to the end; birlestir puts a
        // single byte in front, or appends a list or any number of arrays in order.
        Assert.Equal(new byte[] { 2, 3 }, islem.kes(dizi, 1, 2));
        Assert.Equal(new byte[] { 3, 4 }, islem.kes(dizi, 2));
        Assert.Equal(new byte[] { 9, 1, 2, 3, 4 }, islem.birlestir(9, dizi));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, islem.birlestir(dizi, new List<byte[]> { new byte[] { 5 }, new byte[] { 6 } }));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 7 }, islem.birlestir(dizi, new byte[] { 7 }));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 8, 9 }, islem.birlestir(dizi, new byte[0], new byte[] { 8, 9 }));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 1, 2, 3, 4 }, islem.birlestir(new List<byte[]> { dizi, dizi }));

        // ğ and ı take 2 UTF-8 bytes and € takes 3, so the last 3 bytes decode to € alone.
        byte[] metin = cevir.string_byte("Iğdır €");
        Assert.Equal("Iğdır €", cevir.byte_string(metin));
        Assert.Equal("€", cevir.byte_string(metin, metin.Length - 3, 3));
    }

    [Fact]
    public void IdsAreUniqueAcrossThreadsAndRestart()
    {
        var ids = new IDislem();
        var alinan = new int[1000];
        // 1000 Al calls in parallel must give each number from 0 to 999 exactly once, with no gap
        // and no repeat.
        Parallel.For(0, alinan.Length, i => alinan[i] = ids.Al());
        Assert.Equal(Enumerable.Range(0, 1000), alinan.OrderBy(x => x));
        // Sifirla starts the count again from 0.
        ids.Sifirla();
        Assert.Equal(0, ids.Al());
        Assert.Equal(1, ids.Al());
    }

    [Fact]
    public void KonsolWritesReachConsoleOut()
    {
        string cikti = ProcessTests.ConsoleOutput(() =>
        {
            Konsol.Yaz("a");
            Konsol.Yaz(ConsoleColor.Red, "b");
            Konsol.YazCizgi("c");
            Konsol.YazCizgi(ConsoleColor.Blue, "d");
            Konsol.Bosluk();
            Konsol.Cizgi();
            Konsol.Cizgi(ConsoleColor.Green);
        });
        // By the expected text, Yaz ends with a line break and YazCizgi does not, so c and d share
        // a line; one break follows cd, each row of 79 dashes ends with one, and colours add no
        // characters.
        string cizgi = new string('-', 79), n = Environment.NewLine;
        Assert.Equal("a" + n + "b" + n + "cd" + n + cizgi + n + cizgi + n, cikti);
    }
}
