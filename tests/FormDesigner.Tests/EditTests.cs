/*
 * Checks clipboard, delete and undo/redo commands reached through menu items, the TbEdit toolbar
 * and the form's key handler. Each test starts from an empty form, so element names and save
 * points are predictable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;
using Xunit;

namespace FormDesigner.Tests
{
	public class EditTests : DesignerTest
	{
		/// <summary>
		/// The indices used here are 1 cut, 2 delete, 3 paste, 5 undo and 6 redo.
		/// </summary>
		void Toolbar(int Button) { Toolbar("TbEdit", "TbEdit_ButtonClick", Button); }

		[Fact]
		public void CopyPasteAddsMovedCopiesWithNewNamesAlsoToAnotherForm()
		{
			FormControlElement Original = Place(2, 10, 10);
			Designer.Click(d, "menuItemCopy");
			Designer.Click(d, "menuItemPaste");
			Assert.Equal(2, Elements.Count);
			FormControlElement Copy = Elements[1];
			Assert.Equal("Button2", Copy.Name);
			// Each paste shifts by 8 pixels, so a copy of (10,10) lands at (18,18). A later paste
			// lands at (26,26) even on another form.
			Assert.Equal(new Point(18, 18), Copy.FormControl.Location);
			Assert.Same(View, Copy.Control.Parent);
			Assert.Same(Copy, View.Selection[0]);
			Assert.NotSame(Original.FormControl, Copy.FormControl);

			Designer.Click(d, "menuItemEmptyForm");
			Assert.Empty(Elements);
			Designer.Click(d, "menuItemPaste");
			// The new form has no button yet, so the pasted one takes the number 1.
			Assert.Equal("Button1", Elements[0].Name);
			Assert.Equal(new Point(26, 26), Elements[0].FormControl.Location);
		}

		[Fact]
		public void CutRemovesTheSelectionAndPasteBringsItBack()
		{
			Place(2, 10, 10);
			Toolbar(1);
			Assert.Empty(Elements);
			Assert.Empty(View.Controls);
			Toolbar(3);
			Assert.Equal("Button1", Elements[0].Name);
		}

		[Fact]
		public void DeleteByMenuToolbarAndKeyIsUndone()
		{
			Place(2, 10, 10);
			Designer.Click(d, "menuItemDelete");
			Place(2, 10, 10);
			Toolbar(2);
			Place(2, 10, 10);
			Designer.Call(d, "FormDesigner_KeyDown", d, new KeyEventArgs(Keys.Delete));
			Assert.Empty(Elements);
			Designer.Click(d, "menuItemUndo");
			// One undo brings back only the element from the last delete.
			Assert.Single(Elements);
		}

		[Fact]
		public void UndoAndRedoWalkTheSavePoints()
		{
			Assert.False(View.Document.CanUndo);
			// Undo with nothing to undo must do nothing.
			Designer.Click(d, "menuItemUndo");
			FormControlElement e = Place(2, 10, 10);
			e.FormControl.Location = new Point(50, 60);
			// A direct descriptor edit records a save point only when Changed is fired.
			View.Document.FormDescriptor.FireChangedEvent();
			Toolbar(5);
			// Undo rebuilds the controls: the old control is disposed and the selection is
			// emptied.
			Assert.True(e.Control.IsDisposed);
			Assert.Equal(new Point(10, 10), Elements[0].FormControl.Location);
			Assert.Equal(new Point(10, 10), Elements[0].Control.Location);
			Assert.Empty(View.Selection);
			Designer.Click(d, "menuItemUndo");
			Assert.Empty(Elements);
			Assert.False(View.Document.CanUndo);
			Assert.False(View.Document.IsModified);
			Toolbar(6);
			Designer.Click(d, "menuItemRedo");
			Assert.Equal(new Point(50, 60), Elements[0].FormControl.Location);
			Designer.Click(d, "menuItemUndo");
			// A new change after undo drops the redo history, and the Edit menu popup disables
			// Redo.
			Place(2, 30, 30);
			Assert.False(View.Document.CanRedo);
			Designer.Call(d, "menuItemEdit_Popup", d, EventArgs.Empty);
			Assert.False(((MenuItem)Designer.Get(d, "menuItemRedo")).Enabled);
			Assert.True(((MenuItem)Designer.Get(d, "menuItemUndo")).Enabled);
		}
	}
}
