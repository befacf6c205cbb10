namespace Lornevia.MenuManagement
{
    /// <summary>
    /// State of a button's step arrows: a value at one of its limits, or the pressed side of a bool.
    /// </summary>
    public enum PlusMinusState
    {
        Normal,
        NoAction = Normal,
        MinValue,
        MaxValue,
        MinValueIsBool,
        LeftDown = MinValueIsBool,
        MaxValueIsBool,
        RightDown = MaxValueIsBool
    }
}
