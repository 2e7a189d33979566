/* Stand-in for user32.dll (there is no user32 under Mono): the Win32 calls that the console's
 * SplashScreen and frmMain make, mapped to this library by the dllmap in SydavanConsole.exe.config.
 * Under Mono a window handle is the X window, and a "DC" that System.Drawing's Graphics.FromHdc
 * takes is a libgdiplus graphics; so ShowWindow maps that X window, BeginPaint hands out the
 * graphics of a bitmap the window's size and EndPaint copies that bitmap onto the window, all
 * through a display connection of this library's own. (Graphics.FromHdc's graphics is never
 * disposed by the splash screen, so it stays on the bitmap, which is kept.) Mono runs
 * the message loop: GetMessage gives the window one WM_PAINT and then WM_QUIT, and DispatchMessage
 * posts that WM_PAINT into Mono's loop, which delivers it to the window's WndProc once it runs.
 * GetFocus knows no Win32 focus window and returns NULL. DestroyWindow is
 * the splash screen's: Mono's own DestroyHandle fails for a NativeWindow of no control. */
#include <dlfcn.h>
#include <stddef.h>

typedef struct { void *hdc; int fErase; int rcPaint[4]; int fRestore; int fIncUpdate; int reserved[8]; } PAINTSTRUCT;
typedef struct { void *hwnd; int message; void *wParam; void *lParam; int time; int pt_x; int pt_y; } MSG;

typedef struct { int type; unsigned long serial; int send_event; void *display; unsigned long window;
	unsigned long message_type; int format; long l[5]; long pad[12]; } XClientMessageEvent; /* an XEvent */

#define WM_PAINT 0x000F
#define WM_QUIT 0x0012
#define ClientMessage 33

static void *display;
static int (*x_flush)(void *);
static int (*x_map_raised)(void *, unsigned long);
static int (*x_query_tree)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *);
static int (*x_free)(void *);
static int (*x_destroy)(void *, unsigned long);
static unsigned long (*x_intern_atom)(void *, const char *, int);
static int (*x_send_event)(void *, unsigned long, int, long, XClientMessageEvent *);
static int (*gdip_from_drawable)(unsigned long, void *, void **);
static int (*gdip_delete)(void *);
static int (*gdip_bitmap)(int, int, int, int, void *, void **);
static int (*gdip_image_graphics)(void *, void **);
static int (*gdip_draw_image)(void *, void *, int, int);
static int (*x_geometry)(void *, unsigned long, unsigned long *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
static void *bitmap; /* the last BeginPaint's */

static int load(void)
{
	if (display)
		return 1;
	void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
	void *gdip = dlopen("libgdiplus.so.0", RTLD_LAZY);
	if (!x11 || !gdip)
		return 0;
	void *(*x_open)(const char *) = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
	x_flush = (int (*)(void *))dlsym(x11, "XFlush");
	x_map_raised = (int (*)(void *, unsigned long))dlsym(x11, "XMapRaised");
	x_query_tree = (int (*)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *))dlsym(x11, "XQueryTree");
	x_free = (int (*)(void *))dlsym(x11, "XFree");
	x_destroy = (int (*)(void *, unsigned long))dlsym(x11, "XDestroyWindow");
	x_intern_atom = (unsigned long (*)(void *, const char *, int))dlsym(x11, "XInternAtom");
	x_send_event = (int (*)(void *, unsigned long, int, long, XClientMessageEvent *))dlsym(x11, "XSendEvent");
	gdip_from_drawable = (int (*)(unsigned long, void *, void **))dlsym(gdip, "GdipCreateFromXDrawable_linux");
	gdip_delete = (int (*)(void *))dlsym(gdip, "GdipDeleteGraphics");
	gdip_bitmap = (int (*)(int, int, int, int, void *, void **))dlsym(gdip, "GdipCreateBitmapFromScan0");
	gdip_image_graphics = (int (*)(void *, void **))dlsym(gdip, "GdipGetImageGraphicsContext");
	gdip_draw_image = (int (*)(void *, void *, int, int))dlsym(gdip, "GdipDrawImageI");
	x_geometry = (int (*)(void *, unsigned long, unsigned long *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *))dlsym(x11, "XGetGeometry");
	if (!x_open || !x_flush || !x_map_raised || !x_query_tree || !x_free || !x_destroy || !x_intern_atom || !x_send_event || !gdip_from_drawable || !gdip_delete
		|| !gdip_bitmap || !gdip_image_graphics || !gdip_draw_image || !x_geometry)
		return 0;
	display = x_open(NULL);
	return display != NULL;
}

