/*
 * Draws a small badge that shows a control element's 1-based position in its element collection,
 * on a horizontal gradient from dark blue to light blue with white text. The number is recomputed
 * from IndexOf on every paint, so reordering the collection changes the label at the next repaint.
 * The control also resizes itself to fit the measured text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FormDescriptorNameSpace;

namespace FormDesigner
{
	#region OrderTagBox

	public class OrderTagBox : System.Windows.Forms.UserControl
	{
		Color BeginColor = Color.Empty;
		Color EndColor = Color.Empty;
		Color TextColor = Color.Empty;

		private FormControlElementCollection Elements;
		private FormControlElement Element;
		/// <summary>
		/// Order only seeds the initial text with 0, and the first paint replaces it.
		/// </summary>
		private int Order = 0;
		private Font Font;

		private string textTag;
		
		public OrderTagBox(FormControlElementCollection Elements, FormControlElement Element, Font Font)
		{
			this.Elements = Elements;
			this.Element = Element;
			this.Font = Font;
			textTag = Order.ToString();
			BeginColor = Color.DarkBlue;
			EndColor = Color.LightBlue;
			TextColor = Color.White;

			this.Paint += new PaintEventHandler(OrderTag_Paint);
		}

		private void OrderTag_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// An element at index 2 shows 3. The measured text size, truncated to whole pixels,
			// becomes the control's size before filling and drawing.
			textTag = (Elements.IndexOf(Element) + 1).ToString();
			SizeF size = e.Graphics.MeasureString(textTag, Font);

			this.Size = new Size((int)size.Width, (int)size.Height);
			using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, BeginColor, EndColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
				e.Graphics.FillRectangle(brush, this.ClientRectangle);
			using (SolidBrush TextBrush = new SolidBrush(TextColor))
				e.Graphics.DrawString(textTag, Font, TextBrush, 0, 0);
		}
	}

	#endregion
}
