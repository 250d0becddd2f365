/*
 * Maps a numeric language code to a CultureInfo: each listed code from 2 to 29 selects a culture
 * by name, and every other code, such as 0, 1 or -1, falls back to en-us.
 */
using System.Globalization;

namespace RalveRex
{
	/// <summary>
	/// Fournit les KInfo (ce que l'on souhaiterait ajouter à Kernel normalement).
	/// </summary>
    public class RalveRexClass
	{
		public RalveRexClass()
		{
		}


		/// <summary>
		/// A new CultureInfo is created on every call; nothing is cached.
		/// </summary>
		public CultureInfo GetCultureInfo(int language)
		{
			// Built first and kept unless a case replaces it, which makes en-us the default
			// result.
			CultureInfo ci = new CultureInfo("en-us");
			switch (language)
			{
				case 2:
					ci = new CultureInfo("fr");
					break;
				case 3:
					ci = new CultureInfo("de");
					break;
				case 4:
					ci = new CultureInfo("it");
					break;
				case 5:
					ci = new CultureInfo("es");
					break;
				case 6:
					ci = new CultureInfo("da");
					break;
				case 7:
					ci = new CultureInfo("sv");
					break;
				case 8:
					ci = new CultureInfo("ja");
					break;
				case 9:
					ci = new CultureInfo("hu");
					break;
				case 10:
					ci = new CultureInfo("nl");
					break;
				case 11:
					ci = new CultureInfo("cs");
					break;
				case 12:
					ci = new CultureInfo("no");
					break;
				case 13:
					ci = new CultureInfo("fi");
					break;
				case 14:
					ci = new CultureInfo("pt");
					break;
				case 15:
					// zh-CHS and zh-CHT are the older neutral .NET names for Simplified and
					// Traditional Chinese.
					ci = new CultureInfo("zh-CHS");
					break;
				case 16:
					ci = new CultureInfo("zh-CHT");
					break;
				case 17:
					ci = new CultureInfo("ko");
					break;
				case 18:
					ci = new CultureInfo("pl");
					break;
				case 19:
					ci = new CultureInfo("tr");
					break;
				case 20:
					ci = new CultureInfo("ar");
					break;
				case 21:
					ci = new CultureInfo("he");
					break;
				case 22:
					ci = new CultureInfo("ru");
					break;
				case 23:
					ci = new CultureInfo("pt-BR");
					break;
				// Case order has no effect: 28 sits before 24, but the switch selects by value.
				case 28:
					ci = new CultureInfo("hr");
					break;
				case 24:
					ci = new CultureInfo("et");
					break;
				case 25:
					ci = new CultureInfo("lv");
					break;
				case 26:
					ci = new CultureInfo("lt");
					break;
				case 29:
					ci = new CultureInfo("sl");
					break;
			}
			return ci;

		}


		~RalveRexClass()
		{}
	}
}
