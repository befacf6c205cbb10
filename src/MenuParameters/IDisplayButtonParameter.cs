/*
 * Contract for a parameter shown on a menu button: it wraps an IParameterProxy, exposes current
 * and display values, list selection and enablement, and changes the value by increment,
 * decrement, command or path.
 */
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    public interface IDisplayButtonParameter
    {
        IParameterProxy Parameter { get; }
        int ListIndex { get; set; }
        bool Enabled { get; set; }
        string Value { get; set; }
        string Name { get; }
        string DisplayValueWithoutUnit { get; set; }
        /// <summary>
        /// Write-only: implementations receive the edit field, but callers cannot read it back.
        /// </summary>
        IEditField EditField { set; }
        IParameterList ParameterList { get; }
        int SelectIndex { get; set; }
        string ServerPrefix { set; }
        string ParameterType { get; }
        bool ApplyToAll { get; set; }
        bool ChangeSign { get; }
        string FalseTrueText { get; set; }

        void Increment(Accelerate accelerate);
        void Decrement(Accelerate accelerate);
        void Flush();
        void ChangeSubscription(string path);
        void SetValue(string path);
        /// <summary>
        /// Overloaded to register either a plain parameter user or a validation user.
        /// </summary>
        void Advice(IParameterUser parameterUser);
        void Advice(IParameterValidationUser parameterUser);
        void DoCommand();

        void Initialize();
    }
}
