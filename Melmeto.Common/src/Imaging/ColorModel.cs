using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Melmeto.Common.Imaging
{
	/// <summary>
	/// Colour names and hue/saturation/lightness changes. A name is taken from the nearest colour (by
	/// distance in RGB) of the chosen guides: Web (the named web colours), System (the Windows
	/// system colours), General (the sixteen basic HTML colours) and Ironside (a plain description such
	/// as "dark blue" built from the colour's hue, saturation and lightness).
	/// </summary>
	public static class ColorModel
	{
		[Flags]
		public enum ColorNameGuides
		{
			None = 0,
			Web = 1,
			System = 2,
			General = 4,
			Ironside = 8,
			All = Web | System | General | Ironside
		}

		private static readonly Color[] WebColors = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
			.Select(Color.FromKnownColor)
			.Where(color => !color.IsSystemColor && color.A == 255)
			.ToArray();

		private static readonly Color[] SystemColors = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
			.Select(Color.FromKnownColor)
			.Where(color => color.IsSystemColor)
			.ToArray();

		private static readonly Color[] GeneralColors =
			{
				Color.Black, Color.Silver, Color.Gray, Color.White, Color.Maroon, Color.Red, Color.Purple, Color.Fuchsia,
				Color.Green, Color.Lime, Color.Olive, Color.Yellow, Color.Navy, Color.Blue, Color.Teal, Color.Aqua
			};

		private static readonly string[] HueNames = { "red", "orange", "yellow", "green", "cyan", "blue", "purple", "pink" };
		private static readonly float[] HueBounds = { 15f, 45f, 70f, 160f, 200f, 260f, 290f, 340f };

		/// <summary>
		/// The name of the colour: its own name when it is a named colour, else the nearest of all guides.
		/// </summary>
		public static string GetColorName(Color color)
		{
			if (color.IsNamedColor)
				return color.Name;
			return GetNearestColorName(color, ColorNameGuides.All);
		}

		/// <summary>
		/// The named web colour nearest to the colour.
		/// </summary>
		public static Color GetNearestColor(Color color)
		{
			return Nearest(color, WebColors);
		}

		/// <summary>
		/// The name of the nearest colour among the guides. With no guide the colour's own name is given
		/// (its HTML text when it has none).
		/// </summary>
		public static string GetNearestColorName(Color color, ColorNameGuides guides)
		{
			var candidates = new List<Color>();
			if ((guides & ColorNameGuides.Web) != 0)
				candidates.AddRange(WebColors);
			if ((guides & ColorNameGuides.System) != 0)
				candidates.AddRange(SystemColors);
			if ((guides & ColorNameGuides.General) != 0)
				candidates.AddRange(GeneralColors);

			string nearestName = null;
			var nearestDistance = double.MaxValue;
			if (candidates.Count > 0)
			{
				var nearest = Nearest(color, candidates);
				nearestName = nearest.Name;
				nearestDistance = Distance(color, nearest);
			}

			// A description fits every colour, so it is used unless a named colour matches exactly.
			if ((guides & ColorNameGuides.Ironside) != 0 && nearestDistance > 0)
				return Describe(color);

			if (nearestName != null)
				return nearestName;

			return color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
		}

		/// <summary>
		/// The colour with its hue replaced; hue is a fraction of the colour wheel (0 to 1).
		/// </summary>
		public static Color SetHue(Color color, double hue)
		{
			return FromHsl(color.A, hue * 360d, color.GetSaturation(), color.GetBrightness());
		}

		/// <summary>
		/// The colour with its saturation replaced (0 to 1).
		/// </summary>
		public static Color SetSaturation(Color color, double saturation)
		{
			return FromHsl(color.A, color.GetHue(), saturation, color.GetBrightness());
		}

		/// <summary>
		/// The colour with its lightness replaced (0 black to 1 white).
		/// </summary>
		public static Color SetBrightness(Color color, double brightness)
		{
			return FromHsl(color.A, color.GetHue(), color.GetSaturation(), brightness);
		}

		private static Color Nearest(Color color, IEnumerable<Color> candidates)
		{
			return candidates.OrderBy(candidate => Distance(color, candidate)).First();
		}

		private static double Distance(Color a, Color b)
		{
			var dr = a.R - b.R;
			var dg = a.G - b.G;
			var db = a.B - b.B;
			return Math.Sqrt(dr * dr + dg * dg + db * db);
		}

		private static string Describe(Color color)
		{
			var lightness = color.GetBrightness();
			var saturation = color.GetSaturation();
			if (saturation < 0.12f || lightness < 0.06f || lightness > 0.96f)
			{
				if (lightness < 0.12f) return "black";
				if (lightness > 0.92f) return "white";
				return lightness < 0.4f ? "dark grey" : lightness > 0.7f ? "light grey" : "grey";
			}

			var hue = color.GetHue();
			var name = HueNames[0];
			for (var i = 0; i < HueBounds.Length; i++)
			{
				if (hue >= HueBounds[i])
					name = HueNames[(i + 1) % HueNames.Length];
			}
			if (hue >= HueBounds[HueBounds.Length - 1])
				name = HueNames[0];

			if (lightness < 0.3f) return "dark " + name;
			if (lightness > 0.75f) return "light " + name;
			return name;
		}

		private static Color FromHsl(int alpha, double hue, double saturation, double lightness)
		{
			saturation = Math.Max(0d, Math.Min(1d, saturation));
			lightness = Math.Max(0d, Math.Min(1d, lightness));
			hue = ((hue % 360d) + 360d) % 360d;

			var chroma = (1d - Math.Abs(2d * lightness - 1d)) * saturation;
			var x = chroma * (1d - Math.Abs(hue / 60d % 2d - 1d));
			var m = lightness - chroma / 2d;

			double r, g, b;
			if (hue < 60) { r = chroma; g = x; b = 0; }
			else if (hue < 120) { r = x; g = chroma; b = 0; }
			else if (hue < 180) { r = 0; g = chroma; b = x; }
			else if (hue < 240) { r = 0; g = x; b = chroma; }
			else if (hue < 300) { r = x; g = 0; b = chroma; }
			else { r = chroma; g = 0; b = x; }

			return Color.FromArgb(alpha, ToByte(r + m), ToByte(g + m), ToByte(b + m));
		}

		private static int ToByte(double value)
		{
			return (int)Math.Round(Math.Max(0d, Math.Min(1d, value)) * 255d);
		}
	}
}
