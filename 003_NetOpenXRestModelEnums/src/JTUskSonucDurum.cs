/*
 * Five values numbered 0 to 4 by position, with usdHicbiri as the default 0.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTUskSonucDurum
    {
        usdHicbiri,
        usdOnceHata,
        usdUretim,
        usdUretimHata,
        usdOnemsizHata
    }
}
