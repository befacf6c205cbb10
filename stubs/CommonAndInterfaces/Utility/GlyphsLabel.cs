// Stand-in for the maker's Lornevia.CommonAndInterfaces glyph text helper (the real library is not available).
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Font helpers for text drawn with Glyphs elements.
    /// </summary>
    public class GlyphsLabel
    {
        private const string DefaultFontFamily = "Arial";

        /// <summary>
        /// Gives a Glyphs element that has text but no font the default font. An element without
        /// text is left as it is: with a font and no text, Glyphs throws at its first measure.
        /// </summary>
        public GlyphsLabel(Glyphs glyphs)
        {
            if (glyphs.FontUri == null && !(string.IsNullOrEmpty(glyphs.UnicodeString) && string.IsNullOrEmpty(glyphs.Indices)))
            {
                glyphs.FontUri = GetFontUri(DefaultFontFamily);
            }
        }

        /// <summary>
        /// The font file of the family's normal face; null when the family has no such face.
        /// </summary>
        public static Uri GetFontUri(string fontFamily)
        {
            var glyphTypeface = GetGlyphTypeface(fontFamily);
            return glyphTypeface != null ? glyphTypeface.FontUri : null;
        }

        /// <summary>
        /// The em size at which the character is pixelHeight tall (its ink, baseline to top for
        /// a capital). Without the font, pixelHeight itself.
        /// </summary>
        public static double GetEmSizeForCharacter(char character, string fontFamily, float pixelHeight)
        {
            var glyphTypeface = GetGlyphTypeface(fontFamily);
            ushort glyphIndex;
            if (glyphTypeface == null || !glyphTypeface.CharacterToGlyphMap.TryGetValue(character, out glyphIndex))
            {
                return pixelHeight;
            }
            var inkHeight = glyphTypeface.AdvanceHeights[glyphIndex]
                            - glyphTypeface.TopSideBearings[glyphIndex]
                            - glyphTypeface.BottomSideBearings[glyphIndex];
            return inkHeight > 0 ? pixelHeight / inkHeight : pixelHeight;
        }

        private static GlyphTypeface GetGlyphTypeface(string fontFamily)
        {
            GlyphTypeface glyphTypeface;
            var typeface = new Typeface(new FontFamily(fontFamily), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            return typeface.TryGetGlyphTypeface(out glyphTypeface) ? glyphTypeface : null;
        }
    }
}
