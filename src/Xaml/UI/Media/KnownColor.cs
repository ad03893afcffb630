/*
 * Wraps a 64-bit integer that holds a packed ARGB color, and exposes the named colors as public
 * static fields of the struct itself. Implicit conversions run both ways between Int64 and
 * KnownColor and from KnownColor to WPF Color, so table entries are plain hex literals and can be
 * used where a Color is expected; an explicit cast gives a SolidColorBrush. Equality and hashing
 * look only at the stored integer. ToString finds a name by scanning the static fields with
 * reflection.
 */
using System;
using System.Windows.Media;

namespace CALNOREN.Xaml.UI.Media
{
    /// <summary>
    /// Code that looks up type converters through this attribute gets ColorConverter for this
    /// struct.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(ColorConverter) )]
    public struct KnownColor
    {
        /// <summary>
        /// There is no range check: any Int64 is stored, though only the low 32 bits reach a Color.
        /// </summary>
        public KnownColor(Int64 color)
        {
            this.ColorValue = color;
        }

        /// <summary>
        /// Goes through the implicit Color conversion below, so the brush carries the same four
        /// channels.
        /// </summary>
        public static explicit operator Brush(KnownColor color)
        {
            return new SolidColorBrush(color);
        }

        public static implicit operator Color(KnownColor color)
        {
            var colorCode = (Int64)color;

            // Bits 24-31 become alpha, 16-23 red, 8-15 green and 0-7 blue, and each byte cast
            // drops everything above its eight bits. For 0x80102030 this gives A 0x80, R 0x10, G
            // 0x20 and B 0x30; bits above 31 are ignored.
            return Color.FromArgb(
                (Byte)(colorCode >> 24),
                (Byte)(colorCode >> 16),
                (Byte)(colorCode >> 8),
                (Byte)colorCode);
        }

        /// <summary>
        /// This lets each static field below be set from a bare literal: a hex literal too large
        /// for int is typed uint, widened to Int64, and then converted here.
        /// </summary>
        public static implicit operator KnownColor(Int64 color)
        {
            return new KnownColor(color);
        }

        /// <summary>
        /// Exposes the raw packed number that equality, hashing and name lookup all work on.
        /// </summary>
        public static implicit operator Int64(KnownColor color)
        {
            return color.ColorValue;
        }

        /// <summary>
        /// A boxed value that is not a KnownColor, null included, is unequal; otherwise this defers
        /// to the == operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is KnownColor)
            {
                var col = (KnownColor)obj;
                return this == col;
            }
            return false;
        }

        public bool Equals(KnownColor color)
        {
            return this == color;
        }

        /// <summary>
        /// Two instances are equal exactly when their stored integers match, so different names
        /// that share a value, such as Aqua and Cyan, compare equal.
        /// </summary>
        public static Boolean operator ==(KnownColor color1, KnownColor color2)
        {
            if (color1.ColorValue != color2.ColorValue)
            {
                return false;
            }
            return true;
        }

        public static Boolean operator !=(KnownColor color1, KnownColor color2)
        {
            return !(color1 == color2);
        }

