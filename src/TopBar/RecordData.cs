/*
 * Ties the record button to the server's RecordingMgr/Recording bool: the constructor adds the
 * proxy to a parameter set, hooks its change event and then subscribes on "Local". ToggleRecording
 * writes the negation of the proxy's current value, and each reported change picks the button's
 * icon set.
 */
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// The record button: a click flips the server's recording parameter, and the icon set
    /// follows its value.
    /// </summary>
    public class RecordData
    {
        private readonly BoolParameterProxy _recordingParameter = new BoolParameterProxy();
        private readonly ButtonBuilder _recordButtonBuilder;

        public RecordData(IServiceLocator locator, ButtonBuilder recordButtonBuilder)
        {
            _recordButtonBuilder = recordButtonBuilder;
            var parameterSet = new ParameterProxySet(locator.LocateService(typeof(IParameterServer)) as IParameterServer);
            parameterSet.Add(_recordingParameter.Initialize("RecordingMgr/Recording"));
            _recordingParameter.ValueChangeEvent += RecordingParameterValueChangeEvent;
            parameterSet.Subscribe("Local");
        }

        public void ToggleRecording()
        {
            // The icon is not touched here; it follows only through
            // RecordingParameterValueChangeEvent.
            _recordingParameter.Set(!_recordingParameter.GetValue());
        }

        private void RecordingParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
        {
            // Reads the proxy, not the event args: true selects "recording", false "recordingOff".
            _recordButtonBuilder.SelectIconSet(_recordingParameter.GetValue() ? "recording" : "recordingOff");
        }
    }
}
