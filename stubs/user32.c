/*
 * Stand-in for user32.dll under Mono on Linux, built as libuser32.so beside the programs.
 * Only PostMessage, the one user32 function the code calls there: given WM_CLOSE it sends the
 * X11 window the ClientMessage WM_PROTOCOLS / WM_DELETE_WINDOW, which Mono's Windows Forms
 * takes as the user closing the form. Anything else, no display, a zero handle or a window
 * that is gone returns FALSE.
 */
#include <X11/Xlib.h>

#define WM_CLOSE 0x10

static int failed;

static int on_error(Display *display, XErrorEvent *error)
{
	(void)display;
	(void)error;
	failed = 1;
	return 0;
}

int PostMessage(unsigned long hwnd, unsigned int msg, void *wparam, void *lparam)
{
	(void)wparam;
	(void)lparam;
	if (msg != WM_CLOSE || hwnd == 0)
		return 0;

	Display *display = XOpenDisplay(NULL);
	if (display == NULL)
		return 0;

	XErrorHandler old = XSetErrorHandler(on_error);
	failed = 0;

	XEvent event = { 0 };
	event.xclient.type = ClientMessage;
	event.xclient.window = hwnd;
	event.xclient.message_type = XInternAtom(display, "WM_PROTOCOLS", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = XInternAtom(display, "WM_DELETE_WINDOW", False);
	event.xclient.data.l[1] = CurrentTime;
	XSendEvent(display, hwnd, False, NoEventMask, &event);
	XSync(display, False);

	XSetErrorHandler(old);
	XCloseDisplay(display);
	return !failed;
}
