/*
 * Checks the designer's preferences, view, about and help menus, its choice of UI culture from an
 * environment variable, and FormImage's stretching. The designer tests each open their own
 * designer with Designer.Open and dispose of it. Dialogs are handled by a callback given to
 * Designer.Answer before the menu click that opens them. Most of these callbacks chain their steps
 * with &&, so each step runs only if the one before it succeeded.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dravenex.Windows.Forms;
using Dravenex.Windows.Forms.Dialogs;
using FormDesigner.Dialogs;
using TkxControls;
using Xunit;

namespace FormDesigner.Tests
{
	public class PreferencesTests
	{
		[Fact]
		public void FontPickedInPreferencesIsAppliedToWindowGridAndMenusAndKept()
		{
			FormDesigner d = Designer.Open();
			Font Chosen = new Font(FontFamily.GenericSerif, 20f, FontStyle.Bold);
			MenuItem View = (MenuItem)Designer.Get(d, "menuItemView");
			int Width = (int)Designer.Get(View, "Width");
			Label Sample = null;
			Designer.Answer(f => f is Preferences && Designer.Call(f, "ShowFont", Chosen) == null && (Sample = (Label)Designer.Get(f, "labelFont")) != null && Designer.Press(f, "OK"));
			Designer.Click(d, "menuItemViewPreferences");
			// The font sample must have grown tall enough to fit the 20 point bold font.
			Assert.True(Sample.Height >= Sample.PreferredHeight);
			Assert.False(((MenuItem)Designer.Get(d, "menuItemCurrentForms")).Visible);
			Assert.True(Designer.All(d).OfType<Label>().Single(l => l.Text == "Properties").Height >= Chosen.Height);
			Assert.Equal(Chosen, d.Font);
			Assert.Equal(Chosen, d.PropertiesGrid.Font);
			Assert.Equal(Chosen, ((MenuItemEx)Designer.Get(d, "menuItemAbout")).Font);
			// The View menu item's measured width grows with the bigger font.
			Assert.True((int)Designer.Get(View, "Width") > Width);
			Assert.Equal(Chosen, ((DesignerSettings)Designer.Get(d, "DesignerSettings")).Font.GetFont());
			d.Dispose();
		}

		[Fact]
		public void ViewTogglesHideAndShowToolboxAndGridWithTheirCheckMarks()
		{
			FormDesigner d = Designer.Open();
			MenuItem Toolbox = (MenuItem)Designer.Get(d, "menuItemViewToolbox"), Grid = (MenuItem)Designer.Get(d, "menuItemViewPropertiesGrid");
			foreach (bool bShown in new[] { false, true })
			{
				Designer.Click(d, "menuItemViewToolbox");
				Designer.Click(d, "menuItemViewPropertiesGrid");
				// Each check mark is set to the opposite of the expected state, so the test passes
				// only if the popup handler resets the marks from the real visibility. The first
				// pass hides both panes and the second shows them.
				Toolbox.Checked = Grid.Checked = !bShown;
				Designer.Call(d, "menuItemView_Popup", null, EventArgs.Empty);
				Assert.Equal(new[] { bShown, bShown, bShown, bShown }, new[] { d.ToolBox.Visible, d.PropertiesGrid.Visible, Toolbox.Checked, Grid.Checked });
			}
			d.Dispose();
		}

		[Fact]
		public void AboutShowsTitleVersionCopyrightAndIcon()
		{
			FormDesigner d = Designer.Open();
			string Texts = null;
			Image Icon = null;
			Designer.Answer(f => f is AboutDlg && (Texts = string.Join("|", Designer.All(f).Select(c => c.Text))) != null && (Icon = ((AboutDlg)f).pbAppIcon.Image) != null && Designer.Press(f, "OK"));
			Designer.Click(d, "menuItemAbout");
			Assert.Contains("Form Designer|Version 3.0.0.0|Copyright © OBTETRA", Texts);
			Assert.NotNull(Icon);
			d.Dispose();
		}

		[Fact]
		public void UserGuideThatCannotBeOpenedShowsTheMessage()
		{
			FormDesigner d = Designer.Open();
			string Message = null;
			Designer.Answer(f => (Message = (string)Designer.Get(f, "msgbox_text")) != null && Designer.Press(f, "OK"));
			Designer.Click(d, "menuItemUserGuide");
			Assert.False(string.IsNullOrEmpty(Message));
			d.Dispose();
		}

		[Fact]
		public void Language2FromTheLabelEngineGivesTheFrenchUICulture()
		{
			string Old = Environment.GetEnvironmentVariable("LABELMANAGER2_LANGUAGE");
			CultureInfo OldCulture = Thread.CurrentThread.CurrentUICulture;
			// The old variable and UI culture are restored in finally, so a failing assert cannot
			// leave the French culture set for other tests.
			Environment.SetEnvironmentVariable("LABELMANAGER2_LANGUAGE", "2");
			try
			{
				FormDesigner d = Designer.Open();
				Assert.Equal(2, d.Language);
				Assert.Equal("fr", Thread.CurrentThread.CurrentUICulture.Name);
				d.Dispose();
			}
			finally
			{
				Environment.SetEnvironmentVariable("LABELMANAGER2_LANGUAGE", Old);
				Thread.CurrentThread.CurrentUICulture = OldCulture;
			}
		}

		[Fact]
		public void StretchedImageHasTheAskedSizeAndKeepsItsProportions()
		{
			Bitmap Source = new Bitmap(200, 100);
			using (Graphics g = Graphics.FromImage(Source))
				g.Clear(Color.Red);
			Bitmap Result = (Bitmap)FormImage.GetStretchImage(Source, 80, 80, FormImage.StretchModeType.ExpandStretch, Color.Black);
			Assert.Equal(new Size(80, 80), Result.Size);
			// The 200 by 100 source keeps its 2:1 ratio as an 80 by 40 picture centered in 80 by
			// 80, so rows 20 to 59 are red and the rest are black. Rows 17 and 62 fall in the
			// black bands, and rows 22 and 57 fall inside the picture.
			Assert.Equal(new[] { Color.Black.ToArgb(), Color.Red.ToArgb(), Color.Red.ToArgb(), Color.Black.ToArgb() },
				new[] { 17, 22, 57, 62 }.Select(y => Result.GetPixel(40, y).ToArgb()));
		}
	}
}
