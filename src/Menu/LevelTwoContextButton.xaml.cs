/*
 * A WPF menu control: a center toggle button between left and right buttons that step the value of
 * its menu item data, plus a pop-up context window. The constructor fills that window from the
 * data: an optional edit field, list and apply-to-all control, then one child per XML sub item,
 * chosen by its "type" attribute. Clicking the center button closes other context areas and opens
 * this pop-up, or closes it. ContextVisible places the pop-up below the button, or above it when
 * it would run off the screen. Holding the side buttons, turning the mouse wheel or dragging
 * across the center button changes the value, and moving the main window hides the pop-up.
 */
using System;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Windows;
using System.Windows.Input;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// Interaction logic for LevelTwoContextButton.xaml
    /// </summary>
    public partial class LevelTwoContextButton : IMenuItem
    {
        /// <summary>
        /// These are screen-relative fractions that WpfScreenMeasure.Dimension turns into WPF
        /// units, while context2Margin is passed unscaled as the margin argument of AddMenuItem.
        /// </summary>
        private const double contextItemDimension = 0.01286953125;
        /// <summary>
        /// Used truncated to int as the indent for Dialog and Command sub items, and unrounded for
        /// ApplyToAll.
        /// </summary>
        private const double context2ColSpaceDimension = 0.0338671875;
        private const double context2Margin = 5;

        private readonly IMenuSystem _menuSystem;
        /// <summary>
        /// Driven by the left and right buttons while held, and stopped with Accelerate.None after
        /// a drag on the center button.
        /// </summary>
        private readonly IAccelerateTimer _accelerateTimer;
        private readonly MouseWheelTimer _mouseWheelTimer;
        private readonly IMenuItemData _menuItemData;
        private readonly ContextWindow _contextWindow;
        /// <summary>
        /// Non-null only when the data has an edit field, and the click handler checks for null
        /// before setting focus.
        /// </summary>
        private readonly ContextEditField _editField;

        // The area within LevelTwoContextButton where commands and dialogs are located
        private readonly MenuItemSizes _contextCenteredSizes = new MenuItemSizes(VerticalAlignment.Center,
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension),
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension),
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension));

        /// <summary>
        /// Same dimensions as _contextCenteredSizes but top-aligned; Bool sub items use it, while
        /// Dialog and Command items use the centered sizes.
        /// </summary>
        private readonly MenuItemSizes _contextTwoLineSizes = new MenuItemSizes(VerticalAlignment.Top,
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension),
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension),
                                                                                 WpfScreenMeasure.Dimension(contextItemDimension));

        /// <summary>
        /// Drag state: set on mouse down only when the data CanScroll, and cleared on mouse up.
        /// </summary>
        private bool _mouseIsDown;
        /// <summary>
        /// Recorded at press time and not updated while moving, so every move event compares
        /// against the press position.
        /// </summary>
        private double _currentMouseX;
        /// <summary>
        /// Records that a drag changed the value, so the following mouse up is treated as the end
        /// of a drag.
        /// </summary>
        private bool _hasMoved;

        /// <summary>
        /// Construct a LevelTwoContextButton, this is the button looking like ("<Full screen>")
        /// </summary>
        /// <param name="menuSystem"></param>
        /// <param name="menuItemData">Data needed to construct a context menu for Level Two Context Button</param>
        /// <param name="single">True if Only ContextButton in row</param>
        public LevelTwoContextButton(IMenuSystem menuSystem, IMenuItemData menuItemData, bool single)
        {
            // Must run first, because ContextPopUp, mainGrid and centerButton come from the XAML
            // and are used below.
            InitializeComponent();
            CanClose = true;
            _menuSystem = menuSystem;
            DataContext = menuItemData;

            // Null when the data is not ContextMenuItemData; then the context window stays empty
            // and no sub items are built.
            var contextButtonData = menuItemData as ContextMenuItemData;
            _menuItemData = menuItemData;

            // Both timers work on the same menu item data, so the side buttons and the wheel
            // change the same value.
            _accelerateTimer = new AccelerateTimer(menuItemData);
            _mouseWheelTimer = new MouseWheelTimer(menuItemData);

            // Truncated toward zero, so a converted width of 43.7 gives a column space of 43.
            var context2ColSpace = (int)WpfScreenMeasure.Dimension(context2ColSpaceDimension);

            // Init the context window (the pop-up window which shows context sensitive information)
            _contextWindow = new ContextWindow(menuItemData) { Visible = false };
            // The window stays hidden until ContextVisible is set to true.
            ContextPopUp.Child = _contextWindow;

            if (contextButtonData != null)
            {
                // Gives the data a reference back to this control.
                contextButtonData.ParentControl = this;

                // The edit field is added before the list, apply-to-all and sub items; the context
                // window receives MenuSystem and MenuItemData only in this branch.
                if(contextButtonData.HasEditField) // Level Two block has number edit field
                {
                    _editField = new ContextEditField(menuSystem, menuItemData);
                    _contextWindow.MenuSystem = menuSystem;
                    _contextWindow.MenuItemData =  menuItemData;
                    _contextWindow.AddMenuItem(_editField, 0,context2Margin);
                }

                if(contextButtonData.ListItems != null) // Level Two bloc has list
                {
                    var list = new ContextList(menuSystem);
                    _contextWindow.AddMenuItem(list, 0, context2Margin);
                }

                if(contextButtonData.HasApplyToAll) // Level Two Context Button has Apply TO All
                {
                    var applyToAll = new ApplyToAll();
                    // Indented by the unscaled-to-int column space, unlike the sub items below,
                    // which use the truncated value.
                    _contextWindow.AddMenuItem(applyToAll,WpfScreenMeasure.Dimension(context2ColSpaceDimension), context2Margin);
                }

                // New data needed to create sub menu items
                foreach (System.Xml.XmlNode node in contextButtonData.SubMenuItems)
                {
                    // Each sub item node needs a "type" attribute; otherwise Attributes["type"] is
                    // null and InnerText throws.
                    switch (node.Attributes["type"].InnerText)
                    {
                    case "Dialog":
                        var dialogData = new DialogMenuItemData(contextButtonData.StateStorage, _contextCenteredSizes);
                        // Only dialog data gets a position advice, and it comes before LoadData.
                        menuSystem.AdvicePosition(dialogData);
                        dialogData.LoadData(node, contextButtonData.Locator, context2ColSpace);
                        _contextWindow.AddMenuItem(new LevelTwoDialogButton(menuSystem, dialogData), context2ColSpace, 0);
                        break;

                    case "Command":
                        var commandData = new CommandMenuItemData(contextButtonData.StateStorage, _contextCenteredSizes);
                        commandData.LoadData(node, contextButtonData.Locator, context2ColSpace);
                        _contextWindow.AddMenuItem(new LevelTwoCommandButton(menuSystem, commandData), context2ColSpace, 0);
                        break;

                    case "Bool":
                        // A Bool sub item gets its own nested ContextMenuItemData with top-aligned
                        // sizes, added with no indent or margin.
                        var boolData = new ContextMenuItemData(contextButtonData.StateStorage, menuSystem, _contextTwoLineSizes, true);
                        boolData.LoadData(node, contextButtonData.Locator, context2ColSpace);
                        _contextWindow.AddMenuItem(new ContextCheckBox(menuSystem, boolData), 0, 0);
                        break;

                    default:
                        // An unrecognised type is not skipped: it still makes an AddMenuItem call
                        // with a null item and the standard margin.
                        _contextWindow.AddMenuItem(null, 0, context2Margin);
                        break;
                    }
                }
            }

            // A lone button collapses the first and third grid columns, so only the middle column
            // has width.
            if (single)
            {
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0);
                mainGrid.ColumnDefinitions[2].Width = new GridLength(0);
            }

            // Hide context window is used moves the chart window
            Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
        }

        #region IMenuItem Members

        /// <summary>
        /// The interface height reads and writes the center button's height, not this control's own
        /// Height.
        /// </summary>
        double IMenuItem.Height
        {
            get { return centerButton.Height; }
            set { centerButton.Height = value; }
        }

        /// <summary>
        /// On which Menu Panel is the MenuItem located
        /// </summary>
        public IMenuItemPanel OwnerPanel { get; set; }

        /// <summary>
        /// Should the Context popup Windows below be visible
        /// </summary>
        public bool ContextVisible
        {
            get
            {
                // IsChecked is nullable, and null counts as not visible.
                return centerButton.IsChecked != null && centerButton.IsChecked.Value;
            }
            set
            {
                // While the context window cannot close, both opening and closing requests are
                // ignored.
                if (!_contextWindow.CanClose)
                    return;

                if (value)
                {
                    // The pop-up starts 25 units above the grid's bottom edge; with a grid height
                    // of 60 the offset is 35. If its bottom would pass the screen height, the
                    // offset becomes 25 minus the pop-up height, so a 200-unit pop-up gets -175
                    // and opens above the button.
                    double offset = mainGrid.ActualHeight - 5 - 20;
                    _contextWindow.Visible = true;
                    if (PointToScreen(new Point(0, offset)).Y + _contextWindow.DesiredSize.Height > WpfScreenMeasure.Height(1.0))
                    {
                        offset = 25 - _contextWindow.DesiredSize.Height;
                    }
                    // The pop-up width matches the grid's width.
                    ContextPopUp.Width = mainGrid.ActualWidth;
                    ContextPopUp.VerticalOffset = offset;
                    // The chained assignment opens the pop-up and checks the toggle in one step,
                    // keeping the two in step; the close branch does the same.
                    centerButton.IsChecked = ContextPopUp.IsOpen = true;
                }
                else
                {
                    _contextWindow.Visible = false;
                    centerButton.IsChecked = ContextPopUp.IsOpen = false;
                }
            }
        }

        // Some controls are invested and shouldn't be closed
        public bool CanClose { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Closing goes through the ContextVisible setter, so it is also subject to the context
        /// window's CanClose.
        /// </summary>
        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            ContextVisible = false;
        }

        
        private void CenterButton_Click(object sender, RoutedEventArgs e)
        {
            // Switches on the WPF Visibility of the context window, not its Visible property: when
            // visible, it closes child items and hides, otherwise it runs the open sequence.
            switch (_contextWindow.Visibility)
            {
                case Visibility.Visible:
                    MenuSystem.CloseChildrenMenuItems(this);
                    ContextVisible = false;
                    break;

                default:
                    MenuSystem.MarkParentMenuItemsClosable(this, false);  // This will close children data entry menu items when the parent popup is open and click opens a new one  fish filters dist for instance

                    if (_menuSystem != null) _menuSystem.CloseContextAreas();

                    MenuSystem.MarkParentMenuItemsClosable(this, true); // This will remove the marker blocking closing children so it can be closed at any later point in time.
                    MenuSystem.ShowParentMenuItems(this);  // If any of the parent have been closed, display them.

                    ContextVisible = true;

                    // After opening, keyboard focus moves to the edit field so typed numbers go
                    // straight into it.
                    if (_editField != null) _editField.SetKeyboardFocus();

                    break;
            }
        }

        private void LeftButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The bool passed to Start picks the direction: false for the left button, true for
            // the right. Both releases stop the timer with NormalIncrement.
            _accelerateTimer.Start(false);
        }

        private void LeftButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Stop(Accelerate.NormalIncrement);
        }

        private void RightButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Start(true);
        }

        private void RightButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _accelerateTimer.Stop(Accelerate.NormalIncrement);
        }

        private void CenterButtonMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive wheel delta increments; zero or a negative delta decrements.
            if (e.Delta > 0)
                _mouseWheelTimer.Increment();
            else
                _mouseWheelTimer.Decrement();
        }

        private void CenterButtonMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse on the center button keeps move and up events arriving here even
            // when the pointer leaves the button during a drag.
            if (_menuItemData.CanScroll)
            {
                _currentMouseX = e.GetPosition(this).X;
                _mouseIsDown = true;
                Mouse.Capture(centerButton);
            }
        }

        private void CenterButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_menuItemData.CanScroll)
            {
                _mouseIsDown = false;
                // Only after a drag is the up event marked handled, the capture released and the
                // accelerate timer stopped.
                if (_hasMoved)
                {
                    _hasMoved = false;
                    e.Handled = true;
                    Mouse.Capture(null);
                    _accelerateTimer.Stop(Accelerate.None);
                }
            }
        }

        private void CenterButtonMouseMove(object sender, MouseEventArgs e)
        {
            if(_menuItemData.CanScroll && _mouseIsDown)
            {
                double newMouseX = e.GetPosition(this).X;
                // Compared with the press position: pressing at X=50 and moving to X=60 increments
                // on each move event while the pointer stays right of 50.
                if (newMouseX > _currentMouseX)
                {
                    _menuItemData.Increment(Accelerate.Drag);
                    _hasMoved = true;
                }
                else if (newMouseX < _currentMouseX)
                {
                    _menuItemData.Decrement(Accelerate.Drag);
                    _hasMoved = true;
                }
            }
        }

        #endregion
    }
}
