namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// One shown entry of a value list.
    /// </summary>
    public class ParameterShowValues : IParameterShowValues
    {
        public string TheValue { get; set; }
        public string DefaultSign { get; private set; }

        public ParameterShowValues(string theValue, string defaultSign)
        {
            TheValue = theValue;
            DefaultSign = defaultSign;
        }
    }
}
