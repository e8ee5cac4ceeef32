/*
 * Defines a three-member enumeration whose values default to 0, 1 and 2.
 */
namespace Ixmevia
{
    public enum PaketTipi
    {
        duzenli,
        duzensiz,
        sistem
    }
}