        /// <summary>
        /// Hashes the same integer that == compares, so equal values always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ColorValue.GetHashCode();
        }

        /// <summary>
        /// Returns a field name rather than digits; ToHexString gives the numeric form.
        /// </summary>
        public override string ToString()
        {
            return GetName(this.ColorValue);
        }

        /// <summary>
        /// Formats through the converted Color's own ToString, so bits above the low 32 never show.
        /// </summary>
        public String ToHexString()
        {
            return ((Color)this).ToString();
        }

        /// <summary>
        /// A linear search over the public static fields that runs on every ToString call. The
        /// first field whose value matches wins, in the order GetFields yields them.
        /// </summary>
        private static string GetName(Int64 colorValue)
        {
            var bindingAttr = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;

            foreach (System.Reflection.FieldInfo field in typeof(KnownColor).GetFields(bindingAttr))
            {
                // Each field's value is cast without a check, so every public static field of this
                // struct must be a KnownColor or this cast throws an InvalidCastException.
                var item = (KnownColor)field.GetValue(null);
                if (item.ColorValue == colorValue)
                {
                    // For values that two names share (Aqua and Cyan, Fuchsia and Magenta), which
                    // name comes back depends on that reflection order.
                    return field.Name;
                }
            }

            // The same text comes back for zero through the UnknownColor field itself.
            // ColorConverter compares against this exact string to decide when to write a color in
            // its non-name form.
            return "UnknownColor";
        }

        /// <summary>
        /// Zero is also the struct's default value, so an uninitialized KnownColor equals
        /// UnknownColor.
        /// </summary>
        public static readonly KnownColor UnknownColor = 0x000000;
        /// <summary>
        /// Entries are stored as 0xAARRGGBB: the top byte is alpha, then red, green and blue, which
        /// matches the shifts in the Color conversion.
        /// </summary>
        public static readonly KnownColor AliceBlue = 0xFFF0F8FF;
        public static readonly KnownColor AntiqueWhite = 0xFFFAEBD7;
        public static readonly KnownColor Aqua = 0xFF00FFFF;
        public static readonly KnownColor Aquamarine = 0xFF7FFFD4;
        public static readonly KnownColor Azure = 0xFFF0FFFF;
        public static readonly KnownColor Beige = 0xFFF5F5DC;
        public static readonly KnownColor Bisque = 0xFFFFE4C4;
        public static readonly KnownColor Black = 0xFF000000;
        public static readonly KnownColor BlanchedAlmond = 0xFFFFEBCD;
        public static readonly KnownColor Blue = 0xFF0000FF;
        public static readonly KnownColor BlueViolet = 0xFF8A2BE2;
        public static readonly KnownColor Brown = 0xFFA52A2A;
        public static readonly KnownColor BurlyWood = 0xFFDEB887;
        public static readonly KnownColor CadetBlue = 0xFF5F9EA0;
        public static readonly KnownColor Chartreuse = 0xFF7FFF00;
        public static readonly KnownColor Chocolate = 0xFFD2691E;
        public static readonly KnownColor Coral = 0xFFFF7F50;
        public static readonly KnownColor CornflowerBlue = 0xFF6495ED;
        public static readonly KnownColor Cornsilk = 0xFFFFF8DC;
        public static readonly KnownColor Crimson = 0xFFDC143C;
        /// <summary>
        /// Same value as Aqua, so the two compare equal and hash alike.
        /// </summary>
        public static readonly KnownColor Cyan = 0xFF00FFFF;
        public static readonly KnownColor DarkBlue = 0xFF00008B;
        public static readonly KnownColor DarkCyan = 0xFF008B8B;
        public static readonly KnownColor DarkGoldenrod = 0xFFB8860B;
        public static readonly KnownColor DarkGray = 0xFFA9A9A9;
        public static readonly KnownColor DarkGreen = 0xFF006400;
        public static readonly KnownColor DarkKhaki = 0xFFBDB76B;
        public static readonly KnownColor DarkMagenta = 0xFF8B008B;
        public static readonly KnownColor DarkOliveGreen = 0xFF556B2F;
        public static readonly KnownColor DarkOrange = 0xFFFF8C00;
        public static readonly KnownColor DarkOrchid = 0xFF9932CC;
        public static readonly KnownColor DarkRed = 0xFF8B0000;
        public static readonly KnownColor DarkSalmon = 0xFFE9967A;
        public static readonly KnownColor DarkSeaGreen = 0xFF8FBC8F;
        public static readonly KnownColor DarkSlateBlue = 0xFF483D8B;
        public static readonly KnownColor DarkSlateGray = 0xFF2F4F4F;
        public static readonly KnownColor DarkTurquoise = 0xFF00CED1;
        public static readonly KnownColor DarkViolet = 0xFF9400D3;
        public static readonly KnownColor DeepPink = 0xFFFF1493;
        public static readonly KnownColor DeepSkyBlue = 0xFF00BFFF;
        public static readonly KnownColor DimGray = 0xFF696969;
        public static readonly KnownColor DodgerBlue = 0xFF1E90FF;
        public static readonly KnownColor Firebrick = 0xFFB22222;
        public static readonly KnownColor FloralWhite = 0xFFFFFAF0;
        public static readonly KnownColor ForestGreen = 0xFF228B22;
        public static readonly KnownColor Fuchsia = 0xFFFF00FF;
        public static readonly KnownColor Gainsboro = 0xFFDCDCDC;
        public static readonly KnownColor GhostWhite = 0xFFF8F8FF;
        public static readonly KnownColor Gold = 0xFFFFD700;
        public static readonly KnownColor Goldenrod = 0xFFDAA520;
        public static readonly KnownColor Gray = 0xFF808080;
        public static readonly KnownColor Green = 0xFF008000;
        public static readonly KnownColor GreenYellow = 0xFFADFF2F;
        public static readonly KnownColor Honeydew = 0xFFF0FFF0;
        public static readonly KnownColor HotPink = 0xFFFF69B4;
        public static readonly KnownColor IndianRed = 0xFFCD5C5C;
        public static readonly KnownColor Indigo = 0xFF4B0082;
        public static readonly KnownColor Ivory = 0xFFFFFFF0;
        public static readonly KnownColor Khaki = 0xFFF0E68C;
        public static readonly KnownColor Lavender = 0xFFE6E6FA;
        public static readonly KnownColor LavenderBlush = 0xFFFFF0F5;
        public static readonly KnownColor LawnGreen = 0xFF7CFC00;
        public static readonly KnownColor LemonChiffon = 0xFFFFFACD;
        public static readonly KnownColor LightBlue = 0xFFADD8E6;
        public static readonly KnownColor LightCoral = 0xFFF08080;
        public static readonly KnownColor LightCyan = 0xFFE0FFFF;
        public static readonly KnownColor LightGoldenrodYellow = 0xFFFAFAD2;
        public static readonly KnownColor LightGray = 0xFFD3D3D3;
        public static readonly KnownColor LightGreen = 0xFF90EE90;
        public static readonly KnownColor LightPink = 0xFFFFB6C1;
        public static readonly KnownColor LightSalmon = 0xFFFFA07A;
        public static readonly KnownColor LightSeaGreen = 0xFF20B2AA;
        public static readonly KnownColor LightSkyBlue = 0xFF87CEFA;
        public static readonly KnownColor LightSlateGray = 0xFF778899;
        public static readonly KnownColor LightSteelBlue = 0xFFB0C4DE;
        public static readonly KnownColor LightYellow = 0xFFFFFFE0;
        public static readonly KnownColor Lime = 0xFF00FF00;
        public static readonly KnownColor LimeGreen = 0xFF32CD32;
        public static readonly KnownColor Linen = 0xFFFAF0E6;
        /// <summary>
        /// Same value as Fuchsia.
        /// </summary>
        public static readonly KnownColor Magenta = 0xFFFF00FF;
        public static readonly KnownColor Maroon = 0xFF800000;
        public static readonly KnownColor MediumAquamarine = 0xFF66CDAA;
        public static readonly KnownColor MediumBlue = 0xFF0000CD;
        public static readonly KnownColor MediumOrchid = 0xFFBA55D3;
        public static readonly KnownColor MediumPurple = 0xFF9370DB;
        public static readonly KnownColor MediumSeaGreen = 0xFF3CB371;
        public static readonly KnownColor MediumSlateBlue = 0xFF7B68EE;
        public static readonly KnownColor MediumSpringGreen = 0xFF00FA9A;
        public static readonly KnownColor MediumTurquoise = 0xFF48D1CC;
        public static readonly KnownColor MediumVioletRed = 0xFFC71585;
        public static readonly KnownColor MidnightBlue = 0xFF191970;
        public static readonly KnownColor MintCream = 0xFFF5FFFA;
        public static readonly KnownColor MistyRose = 0xFFFFE4E1;
        public static readonly KnownColor Moccasin = 0xFFFFE4B5;
        public static readonly KnownColor NavajoWhite = 0xFFFFDEAD;
        public static readonly KnownColor Navy = 0xFF000080;
        public static readonly KnownColor OldLace = 0xFFFDF5E6;
        public static readonly KnownColor Olive = 0xFF808000;
        public static readonly KnownColor OliveDrab = 0xFF6B8E23;
        public static readonly KnownColor Orange = 0xFFFFA500;
        public static readonly KnownColor OrangeRed = 0xFFFF4500;
        public static readonly KnownColor Orchid = 0xFFDA70D6;
        public static readonly KnownColor PaleGoldenrod = 0xFFEEE8AA;
        public static readonly KnownColor PaleGreen = 0xFF98FB98;
        public static readonly KnownColor PaleTurquoise = 0xFFAFEEEE;
        public static readonly KnownColor PaleVioletRed = 0xFFDB7093;
        public static readonly KnownColor PapayaWhip = 0xFFFFEFD5;
        public static readonly KnownColor PeachPuff = 0xFFFFDAB9;
        public static readonly KnownColor Peru = 0xFFCD853F;
        public static readonly KnownColor Pink = 0xFFFFC0CB;
        public static readonly KnownColor Plum = 0xFFDDA0DD;
        public static readonly KnownColor PowderBlue = 0xFFB0E0E6;
        public static readonly KnownColor Purple = 0xFF800080;
        public static readonly KnownColor Red = 0xFFFF0000;
        public static readonly KnownColor RosyBrown = 0xFFBC8F8F;
        public static readonly KnownColor RoyalBlue = 0xFF4169E1;
        public static readonly KnownColor SaddleBrown = 0xFF8B4513;
        public static readonly KnownColor Salmon = 0xFFFA8072;
        public static readonly KnownColor SandyBrown = 0xFFF4A460;
        public static readonly KnownColor SeaGreen = 0xFF2E8B57;
        public static readonly KnownColor SeaShell = 0xFFFFF5EE;
        public static readonly KnownColor Sienna = 0xFFA0522D;
        public static readonly KnownColor Silver = 0xFFC0C0C0;
        public static readonly KnownColor SkyBlue = 0xFF87CEEB;
        public static readonly KnownColor SlateBlue = 0xFF6A5ACD;
        public static readonly KnownColor SlateGray = 0xFF708090;
        public static readonly KnownColor Snow = 0xFFFFFAFA;
        public static readonly KnownColor SpringGreen = 0xFF00FF7F;
        public static readonly KnownColor SteelBlue = 0xFF4682B4;
        public static readonly KnownColor Tan = 0xFFD2B48C;
        public static readonly KnownColor Teal = 0xFF008080;
        public static readonly KnownColor Thistle = 0xFFD8BFD8;
        public static readonly KnownColor Tomato = 0xFFFF6347;
        /// <summary>
        /// Alpha is zero here, so the color draws nothing whatever its RGB bits.
        /// </summary>
        public static readonly KnownColor Transparent = 0x00FFFFFF;
        public static readonly KnownColor Turquoise = 0xFF40E0D0;
        public static readonly KnownColor Violet = 0xFFEE82EE;
        public static readonly KnownColor Wheat = 0xFFF5DEB3;
        public static readonly KnownColor White = 0xFFFFFFFF;
        public static readonly KnownColor WhiteSmoke = 0xFFF5F5F5;
        public static readonly KnownColor Yellow = 0xFFFFFF00;
        public static readonly KnownColor YellowGreen = 0xFF9ACD32;

        /// <summary>
        /// This field is private and per instance, so GetName's public static field scan never
        /// reaches it. It holds the packed value that == compares, GetHashCode hashes and the Color
        /// conversion unpacks.
        /// </summary>
        private Int64 ColorValue; 
    }
}
