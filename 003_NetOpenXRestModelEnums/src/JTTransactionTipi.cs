/*
 * Three values numbered implicitly 0, 1 and 2, so reordering them changes their numbers.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTTransactionTipi
    {
        ttBaslat,
        ttBitir,
        ttGeriAl
    }
}
