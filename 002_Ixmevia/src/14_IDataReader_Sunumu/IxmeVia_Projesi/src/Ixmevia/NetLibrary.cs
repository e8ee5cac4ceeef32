namespace Ixmevia
{
    public enum PaketTipi
    {
        duzenli,
        duzensiz,
        sistem
    }

    public enum SorguTipi
    {
        Oku
    }
}
