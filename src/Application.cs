/*
 * Exposes a COM-visible entry object whose Connect call releases the host application object it
 * receives, starts FormDesigner.exe from the folder holding the executing assembly and returns 1.
 * DisplayName reads a caption for the current UI culture from a resources DLL in that same folder,
 * falling back to a fixed English string. GetIcon loads the icon once from the FormDesigner type's
 * resources, caches it and returns its handle. Language is a plain stored value.
 */
using System;
using System.Reflection;
using LabelManager2;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RalveRex;

namespace FormDesigner
{
    /// <summary>
    /// Serve come com_object dans Fenritor.
    /// </summary>
    [Guid("51C93051-1D74-3E43-89C5-E66DDFD97435"), ComVisible(true), ProgId("FenritorFormDesigner3.Application")]

    public class Application
    {
        public Application()
        {
            // Language reads -1 until a caller sets it.
            language = -1;
        }

        public int Connect(int hWnd, LabelManager2.Application CsApp, string InitString)
        {
            // The caller's COM reference is released before anything else, and CsApp is not
            // touched afterwards; the designer runs as its own process below.
            Marshal.ReleaseComObject(CsApp);


            string strExeFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Keeps only the folder part of the path, so dir\X.dll becomes dir; a path without a
            // backslash would make LastIndexOf return -1 and Substring throw.
            strExeFilePath = strExeFilePath.Substring(0,strExeFilePath.LastIndexOf('\\'));
            strExeFilePath += @"\FormDesigner.exe";
            System.Diagnostics.ProcessStartInfo StartInfo = new System.Diagnostics.ProcessStartInfo(strExeFilePath);
            // Starts the process without waiting for it; a failed launch throws out of Connect,
            // otherwise the method returns 1.
            System.Diagnostics.Process.Start(StartInfo);


            return 1;
        }

        private void LaunchFormDesigner()
        {
            FormDesigner FormDesigner = new FormDesigner();

            System.Windows.Forms.Application.Run(FormDesigner);
        }

        private int language;
        public int Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public string DisplayName()
        {
            // Fallback caption, returned when any step in the try block throws.
            string dName = "Form Designer";
            {
                try
                {
                    Assembly fenritorLabelDevStudioAsm = null;

                    string ExeFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    ExeFilePath = ExeFilePath.Substring(0, ExeFilePath.LastIndexOf('\\'));
                    fenritorLabelDevStudioAsm = Assembly.LoadFrom(ExeFilePath + @"\FormDesigner.resources.dll");


                    System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    // The base name joins a fixed prefix with the culture name, so under fr-FR the
                    // manager looks for FormDesigner.FormDesigner.fr-FR inside the loaded DLL.
                    System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FormDesigner.FormDesigner." + ci.Name, fenritorLabelDevStudioAsm);
                    dName = rm.GetString("$this.Text");
                }
                catch { }
            }

            return dName;
        }

        private System.Drawing.Icon icon;
        public int GetIcon(bool bBigIcon)
        {
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(FormDesigner));
            // Loaded on the first call only; later calls reuse the cached icon whatever bBigIcon
            // is.
            if (icon == null)
                icon = (System.Drawing.Icon)rm.GetObject("$this.Icon");
            return icon.Handle.ToInt32();
        }
    }


}
