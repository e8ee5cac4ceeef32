/*
 * Hands out sequential integer ids starting at zero; Al returns the current value, then increments
 * under a lock.
 */
namespace Ixmevia
{
    public class IDislem
    {
        object IdKilit = new object();
        int id_sira = 0;

        public int Al()
        {
            lock (IdKilit)
            {
                int ret_val = id_sira;
                id_sira++;
                return ret_val;
            }
        }
        public void Sifirla()
        {
            id_sira = 0;
        }
    }
}
