using System;
using System.Reflection;
using System.Windows.Forms;

namespace FormDesigner.Dialogs
{
	public class Preferences : Form
	{
		public Preferences(DesignerSettings Settings)
		{
			throw new NotImplementedException("Preferences, view toggles, About");
		}
	}
}

namespace Dravenex.Windows.Forms.Dialogs
{
	public class AboutDlg : Form
	{
		public PictureBox pbAppIcon = new PictureBox();

		public void SetAssemby(Assembly Assembly)
		{
			throw new NotImplementedException("Preferences, view toggles, About");
		}
	}
}
