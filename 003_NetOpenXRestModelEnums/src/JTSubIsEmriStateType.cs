/*
 * Three values numbered 0 to 2 by position, with sistBitti as the default 0.
 */
namespace NetOpenX.Rest.Model.Enums
{
    public enum JTSubIsEmriStateType
    {
        sistBitti,
        sistBasladiBitmedi,
        sistBaslamadi
    }
}
