/*
 * A user control that acts as a menu item in a context list; it keeps the menu system it was built
 * with and starts out closable.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;


namespace Lornevia.MenuManagement.Menu
//-------------------------------------------
{

public partial class ContextList : UserControl, IMenuItem
//------------------------------------------
   {
   #region  Fields

   readonly IMenuSystem _menuSystem;

   #endregion


   #region  Construction

   public ContextList(IMenuSystem menuSystem)
      {
      InitializeComponent();

      _menuSystem = menuSystem;
      CanClose = true;
      }

   #endregion


   #region  Properties - Public

   public IMenuItemPanel OwnerPanel { get; set; }

   /// <summary>
   /// Always reports true and ignores assignments, so ContextWindow.CloseContextAreas picks it out
   /// but cannot change it.
   /// </summary>
   public bool ContextVisible { get { return true; } set { } }

   public bool CanClose { get; set; }

   #endregion


   #region Methods - Private

   void ContextListMouseUp(object sender, MouseButtonEventArgs e)
      {
      }

   #endregion
   }
}
