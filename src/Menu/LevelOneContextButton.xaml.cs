/*
 * A WPF menu button whose centre toggles a pop-up ContextWindow, while its left and right buttons,
 * mouse wheel and horizontal drag change the item's value. The constructor fills the pop-up with
 * an edit field, a list and an apply-to-all control when the item data asks for them. It then adds
 * one child per sub-menu XML node, chosen by that node's "type" attribute. ContextVisible opens
 * and closes the pop-up and flips it above the button when it would pass the bottom of the screen.
 * Drag scrolling shares _currentMouseX, _mouseIsDown and _hasMoved across the mouse down, move and
 * up handlers.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// Interaction logic for LevelOneContextButton.xaml
    /// </summary>
    public partial class LevelOneContextButton : IMenuItem
    {
        private readonly IMenuSystem _menuSystem;
        /// <summary>
        /// Holding the left or right button runs this timer, and releasing either one stops it.
        /// </summary>
        private readonly IAccelerateTimer _accelerateTimer;
        private readonly MouseWheelTimer _mouseWheelTimer;
        private readonly IMenuItemData _menuItemData;
        private readonly ContextWindow _contextWindow;
        private readonly ContextEditField _editField;

        /// <summary>
        /// When single is true, the first and third grid columns get zero width, leaving only the
        /// middle column visible.
        /// </summary>
        public LevelOneContextButton(IMenuSystem menuSystem, IMenuItemData menuItemData, bool single)
        {
            InitializeComponent();
            CanClose = true;
            _menuSystem = menuSystem;

            DataContext = menuItemData;

            _menuItemData = menuItemData;
            _accelerateTimer = new AccelerateTimer(menuItemData);
            _mouseWheelTimer = new MouseWheelTimer(menuItemData);

            // The result is truncated to an int and used as the height of dialog and command
            // sub-buttons; it is also passed to every sub-item's LoadData.
            var contextButtonHeight = (int) WpfScreenMeasure.Dimension(0.039843750000000004);

            // The pop-up starts hidden, and only ContextVisible shows it.
            _contextWindow = new ContextWindow(menuItemData) {Visible = false};

            ContextPopUp.Child = _contextWindow;

            // Only IContextMenuItemData items get pop-up content; for any other data the pop-up
            // stays empty.
            var contextMenuItemData = menuItemData as IContextMenuItemData; 
            if (contextMenuItemData != null)
            {
                contextMenuItemData.ParentControl = this;
                if (contextMenuItemData.HasEditField)
                {
                    _editField = new ContextEditField(menuSystem, menuItemData);
                    // The window gets its MenuSystem and MenuItemData only when an edit field
                    // exists.
                    _contextWindow.MenuSystem = menuSystem;
                    _contextWindow.MenuItemData = menuItemData;
                    _contextWindow.AddMenuItem(_editField, 0.0, 5.0);
                }

                if (contextMenuItemData.ListItems != null)
                {
                    var contextList = new ContextList(menuSystem);
                    _contextWindow.AddMenuItem(contextList, 0.0, 5.0);
                }

                if (contextMenuItemData.HasApplyToAll)
                {
                    var contextApplyToAll = new ApplyToAll();
                    _contextWindow.AddMenuItem(contextApplyToAll, 0.0, 5.0);
                }

                // Each sub-menu node must carry a "type" attribute; its text picks both the data
                // class and the control added to the pop-up.
                foreach (XmlNode node in ((IMenuItemData)contextMenuItemData).SubMenuItems)
                {
                    var nodeType = node.Attributes["type"].InnerText;
                    IMenuItemData newMenuItemData;
                    switch (nodeType)
                    {
                        case "Dialog":
                            // Dialog items use centred sizes and get a position from the menu
                            // system before their data is loaded.
                            newMenuItemData = new DialogMenuItemData(((IMenuItemData)contextMenuItemData).StateStorage, _contextCenteredSizes);
                            menuSystem.AdvicePosition(newMenuItemData);
                            newMenuItemData.LoadData(node, ((IMenuItemData)contextMenuItemData).Locator, contextButtonHeight);
                            _contextWindow.AddMenuItem(new LevelTwoDialogButton(menuSystem, newMenuItemData), contextButtonHeight, 0.0);
                            break;

                        case "Command":
                            newMenuItemData = new CommandMenuItemData(((IMenuItemData)contextMenuItemData).StateStorage, _contextCenteredSizes);
                            newMenuItemData.LoadData(node, ((IMenuItemData)contextMenuItemData).Locator, contextButtonHeight); _contextWindow.AddMenuItem(new LevelTwoCommandButton(menuSystem, newMenuItemData), contextButtonHeight, 0.0);
                            break;

                        case "Bool":
                            // Checkbox items use the top-aligned two-line sizes and are added with
                            // height 0.
                            newMenuItemData = new ContextMenuItemData(((IMenuItemData)contextMenuItemData).StateStorage, menuSystem, _contextTwoLineSizes, true);
                            newMenuItemData.LoadData(node, ((IMenuItemData)contextMenuItemData).Locator, contextButtonHeight);
                            _contextWindow.AddMenuItem(new ContextCheckBox(menuSystem, newMenuItemData), 0.0, 0.0);
                            break;

                        case "ThreePartite":
                            menuItemData = new ContextMenuItemData(((IMenuItemData)contextMenuItemData).StateStorage, menuSystem, _contextTwoLineSizes, true);
                            menuItemData.LoadData(node, ((IMenuItemData)contextMenuItemData).Locator, contextButtonHeight);
                            // This case takes its height from the loaded item's ItemHeight instead
                            // of contextButtonHeight.
                            _contextWindow.AddMenuItem(new LevelTwoContextButton(menuSystem, menuItemData, false), menuItemData.ItemHeight, 0.0);
                            break;

                        default:
                            _contextWindow.AddMenuItem(null, 0.0, 5.0); //mark it as a spacing to avoid further dimension & binding problems
                            break;
                    }
                }
            }

            if (single)
            {
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0);
                mainGrid.ColumnDefinitions[2].Width = new GridLength(0);
            }
            // From here on, any move of the main window closes the pop-up.
            Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
        }

        void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            ContextVisible = false;
        }

        /// <summary>
        /// Reads from the assembly's ".g" resource set, named after the module file without its
        /// extension. For example, module "Foo.dll" with id "Images\Icon.PNG" looks up key
        /// "images/icon.png" in "Foo.g". Returns null when the object is missing or is not a
        /// Stream.
        /// </summary>
        internal static Stream LoadResourceStream(Assembly assembly, String resId)
        {
            var strResName = Path.GetFileNameWithoutExtension(assembly.ManifestModule.Name) + ".g";
            var rm = new ResourceManager(strResName, assembly);

            return rm.GetObject(resId.ToLower().Replace('\\', '/')) as Stream;
        }

        double IMenuItem.Height
        {
            // IMenuItem.Height sizes the centre button only, not the whole control.
            set { centerButton.Height = value; }
            get { return centerButton.Height; }
        }

        public IMenuItemPanel OwnerPanel { get; set; }

        public bool ContextVisible
        {
            get
            {
                // A null IsChecked counts as closed.
                return centerButton.IsChecked != null && centerButton.IsChecked.Value;
            }
            set
            {
                // While the pop-up window reports CanClose false, every set is ignored, whether it
                // opens or closes.
                if (_contextWindow.CanClose)
                {
                    if (value)
                    {
                        // The pop-up normally starts 25 units above the bottom of the grid: a
                        // 60-high grid gives an offset of 35.
                        double verticalOffset = mainGrid.ActualHeight - 5.0 - 20.0;
                        _contextWindow.Visible = true;

                        var contextBottomCenter = PointToScreen(new Point(0, verticalOffset));

                        // If the pop-up would pass the full screen height, it is moved above
                        // instead: a DesiredSize height of 300 gives an offset of 25 - 300 = -275.
                        if (contextBottomCenter.Y + _contextWindow.DesiredSize.Height > WpfScreenMeasure.Height(1.0))
                        {
                            verticalOffset = 25.0 - _contextWindow.DesiredSize.Height;
                        }

                        ContextPopUp.Width = mainGrid.ActualWidth;
                        ContextPopUp.VerticalOffset = verticalOffset;
                        // The checked state and IsOpen are set together, so the getter keeps
                        // matching the pop-up.
                        centerButton.IsChecked = ContextPopUp.IsOpen = true;
                    }
                    else
                    {
                        _contextWindow.Visible = false;
                        centerButton.IsChecked = ContextPopUp.IsOpen = false;
                    }
                }
            }
        }

        public bool CanClose { get; set; }

        /// <summary>
        /// MenuSystem here is the static class, not the _menuSystem field. Opening closes the other
        /// context areas between the two MarkParentMenuItemsClosable calls, so ancestors are
        /// flagged not closable exactly while that happens. Afterwards they are shown, and the edit
        /// field, if present, gets keyboard focus.
        /// </summary>
        private void CenterButton_Click(object sender, RoutedEventArgs e)
        {
            var visibility = _contextWindow.Visibility;
            switch (visibility)
            {
                case Visibility.Visible:
                    MenuSystem.CloseChildrenMenuItems(this);
                    ContextVisible = false;
                    break;
                default:
                    MenuSystem.MarkParentMenuItemsClosable(this, false);
                    if (_menuSystem != null)
                    {
                        _menuSystem.CloseContextAreas();
                    }
                    MenuSystem.MarkParentMenuItemsClosable(this, true);
                    MenuSystem.ShowParentMenuItems(this);
                    ContextVisible = true;
                    if (_editField != null)
                    {
                        _editField.SetKeyboardFocus();
                    }
                    break;
            }
        }

        private void LeftButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The left button passes false and the right button passes true; release always stops
            // with Accelerate.End.
            _accelerateTimer.Start(false);
        }

        private void LeftButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Stop(Accelerate.End);
        }

        private void RightButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Start(true);
        }

        private void RigthButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Stop(Accelerate.End);
        }

        private void CenterButtonMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta increments, while zero or a negative delta decrements.
            if (e.Delta > 0)
            {
                _mouseWheelTimer.Increment();
            }
            else
            {
                _mouseWheelTimer.Decrement();
            }
        }

        /// <summary>
        /// Drag state: the last seen X, whether the button is pressed, and whether any step
        /// happened during this press.
        /// </summary>
        private double _currentMouseX;
        private bool _mouseIsDown;
        private bool _hasMoved;
        /// <summary>
        /// The two size sets differ only in vertical alignment, centred versus top.
        /// </summary>
        private readonly MenuItemSizes _contextCenteredSizes
            = new MenuItemSizes(VerticalAlignment.Center, WpfScreenMeasure.Dimension(0.013148437500000002), WpfScreenMeasure.Dimension(0.015140625000000001), WpfScreenMeasure.Dimension(0.015140625000000001));
        private readonly MenuItemSizes _contextTwoLineSizes
            = new MenuItemSizes(VerticalAlignment.Top, WpfScreenMeasure.Dimension(0.013148437500000002), WpfScreenMeasure.Dimension(0.015140625000000001), WpfScreenMeasure.Dimension(0.015140625000000001));


        private void CenterButtonMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_menuItemData.CanScroll)
            {
                return;
            }

        
            _currentMouseX = e.GetPosition(this).X;
            _mouseIsDown = true;
            // Capturing the mouse keeps move and up events coming even when the pointer leaves the
            // button during a drag.
            Mouse.Capture(centerButton);
        }

        private void CenterButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_menuItemData.CanScroll)
            {
                return;
            }

            _mouseIsDown = false;
            // A press without movement leaves the event unhandled, so it still acts as a click.
            // After a drag the event is marked handled and capture is released.
            if (!_hasMoved)
            {
                return;
            }

            _hasMoved = false;
            e.Handled = true;
            Mouse.Capture(null);
            _accelerateTimer.Stop(Accelerate.Increment); 
        }

        private void CenterButtonMouseMove(object sender, MouseEventArgs e)
        {
            if (!_menuItemData.CanScroll)
            {
                return;
            }

            if (!_mouseIsDown)
            {
                return;
            }

            // Each move event makes at most one step, whatever the distance: going from X 100 to
            // 103 increments once, and from 103 to 90 decrements once.
            var currentMouseX = e.GetPosition(this).X;
            if (currentMouseX > _currentMouseX)
            {
                _menuItemData.Increment(Accelerate.Mouse); 
                _hasMoved = true;
            }
            else if (currentMouseX < _currentMouseX)
            {
                _menuItemData.Decrement(Accelerate.Mouse);
                _hasMoved = true;
            }

            _currentMouseX = currentMouseX;
        }
    }
}
