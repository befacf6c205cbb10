// Stand-in for the maker's Lornevia.CommonAndInterfaces step-acceleration enum (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// How a step is taken. The senders' names are aliases of the receiver's: No is a plain step,
    /// Yes/Mouse/Drag free-running medium steps, Acc1 small and Acc2 large factor. Every
    /// release name ends free running: End/NormalIncrement (arrow release) with a plain step,
    /// Increment/None (drag release) with no step.
    /// </summary>
    public enum Accelerate
    {
        No,
        Start,
        Stop,
        Small,
        Medium,
        Large,
        Yes = Medium,
        Acc1 = Small,
        Acc2 = Large,
        Mouse = Medium,
        Drag = Medium,
        End = Stop,
        NormalIncrement = Stop,
        Increment = Start,
        None = Start
    }
}
