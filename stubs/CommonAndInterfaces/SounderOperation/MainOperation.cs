// Stand-in for the maker's Lornevia.SounderOperation vocabulary (the real library is not available).
namespace Lornevia.SounderOperation
{
    /// <summary>
    /// Only its namespace is used (a using directive in MenuParameters/DisplayButtonParameter.cs);
    /// no value is named.
    /// </summary>
    public enum MainOperation
    {
    }
}
