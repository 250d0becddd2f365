using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravenex.Windows.Forms;

namespace FormDesigner
{
	public partial class FormDesigner
	{
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormDesigner));
			toolTip1 = new ToolTip(components);
			imgListWinForms = new ImageList(components);
			imgListFileTB = new ImageList(components);
			imgListEditTB = new ImageList(components);
			imgListLayout = new ImageList(components);
			imgListPropertyGrid = new ImageList(components);

			mainMenu = new MainMenu(components);
			mainMenu.MenuItems.AddRange(new MenuItem[] {
				menuItemFile = NewMenuItem("&File", menuItemFile_Popup,
					menuItemNewForm = NewMenuItem("&New", null,
						menuItemEmptyForm = NewMenuItem("&Empty form", Shortcut.CtrlN, menuItemNewForm_Click),
						menuItemPredefinedForm = NewMenuItem("&Predefined form...", Shortcut.None, menuItemPredefinedForm_Click)),
					menuItemOpenForm = NewMenuItem("&Open...", Shortcut.CtrlO, menuItemOpen_Click),
					menuItemCloseForm = NewMenuItem("&Close", Shortcut.None, menuItemCloseForm_Click),
					menuItemFileSep1 = NewMenuItem("-", null),
					menuItemSaveForm = NewMenuItem("&Save", Shortcut.CtrlS, menuItemSave_Click),
					menuItemSaveFormAs = NewMenuItem("Save &as...", Shortcut.None, menuItemSaveAs_Click),
					menuItemRecentFiles = NewMenuItem("&Recent files", menuItemRecentFiles_Popup,
						menuItemRecFilesEmpty = NewMenuItem("<Empty>", null)),
					menuItemCurrentForms = NewMenuItem("Current &forms", null),
					menuItemFileSep2 = NewMenuItem("-", null),
					MenuItemExit = NewMenuItem("E&xit", Shortcut.None, MenuItemExit_Click)),
				menuItemEdit = NewMenuItem("&Edit", menuItemEdit_Popup,
					menuItemUndo = NewMenuItem("&Undo", Shortcut.None, menuItemUndo_Click),
					menuItemRedo = NewMenuItem("&Redo", Shortcut.None, menuItemRedo_Click),
					menuItemEditSep1 = NewMenuItem("-", null),
					menuItemCut = NewMenuItem("Cu&t", Shortcut.None, menuItemCut_Click),
					menuItemCopy = NewMenuItem("&Copy", Shortcut.None, menuItemCopy_Click),
					menuItemPaste = NewMenuItem("&Paste", Shortcut.None, menuItemPaste_Click),
					menuItemDelete = NewMenuItem("&Delete", Shortcut.None, menuItemDelete_Click),
					menuItemSelectAll = NewMenuItem("Select &all", Shortcut.None, menuItemSelectAll_Click),
					menuItemUnSelect = NewMenuItem("U&nselect", Shortcut.None, menuItemUnSelect_Click)),
				menuItemView = NewMenuItem("&View", menuItemView_Popup,
					menuItemViewDesigner = NewMenuItem("&Designer", Shortcut.None, menuItemViewDesigner_Click),
					menuItemViewExecution = NewMenuItem("&Execution", Shortcut.F5, MenuItemViewExecution_Click),
					menuItemViewSep1 = NewMenuItem("-", null),
					menuItemViewToolbox = NewMenuItem("&Toolbox", Shortcut.None, menuItemViewToolbox_Click),
					menuItemViewPropertiesGrid = NewMenuItem("&Properties grid", Shortcut.None, menuItemViewPropertiesGrid_Click),
					NewMenuItem("-", null),
					menuItemViewPreferences = NewMenuItem("P&references...", Shortcut.None, menuItemPreferences_Click)),
				menuItemData = NewMenuItem("&Data", menuItemData_Popup,
					menuItemVariables = NewMenuItem("&Variables...", Shortcut.None, menuItemVariables_Click),
					menuItemFolders = NewMenuItem("&Folders...", Shortcut.None, menuItemFolders_Click)),
				menuItemLayout = NewMenuItem("&Layout", menuItemLayout_Popup,
					menuItemAlignment = NewMenuItem("&Alignment", null,
						menuItemAlignLeft = NewMenuItem("&Left", Shortcut.None, menuItemAlignLeft_Click),
						menuItemAlignRight = NewMenuItem("&Right", Shortcut.None, menuItemAlignRight_Click),
						menuItemAlignTop = NewMenuItem("&Top", Shortcut.None, menuItemAlignTop_Click),
						menuItemAlignBottom = NewMenuItem("&Bottom", Shortcut.None, menuItemAlignBottom_Click)),
					menuItemCenter = NewMenuItem("&Center", null,
						menuItemCenterHorizontal = NewMenuItem("&Horizontally", Shortcut.None, menuItemCenterHorizontal_Click),
						menuItemCenterVertical = NewMenuItem("&Vertically", Shortcut.None, menuItemCenterVertical_Click)),
					menuItemSpaceEvenly = NewMenuItem("&Space evenly", null,
						menuItemSpaceHorizontal = NewMenuItem("&Horizontally", Shortcut.None, menuItemSpaceHorizontal_Click),
						menuItemSpaceVertical = NewMenuItem("&Vertically", Shortcut.None, menuItemSpaceVertical_Click)),
					menuItemOrder = NewMenuItem("&Order", null,
						menuItemBringToFont = NewMenuItem("&Bring to front", Shortcut.None, menuItemBringToFont_Click),
						menuItemSendToBack = NewMenuItem("&Send to back", Shortcut.None, menuItemSendToBack_Click)),
					NewMenuItem("-", null),
					menuItemSnappingGrid = NewMenuItem("Snapping &grid...", Shortcut.None, menuItemSnappingGrid_Click),
					menuItemTabOrder = NewMenuItem("&Tab order...", Shortcut.None, menuItemTabOrder_Click)),
				menuItemHelp = NewMenuItem("&Help", null,
					menuItemUserGuide = NewMenuItem("&User guide", Shortcut.F1, menuItemUserGuide_Click),
					menuItemAbout = NewMenuItem("&About...", Shortcut.None, menuItemAbout_Click))});
			menuItemCurrentForms.MdiList = true;
			menuItemViewDesigner.Enabled = false;
			menuItemViewToolbox.Checked = menuItemViewPropertiesGrid.Checked = true;

			TbFile = NewToolBar(imgListFileTB, TbFile_ButtonClick,
				TbButtonNew = NewToolBarButton("New"), TbButtonOpen = NewToolBarButton("Open"), TbButtonSave = NewToolBarButton("Save"));
			TbEdit = NewToolBar(imgListEditTB, TbEdit_ButtonClick,
				TbButtonCopy = NewToolBarButton("Copy"), TbButtonCut = NewToolBarButton("Cut"), TbButtonDelete = NewToolBarButton("Delete"),
				TbButtonPaste = NewToolBarButton("Paste"), TbButtonSep1 = NewToolBarButton(null),
				TbButtonUndo = NewToolBarButton("Undo"), TbButtonRedo = NewToolBarButton("Redo"));
			TbLayout = NewToolBar(imgListLayout, TbPlacement_ButtonClick,
				TbButtonSnapGrid = NewToolBarButton("Grid"), TbButtonSep0 = NewToolBarButton(null),
				TbButtonAlignLeft = NewToolBarButton("Left"), TbButtonAlignRight = NewToolBarButton("Right"),
				TbButtonAlignTop = NewToolBarButton("Top"), TbButtonAlignBottom = NewToolBarButton("Bottom"),
				TbButtonCenterHorizontally = NewToolBarButton("Center H"), TbButtonCenterVertically = NewToolBarButton("Center V"),
				TbButtonEqualSpaceHoriz = NewToolBarButton("Space H"), TbButtonEqualSpaceVert = NewToolBarButton("Space V"),
				TbButtonBringToFront = NewToolBarButton("Front"), TbButtonSendToBack = NewToolBarButton("Back"));
			TbButtonSnapGrid.Style = ToolBarButtonStyle.ToggleButton;

			statusBar = new StatusBar();
			statusBar.ShowPanels = true;
			statusBar.Panels.AddRange(new StatusBarPanel[] {
				statustatusBarPanelDocument = new StatusBarPanel { Width = 250 },
				statusBarPanelSelection = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring },
				statusBarPanelPosition = new StatusBarPanel { Width = 120 },
				statusBarPanel1 = new StatusBarPanel { Width = 20 }});

			Controls.AddRange(new Control[] { statusBar, TbLayout, TbEdit, TbFile });
			IsMdiContainer = true;
			KeyPreview = true;
			Size = new Size(1024, 768);
			Icon = (Icon)resources.GetObject("$this.Icon");
			Text = resources.GetString("$this.Text");
			MdiChildActivate += OnViewActivate;
			KeyDown += FormDesigner_KeyDown;
		}

		/// Mono sets a form's menu on its window after OnLoad, which may have ended the application: the menu is set once the window stands.
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (IsHandleCreated && !IsDisposed)
				Menu = mainMenu;
		}

		/// Mono raises MdiChildActivate only from Activate() or when a child is shown: a view tells its activation and its closing here.
		internal void OnViewActivate(FormDocumentView View, bool bClosed)
		{
			if (bClosed && View != ActiveView)
				return;
			ActiveView = bClosed ? null : View;
			ActiveDocument = bClosed ? null : View.Document;
			if (bClosed)
				PropertiesGrid.SelectedObject = null;
			UpdateAll();
		}

		private MenuItemEx NewMenuItem(string Text, EventHandler Popup, params MenuItem[] Items)
		{
			MenuItemEx Item = new MenuItemEx();
			Item.Text = Text;
			Item.OwnerDraw = true;
			Item.MenuItems.AddRange(Items);
			if (Popup != null)
				Item.Popup += Popup;
			return Item;
		}

		private MenuItemEx NewMenuItem(string Text, Shortcut Shortcut, EventHandler Click)
		{
			MenuItemEx Item = NewMenuItem(Text, null);
			Item.Shortcut = Shortcut;
			Item.Click += Click;
			return Item;
		}

		private ToolBarButton NewToolBarButton(string Text)
		{
			ToolBarButton Button = new ToolBarButton(Text ?? string.Empty);
			if (Text == null)
				Button.Style = ToolBarButtonStyle.Separator;
			Button.ToolTipText = Text;
			return Button;
		}

		private ToolBar NewToolBar(ImageList Images, ToolBarButtonClickEventHandler Click, params ToolBarButton[] Buttons)
		{
			ToolBar Bar = new ToolBar();
			Bar.Appearance = ToolBarAppearance.Flat;
			Bar.TextAlign = ToolBarTextAlign.Right;
			Bar.ImageList = Images;
			Bar.ShowToolTips = true;
			Bar.Buttons.AddRange(Buttons);
			Bar.ButtonClick += Click;
			return Bar;
		}
	}
}
