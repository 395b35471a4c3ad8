/*
 * Five codes numbered explicitly 0 to 4, with dponHicbiri as 0, which is the default value.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTUAKDepoOncelik
    {
        dponHicbiri = 0,
        dponStokDepo = 1,
        dponIsEmriDepo = 2,
        dponUAKDepo = 3,
        dponUretDepo = 4
    }
}
