/*
 * Three values numbered 0 to 2 by position, with tkHepsi last at 2.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTTurKisit
    {
        tkHamAmbTicMal,
        tkMamYarMamYarUr,
        tkHepsi
    }
}
