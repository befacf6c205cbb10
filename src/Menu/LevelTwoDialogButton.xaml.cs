/*
 * A second-level dialog button bound to an IMenuItemData; clicking it runs the data's command.
 */
using System.Windows;
using System.Windows.Controls;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;


namespace Lornevia.MenuManagement.Menu
{
public partial class LevelTwoDialogButton : UserControl, IMenuItem
   {
   #region  Fields

   IMenuSystem _menuSystem;

   #endregion


   #region  Construction

   public LevelTwoDialogButton(IMenuSystem          menuSystem,
                               IMenuItemData menuItemData)
      {
      InitializeComponent();
      // Starts closable, so its owner window's CanClose is not held at false.
      CanClose = true;

      _menuSystem = menuSystem;
      DataContext = menuItemData;
      }

   #endregion


   #region  Properties - Public

   public IMenuItemPanel OwnerPanel { get; set; }

   /// <summary>
   /// Reports no context area, so CloseContextAreas in ContextWindow never selects it.
   /// </summary>
   public bool ContextVisible { get { return false; } set { } }
   
   public bool CanClose { get; set; }

   #endregion


   #region  Methods - Private

   /// <summary>
   /// Invokes DoCommand on the IMenuItemData that the constructor placed in DataContext.
   /// </summary>
   void Button_Click(object sender, RoutedEventArgs e)
      {
      ((IMenuItemData) DataContext).DoCommand();
      }

   #endregion
   }
}
