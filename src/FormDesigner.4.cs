/*
 * Routes the designer's toolbar buttons, menu commands and the Delete key to the active form view,
 * switches between designing and running a form, and saves and restores window and dock layout in
 * an XML settings file. Most handlers check ActiveView or ActiveDocument for null and then
 * delegate to the view, while the Layout menu handlers rely on menuItemLayout_Popup having
 * disabled them when no view is active. Running a form hides every design view and hands a clone
 * of the active descriptor to the form generator. Returning to design closes the generated forms
 * and shows the views again. Descriptor change events come back through FormDescriptor_Changed,
 * which syncs the selected element, refreshes the view, records a save point and updates the UI.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using FormDescriptorNameSpace;
using FormDataNameSpace;
using TkxControls;

using Dravenex.Windows.Forms;
using FormGenerator;
using FormDesigner.Dialogs;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using Dravenex.Windows.Forms.Dialogs;

namespace FormDesigner
{
	/// <summary>
	/// Plain value pairing a control type with a display name and an image index, all set at once
	/// by the constructor.
	/// </summary>
	public struct ControlTool
	{
		public ControlType Type;
		public string Name;
		public int ImageId;

		public ControlTool(ControlType type, string name, int imageId)
		{
			Type = type;
			Name = name;
			ImageId = imageId;
		}
	}

	#region FormDesigner

	public partial class FormDesigner : Form
	{
		/// <summary>
		/// The command is chosen by the clicked button's position in TbEdit's button collection, so
		/// inserting or reordering buttons in that toolbar shifts every case. Index 4 has no case,
		/// and nothing happens when no view is active.
		/// </summary>
		private void TbEdit_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (ActiveView != null)
			{
				switch (TbEdit.Buttons.IndexOf(e.Button))
				{
					case 0: //Copy element
						ActiveView.CopySelectedElements();
						break;
					// Cut copies first and then deletes, so the elements are copied before they
					// are removed.
					case 1: //Cut element
						ActiveView.CopySelectedElements();
						ActiveView.DeleteSelectedElements();
						break;
					case 2: //Delete element
						ActiveView.DeleteSelectedElements();
						break;
					case 3: //Paste element
						ActiveView.PasteElements();
						break;
					case 5: //Undo element
						ActiveView.UndoDocumentChanges();
						break;
					case 6: //Redo element
						ActiveView.RedoDocumentChanges();
						break;
				}			
			}
		}

        /// <summary>
        /// Same position-based dispatch, with positions taken from TbLayout's buttons. A button not
        /// in that collection gives -1 and matches no case, and index 1 has no case either.
        /// </summary>
        private void TbPlacement_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (ActiveView != null)
            {
                switch (TbLayout.Buttons.IndexOf(e.Button))
                {
                    // The button's Pushed state after the click decides whether snapping is
                    // switched on or off. This handler does not flip it.
                    case 0: //Snap to grid
                        ActiveView.UseSnappingGrid(e.Button.Pushed);
                        break;
                    case 2: //Align left
                        ActiveView.AlignLeftSelectedElements();
                        break;
                    case 3: //Align right
                        ActiveView.AlignRightSelectedElements();
                        break;
                    case 4: //Align top
                        ActiveView.AlignTopSelectedElements();
                        break;
                    case 5: //Align bottom
                        ActiveView.AlignBottomSelectedElements();
                        break;
                    case 6: //Center horizontally
                        ActiveView.CenterHorizontallySelectedElements();
                        break;
                    case 7: //Center vertically
                        ActiveView.CenterVerticallySelectedElements();
                        break;
                    case 8: //Equalize horizontal spaces
                        ActiveView.EqualizeHorizontalSpacesSelectedElements();
                        break;
                    case 9: //Equalize vertical spaces
                        ActiveView.EqualizeVerticalSpacesSelectedElements();
                        break;
                    case 10: //Bring to front
                        ActiveView.BringToFrontSelectedElements();
                        break;
                    case 11: //Send to back
                        ActiveView.SendToBackSelectedElements();
                        break;
                }
            }
        }

		private void menuItemViewToolbox_Click(object sender, System.EventArgs e)
		{
			// The check mark is flipped first and the toolbox visibility is then copied from it,
			// so the two cannot drift apart.
			menuItemViewToolbox.Checked = !menuItemViewToolbox.Checked;
			toolBoxControls.Visible = menuItemViewToolbox.Checked;
		}

		private void menuItemViewPropertiesGrid_Click(object sender, System.EventArgs e)
		{
			menuItemViewPropertiesGrid.Checked = !menuItemViewPropertiesGrid.Checked;
			
			// The floating property-grid container follows the freshly flipped check mark.
			if (menuItemViewPropertiesGrid.Checked)
			{
				DockFloatPropGrid.Show();
			}
			else
			{
				DockFloatPropGrid.Hide();
			}
		}

		private void menuItemUndo_Click(object sender, System.EventArgs e)
		{
            if (ActiveView != null)
                ActiveView.UndoDocumentChanges();
		}

		private void menuItemRedo_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.RedoDocumentChanges();
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.CopySelectedElements();
		}

		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			// Copy must run before delete, or there would be nothing left to copy.
			if (ActiveView != null)
			{
				ActiveView.CopySelectedElements();
				ActiveView.DeleteSelectedElements();
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.DeleteSelectedElements();
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.PasteElements();
		}

		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.SelectAll();
		}

		private void menuItemUnSelect_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
				ActiveView.UnSelectAll(true);
		}

		private void MenuItemViewExecution_Click(object sender, System.EventArgs e)
		{
			if (ActiveDocument != null)
			{
				// InExecution is read by FormDesigner_KeyDown, so the Delete key cannot remove
				// design elements while a form runs.
				InExecution = true;

				//Disable 
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.AppStarting;

				// Every editing and file command is disabled for the run.
				// menuItemViewDesigner_Click re-enables exactly the same set and swaps the two
				// view items back, so a control added to one list must be added to the other.
				menuItemViewExecution.Enabled = false;
				menuItemViewDesigner.Enabled = true;

				menuItemData.Enabled = false;
				menuItemEdit.Enabled = false;
				menuItemLayout.Enabled = false;
                menuItemNewForm.Enabled = false;
                menuItemOpenForm.Enabled = false;
                menuItemCloseForm.Enabled = false;
                menuItemSaveForm.Enabled = false;
                menuItemSaveFormAs.Enabled = false;
                menuItemRecentFiles.Enabled = false;

				PropertiesGrid.Enabled = false;
				toolBoxControls.Enabled = false;
				TbFile.Enabled = false;
				TbEdit.Enabled = false;
				TbLayout.Enabled = false;
				ToolBox.RetreatAll();

				//Execution
				if (this.FormGenerator == null)
                    this.FormGenerator = new global::FormGenerator.FormGenerator(this);

				// The generator is created on the first run and reused afterwards. It receives a
				// clone of the descriptor rather than the document's own instance.
				object FormDescriptor = null;

				FormDescriptorNameSpace.FormDescriptor.Clone(ref FormDescriptor, ActiveDocument.FormDescriptor);

				// ExecutedDocument records which document is running, so returning to design
				// restores that view even if the active document changes meanwhile.
				ExecutedDocument = ActiveDocument;

				// The property grid is emptied and every view, the executed one included, is
				// hidden before the generated form is shown.
				PropertiesGrid.SelectedObject = null;
                foreach (FormDocument doc in FormDocuments)
                    if (doc != ExecutedDocument)
					    doc.View.Visible = false;

				ExecutedDocument.View.Visible = false;

				// The executed view's location is passed along with the cloned descriptor and the
				// shared connection.
				this.FormGenerator.Execute((FormDocumentDescriptor)FormDescriptor, Connection, ExecutedDocument.View.Location);

				// The busy cursor set at the start is reset once Execute returns.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
			}
		}

		private void menuItemViewDesigner_Click(object sender, System.EventArgs e)
		{
			InExecution = false;

			menuItemViewExecution.Enabled = true;
			menuItemViewDesigner.Enabled = false;

			menuItemData.Enabled = true;
			menuItemEdit.Enabled = true;
			menuItemLayout.Enabled = true;
            menuItemNewForm.Enabled = true;
            menuItemOpenForm.Enabled = true;
            menuItemCloseForm.Enabled = true;
            menuItemSaveForm.Enabled = true;
            menuItemSaveFormAs.Enabled = true;
            menuItemRecentFiles.Enabled = true;
			
			PropertiesGrid.Enabled = true;
			toolBoxControls.Enabled = true;
			TbFile.Enabled = true;
			TbEdit.Enabled = true;
			TbLayout.Enabled = true;

			// Generated forms are closed before the design views are shown again.
			this.FormGenerator.CloseAllForm();

            // Views other than the executed one are restored first and the executed view last, so
            // it ends up visible, activated and with its selection redrawn.
            foreach (FormDocument doc in FormDocuments)
                if (doc != ExecutedDocument)
			        doc.View.Visible = true;

            // ShowApp is looked up by reflection on whatever type the shared connection object
            // has. If that type has no public method of that name nothing is invoked; otherwise it
            // is called with false.
            MethodInfo method = FormDescriptorNameSpace.FormDatas.Connection.GetType().GetMethod("ShowApp");
            if (method != null)
                method.Invoke(FormDescriptorNameSpace.FormDatas.Connection, new object[1] { false });

			ExecutedDocument.View.Visible = true;
            ExecutedDocument.View.Activate();
			ExecutedDocument.View.ShowSelection();
		}

        private void menuItemPreferences_Click(object sender, System.EventArgs e)
        {
            // The dialog receives the DesignerSettings object, and on OK the font stored there is
            // applied to the form, the property grid and the menus.
            Preferences dlg = new Preferences(DesignerSettings);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                UpdateFontSettings(DesignerSettings.Font);
            }
        }

		private void menuItemVariables_Click(object sender, System.EventArgs e)
		{
			// Success is read from the variable collection control inside the dialog rather than
			// from ShowDialog's return value. On OK the descriptor is told to fire its change
			// event, which FormDescriptor_Changed handles once it has been wired by
			// HandleFormEvents.
			VariablesDlg dlg = new VariablesDlg(ActiveDocument, ActiveDocument.FormDescriptor.FormDatas.Variables, Connection);

			dlg.ShowDialog(this);

			if (dlg.variableCollectionControl.ControlResult == DialogResult.OK)
				ActiveDocument.FormDescriptor.FireChangedEvent();
		}

        private void menuItemFolders_Click(object sender, System.EventArgs e)
        {
            // The dialog gets the shared default folders from the form settings, and the settings
            // are saved only when it returns OK.
            FormDataNameSpace.FoldersDlg dlg = new FoldersDlg(FormDescriptorNameSpace.FormDatas.FormSettings.DefaultFolders);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                FormDescriptorNameSpace.FormDatas.FormSettings.Save();
            }
        }

		/// <summary>
		/// This handler and the Layout handlers below call ActiveView without a null check.
		/// menuItemLayout_Popup enables these items only when a view is active.
		/// </summary>
		private void menuItemAlignLeft_Click(object sender, System.EventArgs e)
		{
			ActiveView.AlignLeftSelectedElements();
		}

		private void menuItemAlignRight_Click(object sender, System.EventArgs e)
		{
			ActiveView.AlignRightSelectedElements();
		}

		private void menuItemAlignTop_Click(object sender, System.EventArgs e)
		{
			ActiveView.AlignTopSelectedElements();
		}

		private void menuItemAlignBottom_Click(object sender, System.EventArgs e)
		{
			ActiveView.AlignBottomSelectedElements();
		}

		private void menuItemCenterHorizontal_Click(object sender, System.EventArgs e)
		{
			ActiveView.CenterHorizontallySelectedElements();
		}

		private void menuItemCenterVertical_Click(object sender, System.EventArgs e)
		{
			ActiveView.CenterVerticallySelectedElements();
		}

		private void menuItemSpaceHorizontal_Click(object sender, System.EventArgs e)
		{
			ActiveView.EqualizeHorizontalSpacesSelectedElements();
		}

		private void menuItemSpaceVertical_Click(object sender, System.EventArgs e)
		{
			ActiveView.EqualizeVerticalSpacesSelectedElements();
		}

        private void menuItemBringToFont_Click(object sender, System.EventArgs e)
        {
            ActiveView.BringToFrontSelectedElements();
        }

        private void menuItemSendToBack_Click(object sender, System.EventArgs e)
        {
            ActiveView.SendToBackSelectedElements();
        }

		/// <summary>
		/// The tags number each element by its position in the same element collection the dialog
		/// is given. They stay visible while the modal dialog is open and are hidden afterwards.
		/// </summary>
		private void menuItemTabOrder_Click(object sender, System.EventArgs e)
		{
			if (ActiveView != null)
			{
				ActiveView.ShowTabOrderTags();

                TabOrderDlg dlg = new TabOrderDlg(ActiveDocument, ActiveView.Document.FormDescriptor.FormWindowElement.FormControlElements);

				dlg.ShowDialog(this);

				ActiveView.HideTabOrderTags();
				// Frame trackers are recreated once the dialog has closed.
				ActiveView.CreateFrameTrackerControls();
			}
		}

		private void menuItemSnappingGrid_Click(object sender, System.EventArgs e)
		{
            SnappingGridSettingsDlg dlg = new SnappingGridSettingsDlg(ActiveView.SnappingGrid);

            dlg.ShowDialog(this);

			// After the dialog, the toolbar toggle is resynced from the grid's bSnap flag and the
			// grid is redrawn, so the menu setting and the toolbar agree.
			TbButtonSnapGrid.Pushed = ActiveView.SnappingGrid.bSnap;
			ActiveView.DrawSnappingGrid();
		}

		private void FormDesigner_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete removes elements only outside execution, with a view active and the property
			// grid not editing. This check keeps a Delete typed into a grid cell from also
			// deleting the selection.
			if (e.KeyCode == Keys.Delete && InExecution == false && PropertiesGrid.IsEditing == false && ActiveView != null)
				ActiveView.DeleteSelectedElements();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			return base.IsInputKey (keyData);
		}

		#region DesignerSettings

		/// <summary>
		/// Reads the settings file from a folder under the common application data directory. When
		/// the file is absent nothing is changed and the window keeps its current layout. An
		/// existing file is deserialized with XmlSerializer and replaces the DesignerSettings
		/// object before window, property-grid and toolbox layout is restored from it.
		/// </summary>
		private void LoadDesignerSettings()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\OBTETRA\\";
            string file = path + DesignerSettings.FileName;

            if (System.IO.File.Exists(file))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(DesignerSettings));

				using (TextReader textReader = new StreamReader(file))
					DesignerSettings = (DesignerSettings)xmlSerializer.Deserialize(textReader);

				Location = DesignerSettings.Location;
				Size = DesignerSettings.Size;
				WindowState = DesignerSettings.WindowState;

				DockFloatPropGrid.Dock = DesignerSettings.PropertyGridContainerDock;
				DockFloatPropGrid.Location = DesignerSettings.PropertyGridContainerLocation;
				DockFloatPropGrid.Size = DesignerSettings.PropertyGridContainerSize;

				ToolBox.SetMaxWidth(DesignerSettings.ToolBoxWidth);
				// A saved dock of None falls back to Left, so the toolbox is never restored
				// undocked.
				if (DesignerSettings.ToolBoxDock != DockStyle.None)
					ToolBox.HostDock = DesignerSettings.ToolBoxDock;
				else
					ToolBox.HostDock = DockStyle.Left;

				ToolBox.AutoHide = DesignerSettings.ToolBoxAutoHide;
				ToolBox.Visible = DesignerSettings.ToolBoxVisible;

				UpdateFontSettings(DesignerSettings.Font);
			}
		}

        private void SaveDesignerSettings()
		{
				// Nothing is written when DesignerSettings is null.
				if (DesignerSettings != null)
				{
                    string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\OBTETRA\\";
                    string file = path + DesignerSettings.FileName;

					XmlSerializer xmlSerializer = new XmlSerializer(typeof(DesignerSettings));

					// Bounds are stored only for a normal window, so maximizing or minimizing
					// keeps the last normal bounds. The Size.Empty test still records bounds on a
					// first save made while the window is maximized.
					if ((WindowState == System.Windows.Forms.FormWindowState.Normal) || (DesignerSettings.Size == Size.Empty))
					{
						DesignerSettings.Location = Location;
						DesignerSettings.Size = Size;
					}
					DesignerSettings.WindowState = WindowState;

					if (DockFloatPropGrid != null)
					{
						DesignerSettings.PropertyGridContainerLocation = DockFloatPropGrid.Location;
						DesignerSettings.PropertyGridContainerSize = DockFloatPropGrid.Size;
						DesignerSettings.PropertyGridContainerDock = DockFloatPropGrid.Dock;
					}

					if (ToolBox != null)
					{
						DesignerSettings.ToolBoxWidth = ToolBox.GetMaxWidth();
						DesignerSettings.ToolBoxDock = ToolBox.HostDock;
						DesignerSettings.ToolBoxAutoHide = ToolBox.AutoHide;
						DesignerSettings.ToolBoxVisible = ToolBox.Visible;
					}

					// The form's current font is written back into the settings before
					// serializing.
					DesignerSettings.Font.SetFont(Font);

                    // Any failure while writing the file is swallowed, so the caller carries on
                    // and the previous file, if any, remains.
                    try
                    {
                        TextWriter textWriter = new StreamWriter(file);
                        xmlSerializer.Serialize(textWriter, DesignerSettings);
                        textWriter.Close();
                    }
                    catch (Exception)
                    {
                    }
				}
		}
		
		#endregion

        /// <summary>
        /// Unmodified documents close without a prompt. For a modified one the view is activated
        /// and a Yes/No/Cancel prompt is shown. No closes without saving and Cancel keeps the view
        /// open.
        /// </summary>
        private void View_Closing(object sender, CancelEventArgs e)
		{
			if (sender is FormDocumentView)
			{
				DialogResult result = DialogResult.OK;
				bool bReturn = true;
				if (((FormDocumentView) sender).Document.IsModified)
				{
					((Form) sender).Activate();

                    // The prompt text comes from the resource manager under the key AskSave.
                    string museum = ResourceManager.GetString("AskSave");

					result = MessageBox.Show(museum, Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

										
					if (result == DialogResult.Yes)
					{					
						// A document without a file name goes through ProcessSaveDocument, and a
						// false result cancels the close. A named document is saved straight to
						// its file.
						if (((FormDocumentView)sender).Document.FileName == null)
						{
							bool bSave = ProcessSaveDocument();
                            bReturn = bSave;
						}
						else
						{
                            SaveDocument(((FormDocumentView)sender).Document.FileName);
						}
					}
					else if (result == DialogResult.Cancel)
						bReturn = false;
				}

                if (bReturn == false)
					e.Cancel = true;
			}
		}

        private void View_Closed(object sender, System.EventArgs e)
		{
            // Removing the document from FormDocuments keeps later loops over that list, such as
            // those that hide and show views around execution, from touching a closed view.
            FormDocument document = ((FormDocumentView)sender).Document;			
            FormDocuments.Remove(document);
		}

		/// <summary>
		/// Null settings are ignored. Creating and discarding a bold variant tests the chosen font;
		/// if that throws, only the property grid falls back to a fixed 8.25-point font, while the
		/// form and menus still get the chosen font.
		/// </summary>
		private void UpdateFontSettings(FontSettings NewFont)
		{
			if (NewFont != null)
			{
				Font = NewFont.GetFont();

				try
				{
					new Font(Font, FontStyle.Bold).Dispose();
					PropertiesGrid.Font = Font;
				}
				catch (Exception)
				{
					PropertiesGrid.Font = new Font("Microsoft Sans Serif", (float)8.25);
				}

				SetMenuFont(Font);

			}
		}

		protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged (e);
        }

		private void SetMenuFont(Font Font)
		{
			// Walks the whole main menu tree and then redraws the menu bar through the Win32
			// wrapper so the new font shows at once.
			SetMenuItemsFont(mainMenu.MenuItems, Font);
			Win32.DrawMenuBar(Handle);
		}

		/// <summary>
		/// Recursive depth-first walk. Only MenuItemEx items take the font, but the children of
		/// plain items are still visited.
		/// </summary>
		private void SetMenuItemsFont(Menu.MenuItemCollection MenuItems, Font Font)
		{
			for (int i = 0; i < MenuItems.Count; i++)
			{
				if (MenuItems[i] is MenuItemEx)
					((MenuItemEx) MenuItems[i]).Font = Font;

				SetMenuItemsFont(MenuItems[i].MenuItems, Font);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// The background gradient is sized from the client area, so the MDI client is
			// invalidated to repaint it at the new size.
			if (MdiClient != null)
				MdiClient.Invalidate();
		}

		/// <summary>
		/// Paints the MDI background with a 45-degree gradient from dark to light gray. When the
		/// active view is flagged bMiniature and is minimized, the view is hidden and a skewed
		/// thumbnail of its preview is cached in MiniThumb. The thumbnail is passed through
		/// GetStretchImage with 80 by 80. Whenever MiniThumb is set it is drawn at (40, 700) on
		/// each paint.
		/// </summary>
		private void MdiClient_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            if (sender is Control)
			{
				// Enhance open space : Clear background
				LinearGradientBrush LGBrush = new LinearGradientBrush(this.ClientRectangle, Color.FromArgb(64, 64, 64), Color.FromArgb(210, 210, 210), 45, true);
				
				e.Graphics.FillRectangle(LGBrush, ((Control) sender).ClientRectangle);
				LGBrush.Dispose();

                if (ActiveView != null && ActiveView.bMiniature && ActiveView.WindowState == FormWindowState.Minimized)
				{
					
					e.Graphics.DrawRectangle(Pens.Black, 0, 690, MdiClient.ClientRectangle.Width, 100);
					Bitmap bm = ActiveView.Preview;
					ActiveView.Visible = false;
					bm = Rot(bm);
					bm = (Bitmap)FormImage.GetStretchImage(bm, 80, 80, FormImage.StretchModeType.ExpandStretch, Color.Black);
					MiniThumb = bm;
				}
				if (MiniThumb != null)
				{
					e.Graphics.DrawImage(MiniThumb, 40, 700);
				}

			}
		}

		/// <summary>
		/// Draws the image in perspective as if turned 30 degrees (pi/6) about its left edge, seen
		/// from a distance k of 1000 pixels, over the same gray gradient. The output is the same
		/// size as the input, and destination pixels whose source falls outside the image keep the
		/// gradient. Example for a width of 400: width = 400*0.866/(1+400*0.5/1000) = 288 and
		/// offset = 56, so the picture is centered.
		/// </summary>
		private Bitmap Rot(Bitmap Image)
		{

			double k = 1000.0;
			Bitmap img = new Bitmap(Image.Width, Image.Height);

			LinearGradientBrush LGB = 

				new LinearGradientBrush(this.ClientRectangle, Color.FromArgb(64, 64, 64), Color.FromArgb(210, 210, 210), 45, true);
		
			Graphics g = Graphics.FromImage(img);
			g.FillRectangle(LGB, MdiClient.ClientRectangle);
			g.Dispose();
			LGB.Dispose();

			double al = Math.PI / 6.0;
			int width = (int)(img.Width * Math.Cos(al) / (1 + img.Width * Math.Sin(al) / k));
			int offset = (img.Width - width) / 2;
			for (int i = 0; i < img.Height; i++)
			{
				for (int j = 0; j < img.Width; j++)
				{
					// Each destination column j maps back to source column x1 = j / (cos a - j*sin
					// a/k). For example, j = 100 gives 100/0.816, so x1 = 122.
					int x1 = (int)(j / (-j * Math.Sin(al) / k + Math.Cos(al)));
					// Rows are scaled about the vertical center by 1 + x1*sin a/k, which is 1.061
					// for x1 = 122, so columns further right read from a taller source span.
					int y1 = (int)((i - img.Height / 2) * (1 + x1 * Math.Sin(al) / k)) + img.Height / 2;
					if (x1 >= 0 && x1 < Image.Width && y1 >= 0 && y1 < Image.Height)
						img.SetPixel(j + offset, i, Image.GetPixel(x1, y1));
				}	
			}
			return img;
		}

		/// <summary>
		/// Starts from the MDI client's bounds in screen coordinates and subtracts the screen
		/// bounds of every other direct child of the form. The Region returned is newly created.
		/// </summary>
		public Region GetMdiClientVisibleRegion()
		{

			Region res = new Region(RectangleToScreen(MdiClient.Bounds));

			foreach(Control ctrl in Controls)
			{
				if (ctrl != MdiClient)
				{
					Region reg = new Region(RectangleToScreen(ctrl.Bounds));
					res.Exclude(reg);
				}
			}

			return res;
		}

        void menuItemAbout_Click(object sender, System.EventArgs e)
        {
            Dravenex.Windows.Forms.Dialogs.AboutDlg dlg = new Dravenex.Windows.Forms.Dialogs.AboutDlg();
            // The dialog is given this assembly, and its icon box shows a bitmap made from the
            // form's own icon.
            dlg.SetAssemby(GetType().Assembly);
            
            dlg.pbAppIcon.Image = Bitmap.FromHicon(Icon.Handle);
            
            dlg.ShowDialog(this);
        }

        private void menuItemUserGuide_Click(object sender, System.EventArgs e)
        {
            // The help path starts from the executing assembly's folder. If the location has no
            // backslash, the folder is empty and the path begins with a backslash.
            string sFile = Assembly.GetExecutingAssembly().Location;

            if (sFile.LastIndexOf('\\') != -1)
                sFile = sFile.Substring(0, sFile.LastIndexOf('\\'));
            else
                sFile = string.Empty;

            string sHelpFileName = sFile + "\\Help\\FDa.pdf";
            // Language values 2 to 5 select their own files, and any other value keeps the default
            // file.
            switch (Language)
            {
                case 2:
                    sHelpFileName = sFile + "\\Help\\FDb.pdf";
                    break;
                case 3:
                    sHelpFileName = sFile + "\\Help\\FDc.pdf";
                    break;
                case 4:
                    sHelpFileName = sFile + "\\Help\\FDd.pdf";
                    break;
                case 5:
                    sHelpFileName = sFile + "\\Help\\FDe.pdf";
                    break;
            }
            try
            {
                // Process.Start opens the file with its associated application, and any failure,
                // such as a missing file, is shown in a message box.
                Process.Start(sHelpFileName);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }
        #region Event

		/// <summary>
		/// Each call adds another subscription, so calling it twice for the same descriptor runs
		/// FormDescriptor_Changed twice per change.
		/// </summary>
		public void HandleFormEvents(FormDocumentDescriptor FormDocument)
		{
			FormDocument.Changed += new FormDocumentDescriptor.ChangedEventHandler(FormDescriptor_Changed);
		}

		private void FormDescriptor_Changed()
		{

			// The property-grid edit is pushed into whatever the grid shows. A single control
			// element rebuilds its control from the element, and the bar-code and label-object
			// types then also copy state from that control back into their form control.
			if (PropertiesGrid.SelectedObject != null)
			{
				if (PropertiesGrid.SelectedObject is FormControlElement)
				{
                    FormControlElement FormControlElement = (FormControlElement)PropertiesGrid.SelectedObject;
					FormControlElement.UpdateControlWithFormControlElement(ActiveDocument.FormDescriptor);

					if (FormControlElement.FormControl.Type == ControlType.TypeBarCode || FormControlElement.FormControl.Type == ControlType.TypeLabelObject)
						FormControlElement.FormControl.UpdateFormControlWithControl(ActiveDocument.FormDescriptor, ((FormControlElement)PropertiesGrid.SelectedObject).Control);
				}
				else if (PropertiesGrid.SelectedObject is FormSelection)
				{
					((FormSelection) PropertiesGrid.SelectedObject).UpdateForm();
				}
				else if (PropertiesGrid.SelectedObject.GetType().ToString() == "MultipleSelectionFormControlProperty")
				{
					// A multiple selection asks the active view to update each of its elements.
					ActiveView.MultipleSelection.UpdateElements();
				}
			}

			// The refresh, the save point and UpdateAll run for every change, even when the grid
			// shows nothing.
			ActiveView.Refresh();

			//Save Point
			ActiveDocument.SavePoint();
			
			UpdateAll();
		}

		#endregion

		#region Menus/ToolBar Popup

		private void menuItemFile_Popup(object sender, System.EventArgs e)
		{
			// The toolbox is retracted whenever the File menu opens, and Close and both Save items
			// need an active view.
			ToolBox.RetreatAll();

           menuItemCloseForm.Enabled = menuItemSaveForm.Enabled = menuItemSaveFormAs.Enabled = (ActiveView != null);
		}

		private void menuItemEdit_Popup(object sender, System.EventArgs e)
		{			
			// Copy, cut, delete and paste depend only on an open document, not on a selection.
			// Undo and redo also follow the document's CanUndo and CanRedo.
			menuItemCopy.Enabled = menuItemCut.Enabled = menuItemDelete.Enabled = menuItemPaste.Enabled = (ActiveDocument != null);

			menuItemUndo.Enabled = (ActiveDocument != null) && ActiveDocument.CanUndo;
			menuItemRedo.Enabled = (ActiveDocument != null) && ActiveDocument.CanRedo;

			menuItemSelectAll.Enabled = (ActiveDocument != null);
			menuItemUnSelect.Enabled = (ActiveView != null) && ActiveView.Selection != null;
		}

        private void menuItemData_Popup(object sender, System.EventArgs e)
		{
			menuItemVariables.Enabled = (ActiveView != null);
		}

		private void menuItemLayout_Popup(object sender, System.EventArgs e)
		{
            // The counts are selected elements when Selection is a CollectionBase: aligning needs
            // at least 2, equal spacing needs at least 3 because it evens out two or more gaps,
            // and centering needs at least 1. With two elements selected, align and center are on
            // and spacing stays off.
            menuItemAlignBottom.Enabled = menuItemAlignLeft.Enabled = menuItemAlignTop.Enabled = menuItemAlignRight.Enabled = (ActiveView != null) && (ActiveView.Selection is System.Collections.CollectionBase) && (((System.Collections.CollectionBase) ActiveView.Selection).Count > 1);
            menuItemSpaceHorizontal.Enabled = menuItemSpaceVertical.Enabled = (ActiveView != null) && (ActiveView.Selection is System.Collections.CollectionBase)  && (((System.Collections.CollectionBase) ActiveView.Selection).Count > 2);
            menuItemCenterHorizontal.Enabled = menuItemCenterVertical.Enabled = (ActiveView != null) && (ActiveView.Selection is System.Collections.CollectionBase)  && (((System.Collections.CollectionBase) ActiveView.Selection).Count > 0);
            menuItemSnappingGrid.Enabled = ActiveView != null;
            // Bring to front and send to back test the form's total element count, not the
            // selection count.
            menuItemBringToFont.Enabled = menuItemSendToBack.Enabled = (ActiveView != null) && (ActiveView.Selection is System.Collections.CollectionBase) && (ActiveDocument.FormDescriptor.FormWindowElement.FormControlElements.Count > 1);
			menuItemTabOrder.Enabled = (ActiveDocument != null) && (ActiveDocument.FormDescriptor.FormWindowElement.FormControlElements.Count > 1);
		}

        #endregion

        #region Events hookups

        public void RemoveControl(Control Ctrl)
        {
            // Raises the form's ControlRemoved event for the control without taking it out of
            // Controls.
            OnControlRemoved(new ControlEventArgs(Ctrl));
        }

        #endregion
    }

	#endregion

}
