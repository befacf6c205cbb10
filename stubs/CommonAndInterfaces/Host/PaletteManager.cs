// Stand-in for the host's palette unit (the real host is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// A 256-entry colour table (COLORREF 0x00BBGGRR, all black at first). Each change calls
    /// NotifyPaletteChanged with a copy of the table on every attached observer, through the
    /// observer's palette observer interface, found by its COM GUID.
    /// </summary>
    public class PaletteManager : IPaletteManager
    {
        private static readonly Guid PaletteObserverGuid = new Guid("F12B6A80-AC52-11D2-8F95-00105A3ED779");
        private readonly int[] _colorTable = new int[256];
        private readonly List<object> _observers = new List<object>();

        public void Attach(object observer)
        {
            _observers.Add(observer);
        }

        public void GetColorTable(ref int[] colorTable)
        {
            colorTable = (int[])_colorTable.Clone();
        }

        public void SetColorTable(int[] colorTable)
        {
            Array.Copy(colorTable, _colorTable, Math.Min(colorTable.Length, _colorTable.Length));
            NotifyObservers();
        }

        private void NotifyObservers()
        {
            foreach (var observer in _observers.ToArray())
            {
                foreach (var observerInterface in observer.GetType().GetInterfaces())
                {
                    if (observerInterface.GUID == PaletteObserverGuid)
                    {
                        observerInterface.GetMethod("NotifyPaletteChanged").Invoke(observer, new object[] { _colorTable.Clone() });
                    }
                }
            }
        }
    }
}
