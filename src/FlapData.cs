/*
 * Ties one menu flap to a CheckBox, whose DataContext is this object, and to the IMenuItemPanel
 * that the flap shows or hides. Selecting the flap sets the panel's Visible and the check box
 * state together, and menu items and requests to close context areas pass straight through to the
 * panel. Icon images come from application resources keyed by IconName and are looked up again in
 * OnSkinChanged, while OnUseIcon switches between icon and text display. Blink requests from named
 * sources drive a one-second timer that alternates BlinkOpacity.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.Menu;

namespace Lornevia.MenuManagement
{
public class FlapData : INotifyPropertyChanged,
                        IMenuItemPanel,
                        ISkinUser,
                        IIconUser,
                        IScreenOpacity
//--------------------------------------------
   {
   /// <summary>
   /// The panel receives the menu system and starts with its edge hidden. The flap registers as an
   /// icon user only when the menu system implements IIconManager. The timer is prepared here but
   /// does not start until OnBlinkChanged asks for it.
   /// </summary>
   public FlapData(IMenuSystem menuSystem,
                   IMenuItemPanel panel,
                   CheckBox checkBox)
      {
      _panel             = panel;
      _panel.MenuSystem  = menuSystem;
      _panel.EdgeVisibility = Visibility.Hidden;
      MenuSystem  = menuSystem;

      var iconManager = menuSystem as IIconManager;
      if (iconManager != null) iconManager.AdviceUseIcon(this);

      _checkBox = checkBox;
      // Bindings on the check box read the properties that are raised through Notify below.
      checkBox.DataContext = this;
      _blinkTimer.Tick += BlinkTimerTick;
      _blinkTimer.Interval = new System.TimeSpan(0, 0, 1);
      }

   void BlinkTimerTick(object sender, System.EventArgs e)
      {
      // Any value below 1 becomes 1, and 1 becomes 0.3, so each one-second tick flips the flap
      // between full and dimmed opacity.
      BlinkOpacity = BlinkOpacity < 1 ? 1 : 0.3;
      }

   #region Fields

   readonly IMenuItemPanel _panel;
   readonly CheckBox _checkBox;
   readonly DispatcherTimer _blinkTimer = new DispatcherTimer();

   DrawingImage _flapIconNormal;
   DrawingImage _flapIconMouseOver;

   string _name;
   string _untranslatedName;

   bool _selected;
   double _screenCurtainOpacity;

   string _iconName = "";
   double _flapButtonHeight = 40;
   Visibility _iconVisibility;
   Visibility _textVisibility = Visibility.Hidden;

   /// <summary>
   /// Holds the last blink request for each source key; the flap blinks while any entry is true.
   /// </summary>
   readonly Dictionary<string, bool> _listBlinkParameters = new Dictionary<string, bool>();
   #endregion


   #region INotifyPropertyChanged Members

   public event PropertyChangedEventHandler PropertyChanged;

   protected void Notify(string propertyName)
      {
      // Copies the delegate first, so a subscriber removed between the null check and the call
      // cannot leave a null handler.
      var handler = PropertyChanged;
      if (handler != null)
         handler(this, new PropertyChangedEventArgs(propertyName));
      }

   #endregion


   #region Properties - Public

   public bool Selected
      {
      get { return _selected; }

      // Raises no PropertyChanged; instead it pushes the state straight to the panel's Visible and
      // the check box, so both follow the selection.
      set
         {
         _selected     = value;
         _panel.Visible = value;
         _checkBox.IsChecked = value;
         }
      }


   public double ScreenCurtainOpacity
      {
      get { return _screenCurtainOpacity; }

      set
         {
         _screenCurtainOpacity = value;
         Notify("ScreenCurtainOpacity");
         }
      }


   public string Name
      {
      get { return _name; }

      set
         {
         _name = value;
         // The tooltip carries the name only while icons are shown; in text mode OnUseIcon clears
         // it.
         if (IconVisibility == Visibility.Visible)
            _checkBox.ToolTip = value;

         Notify("Name");
         }
      }

   public string UntranslatedName
      {
      get { return _untranslatedName; }
      set
         {
         _untranslatedName = value;
         // The untranslated name, not the translated one, becomes the panel's name.
         _panel.Name       = value;
         }
      }


   public string IconName
      {
      get { return _iconName; }

      set
         {
         _iconName = value;
         GetIcons();
         }
      }

   /// <summary>
   /// Keys are built as "Flap" + IconName + suffix, so IconName "Home" gives "FlapHomeNormal" and
   /// "FlapHomeMouseOver". A missing key, or a resource that is not a DrawingImage, leaves the
   /// property null.
   /// </summary>
   void GetIcons()
      {
      FlapIconNormal =
         Application.Current.Resources["Flap" + IconName + "Normal"] as DrawingImage;
      FlapIconMouseOver =
         Application.Current.Resources["Flap" + IconName + "MouseOver"] as DrawingImage;
      }


   public double FlapButtonHeight
      {
      get { return _flapButtonHeight; }

      set
         {
         _flapButtonHeight = value;
         Notify("FlapButtonHeight");
         }
      }


   public Visibility IconVisibility
      {
      get { return _iconVisibility; }
      set
         {
         _iconVisibility = value;
         Notify("IconVisibility");
         }
      }


   public Visibility TextVisibility
      {
      get { return _textVisibility; }
      set
         {
         _textVisibility = value;
         Notify("TextVisibility");
         }
      }


   public DrawingImage FlapIconNormal
      {
      get { return _flapIconNormal; }

      set
         {
         _flapIconNormal = value;
         Notify("FlapIconNormal");
         }
      }


   public DrawingImage FlapIconMouseOver
      {
      get { return _flapIconMouseOver; }

      set
         {
         _flapIconMouseOver = value;
         Notify("FlapIconMouseOver");
         }
      }

   public CheckBox CheckBox
      {
      get { return _checkBox; }
      }

   #endregion


   #region Methods - Public

   public void CloseContextAreas()
      {
      _panel.CloseContextAreas();
      }

   public void AddMenuItem(UIElement menuItem,
                           double height,
                           double spaceAfter)
      {
      _panel.AddMenuItem(menuItem, height, spaceAfter);
      }
   #endregion


   #region IMenuItemPanel Members


   /// <summary>
   /// As an IMenuItemPanel the flap reports fixed values (visible, edge hidden, closable) and
   /// ignores assignments; the real visibility lives on the wrapped panel.
   /// </summary>
   public bool Visible
      {
      get { return true; }
      set { }
      }

   public Visibility EdgeVisibility
      {
      get { return Visibility.Hidden; }
      set { }
      }

   public bool CanClose
      {
      get { return true; }
      set { }
      }

   public IMenuSystem MenuSystem { get; set; }

   #endregion


   #region Methods - Public

   public void InitializeSkin(ISkinManager skinManager) { }

   /// <summary>
   /// Reloads both images so that resources replaced by a new skin are picked up under the same
   /// keys.
   /// </summary>
   public void OnSkinChanged(object sender, System.EventArgs e)
      {
      GetIcons();
      }

   /// <summary>
   /// Acts only when the sender is an IIconManager. Icon mode shows the icon with the name as
   /// tooltip, and text mode shows the text and removes the tooltip.
   /// </summary>
   public void OnUseIcon(object sender, System.EventArgs e)
      {
      var iconManager = sender as IIconManager;
      if (iconManager != null)
         {
         if (iconManager.UseIcon)
            {
            IconVisibility = Visibility.Visible;
            TextVisibility = Visibility.Hidden;
            _checkBox.ToolTip = Name;
            }
         else
            {
            IconVisibility = Visibility.Hidden;
            TextVisibility = Visibility.Visible;
            _checkBox.ToolTip = null;
            }
         }
      }

   /// <summary>
   /// Stores or overwrites the request for e.Source, then checks all sources. For example, with A
   /// true and B false the flap keeps blinking; once A turns false the timer stops and opacity is
   /// reset to 1, so the flap is not left dimmed at 0.3.
   /// </summary>
   public void OnBlinkChanged(object sender, BlinkChangedEventArgs e)
      {
      if (_listBlinkParameters.ContainsKey(e.Source))
         _listBlinkParameters[e.Source] = e.Blink; else
         _listBlinkParameters.Add(e.Source, e.Blink);

      var toBlink = FindIfFlapShouldBlink();

      if (toBlink)
         _blinkTimer.Start(); else
         {
         _blinkTimer.Stop();
         BlinkOpacity = 1;
         }
      }

   public double BlinkOpacity
      {
      get { return _blinkOpacity; }
      set
         {
         _blinkOpacity = value;
         Notify("BlinkOpacity");
         }
      }

   double _blinkOpacity = 1;

   /// <summary>
   /// Returns true as soon as one source wants blinking; an empty map gives false.
   /// </summary>
   bool FindIfFlapShouldBlink()
      {
      foreach (var value in _listBlinkParameters.Values)
         {
         if (value)
            return true;
         }

      return false;
      }
   #endregion

   #region Methods - Internal

   ScreenOpacity screenOpacity;

   /// <summary>
   /// The ScreenOpacity helper is created here with this object as its IScreenOpacity, not in the
   /// constructor.
   /// </summary>
   internal void Load(IServiceLocator locator)
      {
      screenOpacity = new ScreenOpacity(locator, this);
      }

   #endregion
   }
}
