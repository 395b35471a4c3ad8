/*
 * Five states numbered 0 to 4 by position, with uskYeni as the default 0.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTUskDurumu
    {
        uskYeni,
        uskBasladi,
        uskDurduruldu,
        uskTamamlandi,
        uskIptalEdildi
    }
}
