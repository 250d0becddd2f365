/*
 * Builds the wizard that describes a new predefined form, and the generic wizard frame that shows
 * it. WizardNewForm adds one panel per page, and WizardCtrl treats the content's child controls as
 * pages, shows only the current one and draws its Text as the title. When the label file path
 * changes, WizardNewForm reads the label's variables through the connection object and raises
 * Changed. The frame then shows the current page again and checks CanFinish anew. Finally,
 * Description gathers the chosen options into a PredefinedFormDescription.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Dravenex.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
	/// <summary>
	/// Filled by WizardNewForm.Description, where VariablesInForm receives the checked label
	/// variables in list order.
	/// </summary>
	public class PredefinedFormDescription
	{
		public enum Disposition { Vertical, Grid }

		public Font Font;
		public bool bDisplaySelectPrinter;
		public bool bDisplayQuantityPrint;
		public bool bDisplayPreview;
		public string Label;
		public string FormName = string.Empty;
		public VariableCollection VariablesInForm = new VariableCollection();
		public Disposition InputFieldsDisposition;
	}

	/// The pages of the predefined-form wizard: label file and form name, variables, disposition, options.
	public class WizardNewForm : UserControl, IWizardContent
	{
		/// <summary>
		/// Any object with a public GetLabelVariables(string) method that returns a
		/// VariableCollection; the method is called through reflection.
		/// </summary>
		private object Connection;
		/// <summary>
		/// Kept in the same order as the check list, so a checked index maps straight to its
		/// variable.
		/// </summary>
		private VariableCollection LabelVariables = new VariableCollection();
		private Font SelectedFont;
		private TextBox textLabel = new TextBox { Name = "textLabel", Bounds = new Rectangle(10, 28, 270, 20) };
		private TextBox textFormName = new TextBox { Name = "textFormName", Bounds = new Rectangle(10, 78, 306, 20) };
		private CheckedListBox listVariables = new CheckedListBox { Name = "listVariables", Bounds = new Rectangle(10, 28, 306, 170), CheckOnClick = true };
		private RadioButton radioVertical = new RadioButton { Name = "radioVertical", Text = "Vertical: a label and a data field per variable", Bounds = new Rectangle(10, 10, 330, 22), Checked = true };
		private RadioButton radioGrid = new RadioButton { Name = "radioGrid", Text = "Grid: one variable grid", Bounds = new Rectangle(10, 36, 330, 22) };
		private CheckBox checkPrinter = new CheckBox { Name = "checkPrinter", Text = "Select printer button", Bounds = new Rectangle(10, 10, 300, 22), Checked = true };
		private CheckBox checkQuantity = new CheckBox { Name = "checkQuantity", Text = "Print quantity", Bounds = new Rectangle(10, 36, 300, 22), Checked = true };
		private CheckBox checkPreview = new CheckBox { Name = "checkPreview", Text = "Label preview", Bounds = new Rectangle(10, 62, 300, 22) };
		private Label labelFont = new Label { Bounds = new Rectangle(94, 102, 230, 16) };

		public event EventHandler Changed;

		public WizardNewForm(object Connection)
		{
			this.Connection = Connection;
			Size = new Size(340, 210);
			Button Browse = new Button { Text = "...", Bounds = new Rectangle(286, 27, 30, 22) };
			Browse.Click += delegate
			{
				using (OpenFileDialog Dlg = new OpenFileDialog { Filter = "Labels (*.lab)|*.lab|All files (*.*)|*.*" })
					if (Dlg.ShowDialog(this) == DialogResult.OK)
						textLabel.Text = Dlg.FileName;
			};
			Button FontButton = new Button { Text = "Font...", Bounds = new Rectangle(10, 97, 75, 23) };
			FontButton.Click += delegate
			{
				using (FontDialog Dlg = new FontDialog { Font = SelectedFont })
					if (Dlg.ShowDialog(this) == DialogResult.OK)
						SetFont(Dlg.Font);
			};
			textLabel.TextChanged += delegate { ReadLabel(); };
			AddPage("Label file and form name", new Label { Text = "Label file:", Bounds = new Rectangle(10, 10, 300, 16) }, textLabel, Browse,
				new Label { Text = "Form name (the label's name if empty):", Bounds = new Rectangle(10, 60, 300, 16) }, textFormName);
			AddPage("Variables to show", new Label { Text = "Variables of the label:", Bounds = new Rectangle(10, 10, 300, 16) }, listVariables);
			AddPage("Disposition of the fields", radioVertical, radioGrid);
			AddPage("Buttons, preview and font", checkPrinter, checkQuantity, checkPreview, FontButton, labelFont);
			// Starts from the control's own font until the user picks another.
			SetFont(Font);
		}

		private void AddPage(string Title, params Control[] Items)
		{
			// The panel's Text is the page title that WizardCtrl draws.
			Panel Page = new Panel { Text = Title, Dock = DockStyle.Fill };
			Page.Controls.AddRange(Items);
			// Pages are appended in call order, so the first AddPage call becomes page 0.
			Controls.Add(Page);
		}

		private void SetFont(Font Font)
		{
			SelectedFont = Font;
			labelFont.Text = Font.Name + ", " + Font.SizeInPoints + " pt";
		}

		private void ReadLabel()
		{
			// Runs on every change to the path box. A path that is empty or names no file gives an
			// empty collection, which clears the variables page. Every variable read starts
			// checked.
			LabelVariables = File.Exists(textLabel.Text) ? (VariableCollection)Connection.GetType().GetMethod("GetLabelVariables").Invoke(Connection, new object[] { textLabel.Text }) : new VariableCollection();
			listVariables.Items.Clear();
			foreach (Variable v in LabelVariables)
				listVariables.Items.Add(v.Name, true);
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Finish stays disabled until the path names an existing file.
		/// </summary>
		public bool CanFinish { get { return File.Exists(textLabel.Text); } }

		public PredefinedFormDescription Description
		{
			get
			{
				PredefinedFormDescription Result = new PredefinedFormDescription
				{
					Font = SelectedFont, Label = textLabel.Text, FormName = textFormName.Text.Trim(),
					InputFieldsDisposition = radioGrid.Checked ? PredefinedFormDescription.Disposition.Grid : PredefinedFormDescription.Disposition.Vertical,
					bDisplaySelectPrinter = checkPrinter.Checked, bDisplayQuantityPrint = checkQuantity.Checked, bDisplayPreview = checkPreview.Checked
				};
				// CheckedIndices follows list order, which is the label's variable order.
				foreach (int i in listVariables.CheckedIndices)
					Result.VariablesInForm.Add(LabelVariables[i]);
				return Result;
			}
		}
	}
}

namespace Dravenex.Windows.Forms
{
	/// What a wizard shows: its child controls are the pages, their Text the titles.
	public interface IWizardContent
	{
		bool CanFinish { get; }
		event EventHandler Changed;
	}

	/// A wizard frame: the title, the left image, one page at a time, and Back, Next, Finish and Cancel.
	public class WizardCtrl : UserControl
	{
		/// <summary>
		/// BackColorEndTitle is used only when UseGradientForTitle is set; otherwise the title is
		/// filled with BackColorBeginTitle alone.
		/// </summary>
		public bool UseGradientForTitle;
		public Color BackColorBeginTitle = SystemColors.ActiveCaption;
		public Color BackColorEndTitle = SystemColors.ActiveCaption;
		public PictureBox pbLeftImage = new PictureBox { Dock = DockStyle.Left, Width = 120, SizeMode = PictureBoxSizeMode.StretchImage };
		public PictureBox pbIcon = new PictureBox { Dock = DockStyle.Right, Width = 64, SizeMode = PictureBoxSizeMode.CenterImage, BackColor = Color.Transparent };
		private Control Content;
		private Panel Title = new Panel { Dock = DockStyle.Top, Height = 56 };
		private Button buttonBack, buttonNext, buttonFinish;
		private int Current;

		public WizardCtrl(Control Page)
		{
			Content = Page;
			Content.Dock = DockStyle.Fill;
			// Adds 120 pixels for the left image, and 96 for the 56-pixel title and the 40-pixel
			// button bar.
			Size = new Size(Page.Width + 120, Page.Height + 96);
			Panel Buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			buttonBack = NewButton(Buttons, "< Back", 4, delegate { ShowPage(Current - 1); });
			buttonNext = NewButton(Buttons, "Next >", 3, delegate { ShowPage(Current + 1); });
			buttonFinish = NewButton(Buttons, "Finish", 2, delegate { FindForm().DialogResult = DialogResult.OK; });
			NewButton(Buttons, "Cancel", 1, delegate { FindForm().DialogResult = DialogResult.Cancel; });
			Title.Paint += PaintTitle;
			Title.Controls.Add(pbIcon);
			// Docking works from the end of this list backward: the title takes the top, the
			// buttons the bottom, the image the left, and the content fills what remains.
			Controls.AddRange(new Control[] { Content, pbLeftImage, Buttons, Title });
			if (Content is IWizardContent)
				((IWizardContent)Content).Changed += delegate { ShowPage(Current); };
			ShowPage(0);
		}

		private Button NewButton(Panel Buttons, string Text, int FromRight, EventHandler Click)
		{
			// Buttons are placed from the right by slot. With a width of 460, slot 1 (Cancel)
			// starts at 460 - 84 = 376 and slot 4 (Back) starts at 124.
			Button b = new Button { Text = Text, Bounds = new Rectangle(Width - FromRight * 84, 9, 75, 23) };
			b.Click += Click;
			Buttons.Controls.Add(b);
			return b;
		}

		private void ShowPage(int Page)
		{
			Current = Page;
			// Only the page at the given index is visible; every other page is hidden.
			for (int i = 0; i < Content.Controls.Count; i++)
				Content.Controls[i].Visible = i == Page;
			buttonBack.Enabled = Page > 0;
			// Next is disabled on the last page and Back on the first.
			buttonNext.Enabled = Page < Content.Controls.Count - 1;
			// Content that doesn't implement IWizardContent can always finish.
			buttonFinish.Enabled = !(Content is IWizardContent) || ((IWizardContent)Content).CanFinish;
			Title.Invalidate();
		}

		private void PaintTitle(object sender, PaintEventArgs e)
		{
			Rectangle r = Title.ClientRectangle;
			using (Brush Back = UseGradientForTitle ? (Brush)new LinearGradientBrush(r, BackColorBeginTitle, BackColorEndTitle, LinearGradientMode.Horizontal) : new SolidBrush(BackColorBeginTitle))
				e.Graphics.FillRectangle(Back, r);
			using (Font Bold = new Font(Font.FontFamily, 11, FontStyle.Bold))
				e.Graphics.DrawString(Content.Controls[Current].Text, Bold, SystemBrushes.ActiveCaptionText, 12, 8);
			// Step numbers count from 1: page index 2 of 4 pages shows "Step 3 of 4".
			e.Graphics.DrawString("Step " + (Current + 1) + " of " + Content.Controls.Count, Font, SystemBrushes.ActiveCaptionText, 14, 32);
		}
	}

	/// A dialog showing one control.
	public class FormForUserControl : Form
	{
		public FormForUserControl(Control Content)
		{
			ClientSize = Content.Size;
			Content.Dock = DockStyle.Fill;
			Controls.Add(Content);
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
