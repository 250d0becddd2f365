using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TkxControls
{
	public class FormImage
	{
		public enum StretchModeType { ExpandStretch }

		/// The image fitted into Width x Height with its proportions kept, centred on Background.
		public static Image GetStretchImage(Image Source, int Width, int Height, StretchModeType Mode, Color Background)
		{
			Bitmap Result = new Bitmap(Width, Height);
			float Scale = Math.Min((float)Width / Source.Width, (float)Height / Source.Height);
			int w = (int)Math.Round(Source.Width * Scale), h = (int)Math.Round(Source.Height * Scale);
			using (Graphics g = Graphics.FromImage(Result))
			{
				g.Clear(Background);
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(Source, (Width - w) / 2, (Height - h) / 2, w, h);
			}
			return Result;
		}
	}
}
