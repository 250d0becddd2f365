using System;
using System.Drawing;

namespace TkxControls
{
	public class FormImage
	{
		public enum StretchModeType { ExpandStretch }

		public static Image GetStretchImage(Image Source, int Width, int Height, StretchModeType Mode, Color Background)
		{
			throw new NotImplementedException("Preferences, view toggles, About");
		}
	}
}
