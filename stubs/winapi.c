/*
 * Stand-in for the Windows API that Peltaro calls (user32, kernel32), for Mono on Linux.
 * Peltaro.dll.config maps the DLL names here. GetFocus, SendMessage and SetWindowPos hand on to
 * Mono's own window system, System.Windows.Forms.XplatUI, through the runtime functions that the
 * mono executable exports; a window that SetWindowPos shows is painted at once, as Windows paints
 * the topmost window first; WindowFromPoint walks the X11 window tree down from the root;
 * QueryPerformanceFrequency and QueryPerformanceCounter read the monotonic clock.
 */
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>

#define SWP_NOACTIVATE 0x0010
#define SWP_SHOWWINDOW 0x0040

typedef void Mono;
extern Mono *mono_image_loaded(const char *name);
extern Mono *mono_class_from_name(Mono *image, const char *name_space, const char *name);
extern Mono *mono_class_get_method_from_name(Mono *klass, const char *name, int param_count);
extern Mono *mono_runtime_invoke(Mono *method, void *obj, void **params, Mono **exc);
extern void *mono_object_unbox(Mono *obj);

/* Calls the static XplatUI method of that name and parameter count; an IntPtr result is returned. */
static intptr_t xplatui(const char *name, int count, void **params)
{
	static Mono *klass;
	Mono *exc = 0, *result;
	if (!klass)
		klass = mono_class_from_name(mono_image_loaded("System.Windows.Forms"), "System.Windows.Forms", "XplatUI");
	result = mono_runtime_invoke(mono_class_get_method_from_name(klass, name, count), 0, params, &exc);
	return result && !exc ? *(intptr_t *)mono_object_unbox(result) : 0;
}

intptr_t GetFocus(void)
{
	return xplatui("GetFocus", 0, 0);
}

/* Serves both declarations: lParam is an int or the address of an int array. */
int SendMessage(intptr_t hwnd, int msg, int wparam, intptr_t lparam)
{
	intptr_t wide = wparam;
	void *params[] = { &hwnd, &msg, &wide, &lparam };
	return (int)xplatui("SendMessage", 4, params);
}

int SetWindowPos(int hwnd, int after, int x, int y, int cx, int cy, int flags)
{
	intptr_t handle = hwnd;
	void *params[] = { &handle, &x, &y, &cx, &cy };
	xplatui("SetWindowPos", 5, params);
	if (flags & SWP_SHOWWINDOW) {
		uint8_t visible = 1, activate = !(flags & SWP_NOACTIVATE);
		void *show[] = { &handle, &visible, &activate };
		int whole[] = { 0, 0, cx, cy };
		uint8_t clear = 0;
		void *invalidate[] = { &handle, whole, &clear };
		xplatui("SetVisible", 3, show);
		xplatui("Invalidate", 3, invalidate);
		xplatui("UpdateWindow", 1, show);
	}
	return 1;
}

typedef struct { int x, y; } POINT;

/* The deepest mapped X11 window under the screen point. */
intptr_t WindowFromPoint(POINT pt)
{
	static Display *display;
	Window root, window, child;
	int x, y;
	if (!display && !(display = XOpenDisplay(0)))
		return 0;
	root = window = DefaultRootWindow(display);
	while (XTranslateCoordinates(display, root, window, pt.x, pt.y, &x, &y, &child) && child != None)
		window = child;
	return (intptr_t)window;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000;
	return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	*count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
	return 1;
}
