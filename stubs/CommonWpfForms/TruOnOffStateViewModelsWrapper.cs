// Stand-in for the maker's beamformer on/off monitor of CommonWpfForms (the real library is not available).
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// Ties the two beamformer indicators to the bottom-bar node's child elements Beamformer1 and Beamformer2,
    /// e.g. &lt;Beamformer1 name="BF 1" parameter="TransceiverMgr/Beamformer1/On"/&gt;: an indicator whose
    /// element names a parameter is shown with that label and follows the bool parameter on the "Local" data
    /// source; the other stays collapsed.
    /// </summary>
    public class TruOnOffStateViewModelsWrapper
    {
        private readonly ParameterProxySet _paramSet;

        public TruOnOffStateViewModelsWrapper(TruOnOffState beamformer1, TruOnOffState beamformer2, XmlNode menuItemNode,
                                              IServiceLocator locator)
        {
            _paramSet = new ParameterProxySet(locator.LocateService(typeof(IParameterServer)) as IParameterServer);
            Attach(beamformer1, menuItemNode.SelectSingleNode("Beamformer1"));
            Attach(beamformer2, menuItemNode.SelectSingleNode("Beamformer2"));

            // The handlers are attached before subscribing, so the current values are shown too.
            _paramSet.Subscribe("Local");
        }

        private void Attach(TruOnOffState indicator, XmlNode beamformerNode)
        {
            string path = beamformerNode.GetXmlAttribute("parameter");
            if (path == "")
            {
                return;
            }

            var viewModel = new TruOnOffStateViewModel(beamformerNode.GetXmlAttribute("name"));
            var parameter = new BoolParameterProxy();
            _paramSet.Add(parameter.Initialize(path));
            parameter.ValueChangeEvent += (sender, args) => viewModel.IsOn = parameter.GetValue();

            indicator.DataContext = viewModel;
            indicator.Visibility = Visibility.Visible;
        }
    }
}
