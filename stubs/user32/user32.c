/* Stand-in for the few user32.dll functions the Form Designer calls on this platform (Mono, X11).
   Windows menu hooks do not exist here: SetWindowsHookEx installs nothing and returns 0. */
#include <unistd.h>

void *SetWindowsHookEx(int idHook, void *lpfn, void *hMod, unsigned int dwThreadId) { return 0; }

unsigned int GetWindowThreadProcessId(void *hWnd, unsigned int *lpdwProcessId) { return (unsigned int)getpid(); }

int DrawMenuBar(void *hWnd) { return 1; }
