/*
 * A user control that shows one named value. Its value view binds to the data source passed to the
 * constructor, and its root binds to the control itself for ValueName and ValueVisibility. The
 * label's minimum width only grows, so the area never narrows when the value text gets shorter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// Interaction logic for ValueArea.xaml
    /// </summary>
    public partial class ValueArea : UserControl, INotifyPropertyChanged, ITopBarValue
    {
        public ValueArea(INotifyPropertyChanged dataContext, string valueName, Visibility visibility)
        {
            InitializeComponent();

            ValueName = valueName;
            ValueVisibility = visibility;

            // The view gets the value's data source, and the root gets this control. Each
            // assignment replaces the inherited context for its own subtree.
            valueView.DataContext = dataContext;
            valueArea.DataContext = this;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


        private Visibility valueVisibility;
        public Visibility ValueVisibility { get { return valueVisibility; } set { valueVisibility = value; Notify("ValueVisibility"); } }

        public String ValueName { get; set; }

        #region EventHandlers
        /// <summary>
        /// Keeps MinWidth at the largest width reported so far, such as 90 after widths of 90 and
        /// 70.
        /// </summary>
        private void Label_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TopBarValue.MinWidth = Math.Max(TopBarValue.MinWidth, e.NewSize.Width);
        }
        #endregion
    }
}
