namespace Lornevia.MenuManagement
{
    /// <summary>
    /// One entry of a value list as shown: its translated text and "*" when it is the default.
    /// </summary>
    public interface IParameterShowValues
    {
        string TheValue { get; set; }
        string DefaultSign { get; }
    }
}
