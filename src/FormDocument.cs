/*
 * Tracks one form being designed, together with its undo history. SavePoint records each change as
 * a deep copy of the descriptor. Undo and Redo restore a fresh copy of a stored point, so stored
 * points are never edited in place. IsModified compares the current point with the one last
 * written to file. After each replacement of the descriptor, form events are attached again and
 * the view is reinitialized, since the copies carry no delegates.
 */
using System;
using System.Collections;
using System.IO;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	/// A form being designed: its descriptor, its view, its file and its save points.
	public partial class FormDocument
	{
		public static string FilterFile = "Form files (*.xmf)|*.xmf|All files (*.*)|*.*";
		/// <summary>
		/// Shared by all documents, so new forms are named Form1, Form2 and so on for the process.
		/// </summary>
		static int Counter;

		private ArrayList SavePoints = new ArrayList();
		/// <summary>
		/// CurrentPoint is -1 while nothing is stored; the first SavePoint makes it 0.
		/// </summary>
		private int CurrentPoint = -1, SavedPoint;

		public FormDesigner Designer { get; }
		public FormDocumentDescriptor FormDescriptor { get; private set; }
		public FormDocumentView View { get; }
		public string Name { get; }
		public string FileName { get; set; }
		public string DisplayName { get { return FileName == null ? Name : Path.GetFileName(FileName); } }
		public bool IsModified { get { return CurrentPoint != SavedPoint; } }
		public bool CanUndo { get { return CurrentPoint > 0; } }
		public bool CanRedo { get { return CurrentPoint < SavePoints.Count - 1; } }

		public FormDocument(FormDesigner Designer)
		{
			this.Designer = Designer;
			Name = "Form" + (++Counter);
			FormDescriptor = new FormDocumentDescriptor();
			FormDescriptor.FormWindowElement.FormWindow.Title = Name;
			Designer.HandleFormEvents(FormDescriptor);
			SavePoint();
			// The initial state counts as saved, so a new document is not modified.
			SavedPoint = CurrentPoint;
			FormDataNameSpace.SharedDatas.FormDesigner = Designer;
			View = new FormDocumentView(this);
			View.MdiParent = Designer;
			View.Show();
		}

		/// Keeps the state of the form after a change, dropping what could be redone.
		public void SavePoint()
		{
			// Drops the redo points. With five points and CurrentPoint 2, points 3 and 4 are
			// removed.
			SavePoints.RemoveRange(CurrentPoint + 1, SavePoints.Count - CurrentPoint - 1);
			// If the saved state was among the removed points it can no longer be reached, and -1
			// keeps IsModified true.
			if (SavedPoint > CurrentPoint)
				SavedPoint = -1;
			object Copy = null;
			FormDescriptorNameSpace.FormDescriptor.Clone(ref Copy, FormDescriptor);
			SavePoints.Add(Copy);
			CurrentPoint++;
		}

		public void Undo() { if (CanUndo) Restore(CurrentPoint - 1); }
		public void Redo() { if (CanRedo) Restore(CurrentPoint + 1); }

		private void Restore(int Point)
		{
			object Copy = null;
			// Copied again, so later edits to the form leave the stored point unchanged.
			FormDescriptorNameSpace.FormDescriptor.Clone(ref Copy, SavePoints[Point]);
			CurrentPoint = Point;
			FormDescriptor = (FormDocumentDescriptor)Copy;
			// Event handlers are attached again, because Clone drops delegates.
			Designer.HandleFormEvents(FormDescriptor);
			View.Initialize();
		}
	}
}
