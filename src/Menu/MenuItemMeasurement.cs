/*
 * Fixed layout sizes for menu items, stored as double constants and grouped into level one, level
 * two and context-menu variants. The class has no state or logic, so every use reads these values
 * directly.
 */
namespace Lornevia.MenuManagement.Menu
{
    public static class MenuItemMeasurement
    {
        public const double LevelOneButtonHeight = 0.0498046875;
        public const double LevelOneDialogButtonHeight = 0.03005712890625;
        public const double LevelOneTopMargin = 0.029882812499999998;
        /// <summary>
        /// About one tenth of LevelOneButtonHeight; LevelOneTopMargin is six times this value and
        /// SpaceBetweenButtonsAndFlaps twice it.
        /// </summary>
        public const double LevelOneSpace = 0.0049804687500000005;
        public const double LevelOneTitleHeight = 0.016435546875000002;
        /// <summary>
        /// Same value as LevelOneUnitHeight, so value and unit get the same size.
        /// </summary>
        public const double LevelOneValueHeight = 0.01892578125;
        public const double LevelOneUnitHeight = 0.01892578125;
        public const double SpaceBetweenButtonsAndFlaps = 0.009960937500000001;
        public const double FlapsRowHeight = 0.04482421875;
        /// <summary>
        /// Same value as LevelOneTitleHeight.
        /// </summary>
        public const double LevelTwoPanelTitleHeight = 0.016435546875000002;
        public const double LevelTwoButtonHeight = 0.042333984375;
        public const double LevelTwoDialogButtonHeight = 0.03429052734375;
        public const double LevelTwoTitleHeight = 0.01397021484375;
        public const double LevelTwoValueHeight = 0.0160869140625;
        public const double LevelTwoUnitHeight = 0.0160869140625;
        public const double LevelTwoSpace = 0.0076201171875;
        public const double LevelOneContextButtonHeight = 0.039843750000000004;
        public const double LevelOneContextTitleHeight = 0.013148437500000002;
        public const double LevelOneContextValueHeight = 0.015140625000000001;
        public const double LevelOneContextSpace = 0.007171875;
        public const double LevelTwoContextButtonHeight = 0.0338671875;
        public const double LevelTwoContextTitleHeight = 0.01286953125;
        /// <summary>
        /// At level two the context title and value heights share one value, while at level one
        /// they differ.
        /// </summary>
        public const double LevelTwoContextValueHeight = 0.01286953125;
        public const double LevelTwoContextSpace = 0.00609609375;
        public const double DefaultMarginThreePartiteFactor = 0.375;
    }
}
