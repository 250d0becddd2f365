/*
 * Declares the native Windows calls, callbacks, structures and message constants needed for three
 * jobs. The first is installing a per-thread message hook (SetWindowsHookEx, CallNextHookEx,
 * UnhookWindowsHookEx). The second is replacing a window's procedure (SetWindowLong with
 * GWL_WNDPROC, then CallWindowProc). The third is painting a window's non-client area through its
 * window DC and BitBlt. Callers pass the two delegate types to native code as function pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace FormDesigner
{
	public class Win32
	{
		/// <summary>
		/// Has the window procedure signature. An instance given to SetWindowLong must stay
		/// referenced by managed code while installed, or the garbage collector can free it while
		/// Windows still calls it.
		/// </summary>
		public delegate int MyWndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
		/// <summary>
		/// Hook callback whose third argument is the CWPSTRUCT describing the message. The result
		/// of CallNextHookEx is normally returned so other hooks still run.
		/// </summary>
		public delegate int HookProc(int code, IntPtr wparam, ref CWPSTRUCT cwp);

		/// <summary>
		/// Fields are in native order (lParam, wParam, message, hwnd); sequential layout keeps that
		/// order when marshalled by reference.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)] public struct CWPSTRUCT { public IntPtr lparam; public IntPtr wparam; public int message; public IntPtr hwnd; }
		[StructLayout(LayoutKind.Sequential)] public struct RECT { public int left, top, right, bottom; }
		[StructLayout(LayoutKind.Sequential)] public struct WINDOWPOS { public IntPtr hwnd, hwndInsertAfter; public int x, y, cx, cy, flags; }
		/// <summary>
		/// Layout that lParam points to during WM_NCCALCSIZE. The first rectangle holds the
		/// proposed window rectangle on entry and the client rectangle on return; lppos points to a
		/// WINDOWPOS.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)] public struct NCCALCSIZE_PARAMS { public RECT rgc; public RECT rgc1; public RECT rgc2; public IntPtr lppos; }

		public const int HC_ACTION = 0;
		public const int WM_DESTROY = 0x0002;
		public const int WM_WINDOWPOSCHANGING = 0x0046;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCPAINT = 0x0085;
		public const int GWL_WNDPROC = -4;
		public const int SWP_NOSIZE = 0x0001;
		public const int SRCCOPY = 0x00CC0020;

		[DllImport("user32.dll")] public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);
		[DllImport("user32.dll")] public static extern uint GetWindowThreadProcessId(IntPtr hWnd, uint lpdwProcessId);
		[DllImport("user32.dll")] public static extern bool UnhookWindowsHookEx(IntPtr hhk);
		[DllImport("user32.dll")] public static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, ref CWPSTRUCT lParam);
		[DllImport("user32.dll")] public static extern int GetClassName(IntPtr hWnd, char[] lpClassName, int nMaxCount);
		[DllImport("user32.dll")] public static extern IntPtr GetParent(IntPtr hWnd);
		[DllImport("user32.dll")] public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, MyWndProc dwNewLong);
		/// <summary>
		/// Forwards a message to the procedure that SetWindowLong returned, so messages not handled
		/// by the replacement keep their default behaviour.
		/// </summary>
		[DllImport("user32.dll")] public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] public static extern IntPtr GetWindowDC(IntPtr hWnd);
		[DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("user32.dll")] public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);
		[DllImport("user32.dll")] public static extern bool DrawMenuBar(IntPtr hWnd);
		[DllImport("gdi32.dll")] public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
	}
}
