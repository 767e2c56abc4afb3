/*
 * Stand-in for Windows' user32.dll under Mono on Linux (X11): the user32 functions that
 * ImageView and ImageViewInit call. Mono WinForms windows are X windows: Form.Handle is the
 * client window, the child of the titled top-level window. Built as libuser32.so beside the
 * exe and mapped in its App.config: <dllmap dll="user32.dll" target="libuser32.so" os="linux"/>.
 */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/extensions/XRes.h>

typedef int (*WNDENUMPROC)(Window hwnd, intptr_t lParam);

static Display *dpy;

static int ignore_error(Display *d, XErrorEvent *e) { return 0; }

/* Opens the display once; X errors (a window gone meanwhile) are ignored while a call runs. */
static XErrorHandler begin(void)
{
    if (!dpy)
        dpy = XOpenDisplay(NULL);
    return dpy ? XSetErrorHandler(ignore_error) : NULL;
}

static void end(XErrorHandler old)
{
    XSync(dpy, False);
    XSetErrorHandler(old);
}

/* The window's title: _NET_WM_NAME (UTF-8), else WM_NAME; "" when it has none. */
static void window_name(Window w, char *buf, int max)
{
    Atom type;
    int format;
    unsigned long n, after;
    unsigned char *data = NULL;
    char *name = NULL;

    buf[0] = 0;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 1024, False,
                           XInternAtom(dpy, "UTF8_STRING", False), &type, &format, &n, &after,
                           &data) == Success && data && n > 0)
        strncat(buf, (char *)data, max - 1);
    else if (XFetchName(dpy, w, &name) && name)
        strncat(buf, name, max - 1);
    if (data)
        XFree(data);
    if (name)
        XFree(name);
}

/* Top-level windows bottom to top, as the window manager lists them or else the root's children. */
static Window *top_levels(unsigned int *count)
{
    Window root = DefaultRootWindow(dpy), parent, *list = NULL;
    Atom type;
    int format;
    unsigned long n, after;
    unsigned char *data = NULL;

    if (XGetWindowProperty(dpy, root, XInternAtom(dpy, "_NET_CLIENT_LIST_STACKING", False), 0,
                           4096, False, XA_WINDOW, &type, &format, &n, &after, &data) == Success
        && data && n > 0) {
        *count = n;
        return (Window *)data;
    }
    if (data)
        XFree(data);
    if (!XQueryTree(dpy, root, &root, &parent, &list, count))
        *count = 0;
    return list;
}

/* A top-level window as Windows would name it: its first child, Mono's client window. */
static Window client_of(Window top)
{
    Window root, parent, *children = NULL, w = top;
    unsigned int n = 0;

    if (XQueryTree(dpy, top, &root, &parent, &children, &n) && n > 0)
        w = children[0];
    if (children)
        XFree(children);
    return w;
}

/* The window hwnd belongs to one level up: the titled top-level of a client window. */
static Window parent_of(Window w)
{
    Window root, parent = 0, *children = NULL;
    unsigned int n;

    if (!XQueryTree(dpy, w, &root, &parent, &children, &n) || parent == root)
        parent = w;
    if (children)
        XFree(children);
    return parent;
}

int EnumWindows(WNDENUMPROC proc, intptr_t lParam)
{
    XErrorHandler old = begin();
    unsigned int i, n = 0;
    Window *list;

    if (!dpy)
        return 0;
    list = top_levels(&n);
    for (i = 0; i < n; i++)
        list[i] = client_of(list[i]);
    end(old);
    /* Windows lists top to bottom; the callback runs with no X call pending. */
    for (i = 0; i < n && proc(list[n - 1 - i], lParam); i++)
        ;
    if (list)
        XFree(list);
    return 1;
}

int GetWindowTextA(Window hwnd, char *text, int max)
{
    XErrorHandler old = begin();

    if (!dpy || max < 1)
        return 0;
    window_name(hwnd, text, max);
    if (!text[0])
        window_name(parent_of(hwnd), text, max);
    end(old);
    return strlen(text);
}

uint32_t GetWindowThreadProcessId(Window hwnd, uint32_t *pid)
{
    XErrorHandler old = begin();
    XResClientIdSpec spec = { hwnd, XRES_CLIENT_ID_PID_MASK };
    XResClientIdValue *ids = NULL;
    long i, n = 0;
    pid_t found = -1;

    if (!dpy)
        return 0;
    if (XResQueryClientIds(dpy, 1, &spec, &n, &ids) == Success)
        for (i = 0; i < n && found < 0; i++)
            found = XResGetClientPid(&ids[i]);
    if (ids)
        XResClientIdsDestroy(n, ids);
    end(old);
    if (found < 0)
        return 0;
    if (pid)
        *pid = found;
    /* The thread that made the window: Mono's main thread, whose id is the pid. */
    return found;
}

/* Mono turns this ClientMessage into a window message for hwnd's WndProc. It is posted: the call
   returns before the message is handled and gives no result. */
intptr_t SendMessageA(Window hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    XErrorHandler old = begin();
    XEvent ev;

    if (!dpy)
        return 0;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = hwnd;
    ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wParam;
    ev.xclient.data.l[3] = lParam;
    XSendEvent(dpy, hwnd, False, 0, &ev);
    end(old);
    return 0;
}

int SetForegroundWindow(Window hwnd)
{
    XErrorHandler old = begin();

    if (!dpy)
        return 0;
    XRaiseWindow(dpy, parent_of(hwnd));
    XSetInputFocus(dpy, hwnd, RevertToParent, CurrentTime);
    end(old);
    return 1;
}

/* The topmost mapped, titled top-level window (X focus is unset with no window manager). */
Window GetForegroundWindow(void)
{
    XErrorHandler old = begin();
    XWindowAttributes a;
    Window *list, w = 0;
    unsigned int n = 0;
    char name[2];

    if (!dpy)
        return 0;
    list = top_levels(&n);
    while (n-- > 0 && !w) {
        window_name(list[n], name, sizeof name);
        if (name[0] && XGetWindowAttributes(dpy, list[n], &a) && a.map_state == IsViewable)
            w = client_of(list[n]);
    }
    if (list)
        XFree(list);
    end(old);
    return w;
}

/* No native cursor is made: a null handle gives Mono's default cursor. */
void *LoadCursorFromFileA(const char *fileName)
{
    return NULL;
}

typedef struct {
    uint32_t cbSize;
    Window hwnd;
    int32_t dwFlags;
    uint32_t uCount;
    int32_t dwTimeout;
} FLASHWINFO;

/* The window asks for attention through the urgency hint of its top-level window, which window
   managers show by flashing; FLASHW_STOP (0) clears it. Nonzero when the window was active. */
int FlashWindowEx(FLASHWINFO *pfwi)
{
    int active = GetForegroundWindow() == pfwi->hwnd;
    XErrorHandler old = begin();
    Window top;
    XWMHints *hints;

    if (!dpy)
        return 0;
    top = parent_of(pfwi->hwnd);
    hints = XGetWMHints(dpy, top);
    if (!hints)
        hints = XAllocWMHints();
    if (hints) {
        if (pfwi->dwFlags)
            hints->flags |= XUrgencyHint;
        else
            hints->flags &= ~XUrgencyHint;
        XSetWMHints(dpy, top, hints);
        XFree(hints);
    }
    end(old);
    return active;
}
