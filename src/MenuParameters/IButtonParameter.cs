/*
 * Two contracts over a button-bound parameter: IButtonParameter exposes its display parameter,
 * polling of an active list and an apply-to-all action, while IButtonParameterDebug reports
 * read-only names, paths and lists.
 */
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    public interface IButtonParameter
    {
        IDisplayButtonParameter Parameter { get; }
        void PollActiveList(ButtonParameter.PollActive pollState);
        void ApplyToAll();
    }

    public interface IButtonParameterDebug
    {
        string ParameterName { get; }
        string ParameterPath { get; }
        string ActiveParameterName { get; }
        string ActiveRootPath { get; }
        System.Collections.ArrayList ApplyToAllPaths { get; }
        string[] ActiveList { get; }
    }
}
