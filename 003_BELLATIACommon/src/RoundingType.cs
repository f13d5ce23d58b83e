namespace BELLATIA.Common
{
    /// <summary>
    /// How Rounding.RoundMoney rounds to its step. Auto and None leave the magnitude truncated to
    /// the step, as Down does for positive values.
    /// </summary>
    public enum RoundingType
    {
        None,
        Nearest,
        Up,
        Down,
        Auto
    }
}
