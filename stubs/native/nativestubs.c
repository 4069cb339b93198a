/* Stand-in for the Windows and C runtime functions that the plug-in's own code calls
 * (user32 GetKeyState, KERNEL32 EncodePointer/DecodePointer, and _isnan, atan2f, _cexit of the
 * module's native half). Mono reaches it through DentalScannerSNXBlue.dll.config. */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <unistd.h>

static uintptr_t pointer_cookie;

static uintptr_t cookie(void)
{
    if (pointer_cookie == 0)
        pointer_cookie = ((uintptr_t)&pointer_cookie * 2654435761u) ^ (uintptr_t)getpid() ^ 0x5a5a5a5a;
    return pointer_cookie;
}

void *EncodePointer(void *p) { return (void *)((uintptr_t)p ^ cookie()); }

void *DecodePointer(void *p) { return (void *)((uintptr_t)p ^ cookie()); }

int _isnan(double x) { return isnan(x) ? 1 : 0; }

/* atan2f comes from libm, which this library links. */

void _cexit(void) { fflush(NULL); }

static Display *display;

static int is_down(const char *keys, KeySym sym)
{
    KeyCode code = XKeysymToKeycode(display, sym);
    return code != 0 && (keys[code / 8] & (1 << (code % 8))) != 0;
}

/* The key state from the X server: the high bit and 0x80 are set while the key is down. */
short GetKeyState(int virtualKey)
{
    char keys[32];
    int down = 0;
    if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
        return 0;
    XQueryKeymap(display, keys);
    if (virtualKey == 0x10)
        down = is_down(keys, XK_Shift_L) || is_down(keys, XK_Shift_R);
    else if (virtualKey == 0x11)
        down = is_down(keys, XK_Control_L) || is_down(keys, XK_Control_R);
    else if (virtualKey == 0x12)
        down = is_down(keys, XK_Alt_L) || is_down(keys, XK_Alt_R);
    else if ((virtualKey >= 'A' && virtualKey <= 'Z') || (virtualKey >= '0' && virtualKey <= '9'))
        down = is_down(keys, (KeySym)(virtualKey >= 'A' ? virtualKey + ('a' - 'A') : virtualKey));
    return down ? (short)0xFF80 : 0;
}
