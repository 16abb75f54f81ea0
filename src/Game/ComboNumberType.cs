/*
 * Combo counts from Two to Eight; each value equals its numeric name.
 */
namespace Game
{
    public enum ComboNumberType
    {
        Two = 2,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight
    }
}
