/*
 * Wires the event button: the constructor sets its tooltip and adds a bool proxy for
 * RecordingMgr/EventAnnotation to a parameter set on the located parameter server, subscribed on
 * "Local", and SetEventAnnotation writes to that proxy.
 */
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.MenuManagement.Properties;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// The event button: a click sets the server's event annotation parameter.
    /// </summary>
    public class EventData
    {
        private readonly BoolParameterProxy _eventAnnotationParameter = new BoolParameterProxy();

        public EventData(IServiceLocator locator, ButtonBuilder eventButtonBuilder)
        {
            eventButtonBuilder.ToolTip = Resources.TopBar_Button_ToolTip_Event_Annotation;
            var parameterSet = new ParameterProxySet(locator.LocateService(typeof(IParameterServer)) as IParameterServer);
            parameterSet.Add(_eventAnnotationParameter.Initialize("RecordingMgr/EventAnnotation"));
            parameterSet.Subscribe("Local");
        }

        public void SetEventAnnotation()
        {
            // Always writes true, never false, so every click sends the same value.
            _eventAnnotationParameter.Set(true);
        }
    }
}