void *BeginPaint(void *hwnd, PAINTSTRUCT *ps)
{
	unsigned long root;
	int x, y;
	unsigned int w, h, border, depth;
	ps->hdc = NULL;
	if (load() && x_geometry(display, (unsigned long)hwnd, &root, &x, &y, &w, &h, &border, &depth)
		&& gdip_bitmap(w, h, 0, 0x26200A /* 32bpp ARGB */, NULL, &bitmap) == 0
		&& gdip_image_graphics(bitmap, &ps->hdc) != 0)
		ps->hdc = NULL;
	return ps->hdc;
}

int EndPaint(void *hwnd, PAINTSTRUCT *ps)
{
	void *window;
	if (ps->hdc && gdip_from_drawable((unsigned long)hwnd, display, &window) == 0) {
		gdip_draw_image(window, bitmap, 0, 0);
		gdip_delete(window);
		x_flush(display);
	}
	return 1;
}

/* Calls f on the window and on each frame window above it up to the root; returns the top one. */
static unsigned long up_to_root(unsigned long w, int (*f)(void *, unsigned long))
{
	unsigned long root, parent, *children;
	unsigned int n;
	while (x_query_tree(display, w, &root, &parent, &children, &n)) {
		if (children)
			x_free(children);
		if (f)
			f(display, w);
		if (parent == root)
			break;
		w = parent;
	}
	return w;
}

/* Maps the window and its frames; returns 0 (it was hidden before). */
int ShowWindow(void *hwnd, int nCmdShow)
{
	if (load()) {
		up_to_root((unsigned long)hwnd, x_map_raised);
		x_flush(display);
	}
	return 0;
}

/* Destroys the window's top-level frame, and with it the window. */
int DestroyWindow(void *hwnd)
{
	if (!load())
		return 0;
	x_destroy(display, up_to_root((unsigned long)hwnd, NULL));
	x_flush(display);
	return 1;
}

/* The window's one message is WM_PAINT; the next call reports WM_QUIT. */
int GetMessage(MSG *msg, void *hwnd, int min, int max)
{
	msg->hwnd = hwnd;
	msg->message = msg->message == WM_PAINT ? WM_QUIT : WM_PAINT;
	return msg->message != WM_QUIT;
}

int TranslateMessage(MSG *msg)
{
	return 0;
}

/* Hands the message to Mono's loop the way Mono posts messages (a ClientMessage of its post atom
 * to the window's frame), so the window's WndProc gets it there. */
void *DispatchMessage(MSG *msg)
{
	XClientMessageEvent ev = { 0 };
	if (!load())
		return NULL;
	ev.type = ClientMessage;
	ev.display = display;
	ev.window = up_to_root((unsigned long)msg->hwnd, NULL);
	ev.message_type = x_intern_atom(display, "_SWF_PostMessageAtom", 0);
	ev.format = 32;
	ev.l[0] = (long)msg->hwnd;
	ev.l[1] = msg->message;
	ev.l[2] = (long)msg->wParam;
	ev.l[3] = (long)msg->lParam;
	x_send_event(display, ev.window, 0, 0, &ev);
	x_flush(display);
	return NULL;
}

void *GetFocus(void)
{
	return NULL;
}
