// Stand-in for the maker's echo colour scale control of CommonWpfControls (the real library is not available).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Draws the colours of EchoColors from left to right, one band per colour, over the full height.
    /// With no colours it takes no room.
    /// </summary>
    public class EchoColorScaleControl : Control
    {
        /// <summary>
        /// Width asked for each band.
        /// </summary>
        private const double BandWidth = 2;

        public static readonly DependencyProperty EchoColorsProperty =
            DependencyProperty.Register("EchoColors", typeof(IList<Color>), typeof(EchoColorScaleControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public IList<Color> EchoColors
        {
            get { return (IList<Color>) GetValue(EchoColorsProperty); }
            set { SetValue(EchoColorsProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            IList<Color> colors = EchoColors;
            return new Size(colors == null ? 0 : Math.Min(colors.Count * BandWidth, constraint.Width), 0);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            IList<Color> colors = EchoColors;
            if (colors == null || colors.Count == 0)
            {
                return;
            }

            double bandWidth = ActualWidth / colors.Count;
            for (int pos = 0; pos < colors.Count; pos++)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(colors[pos]), null,
                                             new Rect(pos * bandWidth, 0, bandWidth, ActualHeight));
            }
        }
    }
}
