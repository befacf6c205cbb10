using System;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Carries the Minimum and Maximum attributes of a parameter, boxed as the server sent them.
    /// </summary>
    public class ParameterValidationEventArgs : EventArgs
    {
        public object Minimum { get; private set; }
        public object Maximum { get; private set; }

        public ParameterValidationEventArgs(object minimum, object maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }
    }
}
