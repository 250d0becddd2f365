/*
 * Provides the preferences dialog, which edits the designer font, and an about box filled from
 * assembly attributes. The preferences dialog keeps the chosen font in SelectedFont and shows it
 * in a sample label that grows to fit. It copies the font into the settings only when OK is
 * clicked, so Cancel leaves the settings as they were. The about box is built empty and gets its
 * texts from SetAssemby.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FormDesigner.Dialogs
{
	/// Edits the designer's settings: its font.
	public class Preferences : Form
	{
		/// The font chosen, stored in the settings on OK.
		public Font SelectedFont;
		private Label labelFont = new Label();

		public Preferences(DesignerSettings Settings)
		{
			Text = "Preferences";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 110);
			labelFont.SetBounds(12, 30, 250, 30);
			labelFont.BorderStyle = BorderStyle.Fixed3D;
			labelFont.TextAlign = ContentAlignment.MiddleLeft;
			Button buttonFont = new Button { Text = "&Font...", Bounds = new Rectangle(272, 33, 76, 24), Anchor = AnchorStyles.Top | AnchorStyles.Right };
			buttonFont.Click += delegate
			{
				// The font dialog starts on the font chosen so far, not on the saved one.
				FontDialog dlg = new FontDialog { Font = SelectedFont };
				if (dlg.ShowDialog(this) == DialogResult.OK)
					ShowFont(dlg.Font);
			};
			Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 76, 76, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			buttonOK.Click += delegate { Settings.Font.SetFont(SelectedFont); };
			Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(272, 76, 76, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Controls.AddRange(new Control[] { new Label { Text = "Designer font:", Bounds = new Rectangle(12, 10, 250, 18) }, labelFont, buttonFont, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			// Runs after the buttons are added, so their right and bottom anchors carry them along
			// when ShowFont resizes the dialog.
			ShowFont(Settings.Font.GetFont());
		}

		void ShowFont(Font Font)
		{
			SelectedFont = Font;
			labelFont.Font = Font;
			labelFont.Text = Font.Name + ", " + Font.SizeInPoints + " pt";
			// The label takes its preferred size plus 4, but at least 250 by 30. The dialog then
			// keeps 98 pixels right of the label for the Font button and 50 below it for OK and
			// Cancel. Example: a preferred width of 300 gives a label 304 wide that ends at 12 +
			// 304 = 316, so the client width is 414.
			labelFont.Size = new Size(Math.Max(250, labelFont.PreferredWidth + 4), Math.Max(30, labelFont.PreferredHeight + 4));
			ClientSize = new Size(labelFont.Right + 98, labelFont.Bottom + 50);
		}
	}
}

namespace Dravenex.Windows.Forms.Dialogs
{
	/// Shows the program's title, version, copyright and icon.
	public class AboutDlg : Form
	{
		public PictureBox pbAppIcon = new PictureBox();
		private Label labelTitle = new Label(), labelVersion = new Label(), labelCopyright = new Label();

		public AboutDlg()
		{
			Text = "About";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(340, 130);
			pbAppIcon.SetBounds(12, 12, 48, 48);
			pbAppIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			labelTitle.Font = new Font(Font, FontStyle.Bold);
			labelTitle.SetBounds(72, 12, 256, 20);
			labelVersion.SetBounds(72, 36, 256, 20);
			labelCopyright.SetBounds(72, 60, 256, 20);
			Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(252, 96, 76, 24) };
			Controls.AddRange(new Control[] { pbAppIcon, labelTitle, labelVersion, labelCopyright, buttonOK });
			AcceptButton = CancelButton = buttonOK;
		}

		public void SetAssemby(Assembly Assembly)
		{
			labelTitle.Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly, typeof(AssemblyTitleAttribute))).Title;
			labelVersion.Text = "Version " + Assembly.GetName().Version;
			labelCopyright.Text = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly, typeof(AssemblyCopyrightAttribute))).Copyright;
			Text = "About " + labelTitle.Text;
		}
	}
}
