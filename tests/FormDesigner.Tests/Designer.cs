using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FormDescriptorNameSpace;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FormDesigner.Tests
{
	/// Opens the designer behind the licence, reaches its private members and answers its dialogs.
	static class Designer
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static FormDesigner Open(params object[] Args)
		{
			FormDesigner d = (FormDesigner)Activator.CreateInstance(typeof(FormDesigner), Args);
			Set(d, "HL", true);
			d.Show();
			Application.DoEvents();
			return d;
		}

		public static object Get(object o, string Name)
		{
			FieldInfo f = o.GetType().GetField(Name, Members);
			return f != null ? f.GetValue(o) : o.GetType().GetProperty(Name, Members).GetValue(o, null);
		}

		public static void Set(object o, string Name, object Value) { o.GetType().GetField(Name, Members).SetValue(o, Value); }

		public static object Call(object o, string Name, params object[] Args)
		{
			return o.GetType().GetMethods(Members).First(m => m.Name == Name && m.GetParameters().Length == Args.Length).Invoke(o, Args);
		}

		public static void Click(object d, string MenuItem) { ((MenuItem)Get(d, MenuItem)).PerformClick(); Application.DoEvents(); }

		/// Answers the next modal window that Answer accepts, while the code under test waits for it.
		public static void Answer(Func<Form, bool> Answer)
		{
			Timer t = new Timer { Interval = 50 };
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
					if (f.Modal && Answer(f))
					{
						t.Dispose();
						return;
					}
			};
			t.Start();
		}

		/// Presses the button of a dialog whose text is Text.
		public static bool Press(Form f, string Text)
		{
			Button b = All(f).OfType<Button>().FirstOrDefault(c => c.Text.Replace("&", "") == Text);
			if (b == null)
				return false;
			b.PerformClick();
			return true;
		}

		public static System.Collections.Generic.IEnumerable<Control> All(Control c)
		{
			foreach (Control Child in c.Controls)
			{
				yield return Child;
				foreach (Control g in All(Child))
					yield return g;
			}
		}
	}

	/// A designer opened behind the licence for one test, with its active view.
	public class DesignerTest : IDisposable
	{
		protected FormDesigner d = Designer.Open();
		protected FormDocumentView View { get { return (FormDocumentView)d.ActiveMdiChild; } }
		protected FormControlElementCollection Elements { get { return View.Document.FormDescriptor.FormWindowElement.FormControlElements; } }

		public void Dispose() { d.Dispose(); }

		/// Places an element with a toolbox tool and a click on the view.
		protected FormControlElement Place(int Tool, int x, int y)
		{
			d.ToolBox.ClickItem(0, Tool);
			Mouse("OnMouseDown", x, y);
			Mouse("OnMouseUp", x, y);
			return Elements[Elements.Count - 1];
		}

		protected void Mouse(string Handler, int x, int y) { Designer.Call(View, Handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }

		protected void Toolbar(string Bar, string Handler, int Button)
		{
			ToolBar b = (ToolBar)Designer.Get(d, Bar);
			Designer.Call(d, Handler, b, new ToolBarButtonClickEventArgs(b.Buttons[Button]));
		}
	}
}
