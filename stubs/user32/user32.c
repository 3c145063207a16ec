/*
 * Stand-in for the six functions of Windows' user32.dll that Screensaver.Natives declares,
 * on X11 with Xlib, since Mono on Linux has no user32.dll. A window handle is an X11 window id,
 * as a Windows Forms Control's Handle is under Mono. There it names the control's client area,
 * which Mono keeps inside an outer X window of its own; that outer window is what Windows calls
 * the window, so SetParent and MoveWindow move it, and GetParent answers the window it sits in.
 * An X error (a window that doesn't exist) makes a call answer as Windows does for a bad handle,
 * and never ends the program.
 */
#include <X11/Xlib.h>
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

static Display *display;
static int failed;

static int ignore_error(Display *d, XErrorEvent *e) { (void)d; (void)e; failed = 1; return 0; }

/* Opens the display on first use and catches the X errors of one call. */
static XErrorHandler begin(void)
{
    if (!display) display = XOpenDisplay(NULL);
    failed = 0;
    if (display) XSync(display, False);
    return XSetErrorHandler(ignore_error);
}

static int end(XErrorHandler previous)
{
    if (display) XSync(display, False);
    XSetErrorHandler(previous);
    return display && !failed;
}

/* The X parent of a window, 0 for 0, for the root or for a window that doesn't exist. */
static Window x_parent(Window window)
{
    Window root = 0, parent = 0, *children = NULL;
    unsigned int count;
    if (window && !XQueryTree(display, window, &root, &parent, &children, &count)) parent = 0;
    if (children) XFree(children);
    return parent == root ? 0 : parent;
}

/* X has no window styles, and a reparented window is a child already: nothing to do. */
void SetWindowLong(uintptr_t hwnd, int index, int value) { (void)hwnd; (void)index; (void)value; }

int GetClientRect(uintptr_t hwnd, RECT *rect)
{
    XWindowAttributes attributes;
    XErrorHandler previous = begin();
    int ok = display && XGetWindowAttributes(display, hwnd, &attributes);
    if (!end(previous) || !ok) return 0;
    rect->left = rect->top = 0;
    rect->right = attributes.width;
    rect->bottom = attributes.height;
    return 1;
}

void MoveWindow(uintptr_t hwnd, int x, int y, int width, int height, int repaint)
{
    XErrorHandler previous = begin();
    (void)repaint;
    if (display) XMoveResizeWindow(display, x_parent(hwnd), x, y, width, height);
    end(previous);
}

void SetParent(uintptr_t child, uintptr_t parent)
{
    XErrorHandler previous = begin();
    if (display) XReparentWindow(display, x_parent(child), parent, 0, 0);
    end(previous);
}

int IsWindowVisible(uintptr_t hwnd)
{
    XWindowAttributes attributes;
    XErrorHandler previous = begin();
    int ok = display && XGetWindowAttributes(display, hwnd, &attributes);
    return end(previous) && ok && attributes.map_state == IsViewable;
}

uintptr_t GetParent(uintptr_t hwnd)
{
    XErrorHandler previous = begin();
    Window parent = display ? x_parent(x_parent(hwnd)) : 0;
    return end(previous) ? parent : 0;
}
