using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _cynoza
{
	/// <summary>
	/// Scales the images of the gauges and buttons to the size they are shown at.
	/// </summary>
	public class ImageUtil
	{
		/// <summary>
		/// Returns a new image that fits into pSize with the aspect ratio of pImage kept, and leaves
		/// the scale it used, new width over old width, in pSizePercentage. Example: a 200 by 100
		/// image and a size of 100 by 100 give a 100 by 50 image and 0.5. The callers scale their
		/// other images by that value.
		/// </summary>
		public static Image ResizeImage(Image pImage, Size pSize, ref float pSizePercentage)
		{
			float lWidthPercentage = pSize.Width / (float)pImage.Width;
			float lHeightPercentage = pSize.Height / (float)pImage.Height;
			pSizePercentage = Math.Min(lWidthPercentage, lHeightPercentage);

			int lWidth = Math.Max(1, (int)Math.Round(pImage.Width * pSizePercentage));
			int lHeight = Math.Max(1, (int)Math.Round(pImage.Height * pSizePercentage));

			Bitmap lResult = new Bitmap(lWidth, lHeight);
			using (Graphics lGraphics = Graphics.FromImage(lResult))
			{
				lGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				lGraphics.DrawImage(pImage, 0, 0, lWidth, lHeight);
			}
			return lResult;
		}
	}
}
