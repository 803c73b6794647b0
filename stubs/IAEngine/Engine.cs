// Stands in for the native IAEngine.dll: scores a BGR buffer by the share of skin-toned pixels.
// Return values follow the engine's scale: 0-299 clean, 300-599 suspected, 600-10000 explicit;
// -2 for a buffer that cannot be read, -3 for an image too small to judge.
using System;

namespace IAEngine
{
	public static class Engine
	{
		/// <summary>
		/// Images smaller than this (either side) are too small to judge.
		/// </summary>
		public const int MinimumSide = 16;

		/// <summary>
		/// The sensitivity the shares below are calibrated for; a higher one raises the score.
		/// </summary>
		private const int NormalSensitivity = 65;

		/// <summary>
		/// Skin shares (of all pixels) where the suspected and the explicit bands start.
		/// </summary>
		private const double SuspectedShare = 0.30;
		private const double ExplicitShare = 0.50;

		public static int InitializeEngine()
		{
			return 0;
		}

		public static int DeInitializeEngine()
		{
			return 0;
		}

		public static int CheckForVisualVirusFromBGRBuffer2(byte[] bgrData, int bgrDataSize, int width, int height, int sensitivity, int reserved)
		{
			if (bgrData == null || width <= 0 || height <= 0 || bgrDataSize < width * height * 3 || bgrData.Length < bgrDataSize)
				return -2;
			if (width < MinimumSide || height < MinimumSide)
				return -3;

			long skin = 0;
			var pixels = (long)width * height;
			for (long i = 0; i < pixels; i++)
			{
				var offset = i * 3;
				if (IsSkin(bgrData[offset + 2], bgrData[offset + 1], bgrData[offset]))
					skin++;
			}

			var share = Math.Min(1d, (double)skin / pixels * sensitivity / NormalSensitivity);
			if (share < SuspectedShare)
				return (int)(share / SuspectedShare * 299);
			if (share < ExplicitShare)
				return 300 + (int)((share - SuspectedShare) / (ExplicitShare - SuspectedShare) * 299);
			return 600 + (int)((share - ExplicitShare) / (1d - ExplicitShare) * 9400);
		}

		/// <summary>
		/// The usual RGB skin rule for daylight: reddish, not grey, bright enough.
		/// </summary>
		private static bool IsSkin(int r, int g, int b)
		{
			var max = Math.Max(r, Math.Max(g, b));
			var min = Math.Min(r, Math.Min(g, b));
			return r > 95 && g > 40 && b > 20 && max - min > 15 && Math.Abs(r - g) > 15 && r > g && r > b;
		}
	}
}
