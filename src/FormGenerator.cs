using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormGenerator
{
	/// Runs a form: builds a real window from its descriptor.
	public class FormGenerator
	{
		private Form Designer;

		public FormGenerator(Form Designer)
		{
			this.Designer = Designer;
		}

		public void Execute(FormDocumentDescriptor Form, object Connection, Point Location)
		{
			throw new NotImplementedException("Run a form");
		}

		public void CloseAllForm()
		{
			throw new NotImplementedException("Run a form");
		}
	}
}
