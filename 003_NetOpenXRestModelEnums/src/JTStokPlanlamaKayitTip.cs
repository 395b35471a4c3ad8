/*
 * Three codes pinned explicitly to 0, 1 and 2, so reordering members keeps their values.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTStokPlanlamaKayitTip
    {
        tpStok = 0,
        tpCari = 1,
        tpMusteriSatici = 2
    }
}
