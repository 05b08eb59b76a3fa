/* user32.c - stand-in for the Windows user32.dll on Linux, used through Mono's dllmap.
 * The Win32 window manager is not rebuilt here: no native windows are visible, so every call
 * reports "no window" and callers take their fallback path. */
#include <stdint.h>

typedef int BOOL;                                   /* Win32 BOOL: 4 bytes */
typedef void *HWND;
typedef intptr_t LPARAM;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct { unsigned length, flags, showCmd; POINT ptMinPosition, ptMaxPosition; RECT rcNormalPosition; } WINDOWPLACEMENT;
typedef BOOL (*WNDENUMPROC)(HWND, LPARAM);

/* No windows to enumerate: the callback is never called, enumeration "completes". */
BOOL EnumThreadWindows(uint32_t thread_id, WNDENUMPROC fn, LPARAM lparam) { return 1; }

int GetClassName(HWND hwnd, char *buf, int len)
{
    if (buf && len > 0) buf[0] = 0;
    return 0;
}

BOOL GetWindowRect(HWND hwnd, RECT *rect)
{
    if (rect) rect->left = rect->top = rect->right = rect->bottom = 0;
    return 0;
}

BOOL MoveWindow(HWND hwnd, int x, int y, int width, int height, BOOL repaint) { return 0; }

BOOL GetWindowPlacement(HWND hwnd, WINDOWPLACEMENT *placement) { return 0; }

BOOL SetWindowText(HWND hwnd, const char *text) { return 0; }

BOOL SetWindowPos(HWND hwnd, HWND insert_after, int x, int y, int cx, int cy, unsigned flags) { return 0; }
