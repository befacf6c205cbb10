// Stand-in for the maker's Lornevia.CommonAndInterfaces screen curtain link (the real library is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Puts the host's screen curtain opacity (the located IScreenCurtain) into the target now and
    /// on every change. The curtain's event holds this object and its target, so callers may drop
    /// it. Without a curtain service the target keeps its value.
    /// </summary>
    public class ScreenOpacity
    {
        private readonly IScreenCurtain _screenCurtain;
        private readonly IScreenOpacity _target;

        public ScreenOpacity(IServiceLocator locator, IScreenOpacity target)
        {
            _target = target;
            _screenCurtain = locator.LocateService(typeof(IScreenCurtain)) as IScreenCurtain;
            if (_screenCurtain != null)
            {
                _screenCurtain.OpacityChanged += ScreenCurtainOpacityChanged;
                _target.ScreenCurtainOpacity = _screenCurtain.Opacity;
            }
        }

        private void ScreenCurtainOpacityChanged(object sender, EventArgs e)
        {
            _target.ScreenCurtainOpacity = _screenCurtain.Opacity;
        }
    }
}
