/*
 * Holds the heights of a menu item's title, value and unit areas, plus the title's vertical
 * alignment; all four are given at construction and can be changed later through the properties.
 */
using System.Windows;

namespace Lornevia.MenuManagement.Menu
{
    public class MenuItemSizes
    {
        private VerticalAlignment _titlePosition;

        public MenuItemSizes(VerticalAlignment titlePosition, double titleHeight, double valueHeight, double unitHeight)
        {
            _titlePosition = titlePosition;
            TitleHeight = titleHeight;
            ValueHeight = valueHeight;
            UnitHeight = unitHeight;
        }

        public double ValueHeight { get; set; }
        public double TitleHeight { get; set; }
        public double UnitHeight { get; set; }
        public VerticalAlignment TitlePosition
        {
            get { return _titlePosition; }
            set { _titlePosition = value; }
        }
    }
}
