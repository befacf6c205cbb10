// Stand-in for the maker's Lornevia.SounderOperation vocabulary (the real library is not available).
namespace Lornevia.SounderOperation
{
    /// <summary>
    /// The values of the sounder's "OperationControl/MainOperation" parameter.
    /// </summary>
    public enum MainOperation
    {
        Inactive,
        Normal,
        Replay
    }
}
