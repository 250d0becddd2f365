/*
 * Checks the designer's start. Without a licence it shows a refusal and closes, and once opened
 * with Designer.Open it holds the toolbox, the properties grid and one empty form view.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FormDesigner.Tests
{
	public class StartTests
	{
		[Fact]
		public void WithoutLicenceTheRefusalIsShownAndTheDesignerCloses()
		{
			string Message = null;
			// Registered before Show, so the refusal shown during startup is answered and its
			// caption and text are recorded.
			Designer.Answer(f => { Message = f.Text + ": " + Designer.Get(f, "msgbox_text"); return Designer.Press(f, "OK"); });
			FormDesigner d = new FormDesigner();
			d.Show();
			Application.DoEvents();
			Assert.StartsWith("Connection: The Product Range of the Label Designer is not able to run with this application.", Message);
			Assert.True(d.IsDisposed || !d.Visible);
			d.Dispose();
		}

		[Fact]
		public void BehindTheLicenceTheMainWindowHoldsToolboxGridAndAnEmptyForm()
		{
			FormDesigner d = Designer.Open();
			ToolBoxLib.ToolBox Box = d.ToolBox;
			Assert.Contains(Box, d.Controls.Cast<Control>());
			Assert.Equal(12, d.NbControlTool);
			// Item 11, the last of the 12 tools, is expected to be the Preview tool.
			d.ToolBox.ClickItem(0, 11);
			Assert.Equal("Preview", d.ToolBox.SelectedItem.Caption);
			Assert.True(d.PropertiesGrid.Visible);
			Assert.Single(d.MdiChildren);
			FormDocumentView View = (FormDocumentView)d.MdiChildren[0];
			Assert.Empty(View.Document.FormDescriptor.FormWindowElement.FormControlElements);
			Assert.Equal(View.Document.Name, View.Text);
			d.Dispose();
		}
	}
}
