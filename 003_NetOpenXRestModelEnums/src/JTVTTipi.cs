/*
 * Four values numbered 0 to 3 by position, with vtMSSQL as the default 0.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTVTTipi
    {
        vtMSSQL,
        /// <summary>
        /// vtReserved takes 1, which keeps vtOracle at 2 and vtAS400 at 3.
        /// </summary>
        vtReserved,
        vtOracle,
        vtAS400
    }
}
