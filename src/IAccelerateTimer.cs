/*
 * Timer contract started with an increment flag and stopped with an Accelerate value.
 */
namespace Lornevia.MenuManagement
{
    public interface IAccelerateTimer
    {
        int IntervalInMs { get; set; }

        void Start(bool increment);
        void Stop(Lornevia.CommonAndInterfaces.ManagedInterfaces.Accelerate accelerate);
    }
}
