/*
 * A user control that shows two values under one name. Each half's grid binds to its own data
 * source, while the control's root binds to the control itself so ValueName and ValueVisibility
 * resolve against it. Each value label's minimum width only ever grows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// Interaction logic for TwoValueArea.xaml
    /// </summary>
    public partial class TwoValueArea : UserControl, INotifyPropertyChanged, ITopBarValue
    {
        public TwoValueArea(INotifyPropertyChanged dataValueOne, INotifyPropertyChanged dataValueTwo, string valueName, Visibility visibility)
        {
            InitializeComponent();

            ValueName = valueName;
            ValueVisibility = visibility;

            // The root binds to this control; the two grids below get their own contexts, which
            // replace the inherited one.
            twoValueArea.DataContext = this;

            gridValueOne.DataContext = dataValueOne;
            gridValueTwo.DataContext = dataValueTwo;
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
        /// <summary>
        /// Raises a notification so bound visibility updates. ValueName raises none.
        /// </summary>
        public Visibility ValueVisibility { get { return valueVisibility; } set { valueVisibility = value; Notify("ValueVisibility"); } }

        public String ValueName { get; set; }

        #region SizeChanged Values

        /// <summary>
        /// Raises MinWidth to the widest size seen so far, so it never shrinks. A label that
        /// measures 80 and then 60 keeps a MinWidth of 80.
        /// </summary>
        private void Label_SizeChangedValueOne(object sender, SizeChangedEventArgs e)
        {
            ValueOne.MinWidth = Math.Max(ValueOne.MinWidth, e.NewSize.Width);
        }

        private void Label_SizeChangedValueTwo(object sender, SizeChangedEventArgs e)
        {
            ValueTwo.MinWidth = Math.Max(ValueTwo.MinWidth, e.NewSize.Width);
        }

        #endregion
    }
}
