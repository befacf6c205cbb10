namespace Lornevia.MenuManagement
{
    /// <summary>
    /// State of a parameter's input, sent by the server as an int "InputStatus" attribute. A value
    /// without the attribute counts as OK.
    /// </summary>
    public enum InputStatus
    {
        UpdateFromServer = 0,
        OK = 0,
        InputStateOk = 0,
        Failed,
        NotValidated,
        MultipleValues,
        Remote
    }
}
