using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// A colour as hue, saturation, brightness and alpha, each from 0 to 1. A hue outside 0..1 wraps
    /// round the colour wheel, so 1.25 and -0.75 are both 0.25.
    /// </summary>
    public struct HSBColor
    {
        public float h;
        public float s;
        public float b;
        public float a;

        public HSBColor(float h, float s, float b, float a)
        {
            this.h = h - Mathf.Floor(h);
            this.s = s;
            this.b = b;
            this.a = a;
        }

        public HSBColor(Color color)
        {
            var max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            var delta = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            var hue = 0f;
            if (delta > 0)
            {
                if (max == color.r)
                    hue = (color.g - color.b) / delta;
                else if (max == color.g)
                    hue = (color.b - color.r) / delta + 2f;
                else
                    hue = (color.r - color.g) / delta + 4f;
            }

            this = new HSBColor(hue / 6f, max > 0 ? delta / max : 0, max, color.a);
        }

        public Color ToColor()
        {
            // The wheel has six sectors; within one, a single channel rises or falls.
            var sector = h * 6f;
            var index = (int)Mathf.Floor(sector) % 6;
            var fraction = sector - Mathf.Floor(sector);
            var p = b * (1 - s);
            var q = b * (1 - s * fraction);
            var t = b * (1 - s * (1 - fraction));
            switch (index)
            {
                case 0:
                    return new Color(b, t, p, a);
                case 1:
                    return new Color(q, b, p, a);
                case 2:
                    return new Color(p, b, t, a);
                case 3:
                    return new Color(p, q, b, a);
                case 4:
                    return new Color(t, p, b, a);
                default:
                    return new Color(b, p, q, a);
            }
        }

        /// <summary>
        /// t is clamped to 0..1. The hue takes the short way round the wheel, so from 0.9 to 0.1 it
        /// passes 0.
        /// </summary>
        public static HSBColor Lerp(HSBColor from, HSBColor to, float t)
        {
            t = Mathf.Clamp01(t);
            var hueDistance = to.h - from.h;
            hueDistance -= Mathf.Round(hueDistance);
            return new HSBColor(
                from.h + hueDistance * t,
                from.s + (to.s - from.s) * t,
                from.b + (to.b - from.b) * t,
                from.a + (to.a - from.a) * t);
        }
    }
}
