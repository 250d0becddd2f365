using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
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

	public class WizardNewForm : UserControl
	{
		public WizardNewForm(object Connection)
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}

		public PredefinedFormDescription Description { get; }
	}
}

namespace Dravenex.Windows.Forms
{
	public class WizardCtrl : UserControl
	{
		public bool UseGradientForTitle;
		public Color BackColorBeginTitle;
		public Color BackColorEndTitle;
		public PictureBox pbLeftImage = new PictureBox();
		public PictureBox pbIcon = new PictureBox();

		public WizardCtrl(Control Page)
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}
	}

	public class FormForUserControl : Form
	{
		public FormForUserControl(Control Content)
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}
	}
}
