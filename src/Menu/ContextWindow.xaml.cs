/*
 * A panel that stacks menu items in MainGrid, with an IMenuItemData as its DataContext.
 * AddMenuItem makes this window the owner of each item and inserts optional gaps as transparent
 * rectangles. CanClose combines the data's flag with the flags of its child items.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
public partial class ContextWindow : UserControl, IMenuItemPanel
//------------------------------------------------------------
   {
   #region Properties - Public

   public IMenuItemData MenuItemData { get; set; }

   #endregion


   #region Construction

   public ContextWindow(IMenuItemData menuItemData)
      {
      InitializeComponent();

      DataContext = menuItemData;
      }

   #endregion


   #region Methods - Public

   public void AddMenuItem(UIElement uiElement,
                           double height,
                           double spaceAfter)
      {
      if (uiElement != null)
         {
         // Only IMenuItem elements receive a height (when it is positive) and an owner; other
         // elements are added unchanged.
         if (uiElement is IMenuItem)
            {
            var menuItem = (IMenuItem) uiElement;

            if (height > 0)
               menuItem.Height = height;

            menuItem.OwnerPanel = this;
            }

         MainGrid.Children.Add(uiElement);

         // A positive spaceAfter adds a transparent rectangle of that height after the element, so
         // 8 gives an 8-unit gap; zero or less adds nothing.
         if (spaceAfter > 0)
            {
            var rec = new Rectangle
               {
               Height = spaceAfter,
               Stroke = Brushes.Transparent,
               Fill = Brushes.Transparent
               };
            MainGrid.Children.Add(rec);
            }
         }
      }

   public bool Visible
      {
      get { return Visibility == Visibility.Visible; }
      // False collapses the window rather than hiding it, so it takes up no layout space.
      set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
      }

   public Visibility EdgeVisibility
      {
      get { return Visibility.Hidden; }
      set
         {
         }
      }

   public void CloseContextAreas()
      {
      // Turns off every child item whose context area is open.
      foreach (var menuItem in MainGrid.Children.OfType<IMenuItem>().Where(menuItem => menuItem.ContextVisible))
         menuItem.ContextVisible = false;
      }

   public bool CanClose
      {
      // While MenuItemData is null this reads true and the setter does nothing.
      get { return MenuItemData == null || MenuItemData.CanClose; }

      set
         {
         if (MenuItemData == null)
            return;

         // False is stored directly. True is stored but falls back to false if any child item
         // cannot close, so a single child with CanClose false keeps the data at false.
         if (value == false)
            {
            MenuItemData.CanClose = false;
            return;
            }

         MenuItemData.CanClose = true;
         foreach (var menuItem in MainGrid.Children.OfType<IMenuItem>().Where(menuItem => !menuItem.CanClose))
            MenuItemData.CanClose = false;
         }
      }
   public IMenuSystem MenuSystem { get; set; }
   #endregion
   }
}
