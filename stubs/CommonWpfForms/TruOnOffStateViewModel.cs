// Stand-in for the maker's view model of one on/off indicator of CommonWpfForms (the real library is not available).
using System.ComponentModel;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// The label and the on/off state that a TruOnOffState shows.
    /// </summary>
    public class TruOnOffStateViewModel : INotifyPropertyChanged
    {
        private bool _isOn;

        public event PropertyChangedEventHandler PropertyChanged;

        public TruOnOffStateViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsOn"));
            }
        }
    }
}
