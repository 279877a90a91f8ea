/*
 * Stand-in for the five Windows window functions that UnityEngineExtensions imports from
 * user32.dll. It keeps one window: a style (with a caption at first) and a rect (816x639 at 0,0).
 * Built by the build with gcc into user32.dll.so beside the programs that run the game.
 */
#include <stdint.h>

#define WS_CAPTION 0x00C00000
#define SWP_NOSIZE 0x0001
#define GWL_STYLE (-16)
#define FRAME_WIDTH 16
#define FRAME_HEIGHT 39

typedef struct
{
    int32_t left, top, right, bottom;
} RECT;

static int32_t window_style = WS_CAPTION;
static RECT window_rect = { 0, 0, 816, 639 };

void *FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name;
    (void)window_name;
    return (void *)1;
}

int32_t SetWindowPos(void *hwnd, int32_t insert_after, int32_t x, int32_t y, int32_t cx, int32_t cy, int32_t flags)
{
    int32_t width = window_rect.right - window_rect.left;
    int32_t height = window_rect.bottom - window_rect.top;
    (void)hwnd;
    (void)insert_after;
    if (!(flags & SWP_NOSIZE))
    {
        width = cx;
        height = cy;
    }
    window_rect.left = x;
    window_rect.top = y;
    window_rect.right = x + width;
    window_rect.bottom = y + height;
    return 1;
}

intptr_t SetWindowLong(void *hwnd, int32_t index, int32_t value)
{
    int32_t old = window_style;
    (void)hwnd;
    if (index != GWL_STYLE)
        return 0;
    window_style = value;
    return old;
}

int32_t GetWindowRect(void *hwnd, RECT *rect)
{
    (void)hwnd;
    *rect = window_rect;
    return 1;
}

int32_t GetClientRect(void *hwnd, RECT *rect)
{
    int framed = (window_style & WS_CAPTION) == WS_CAPTION;
    (void)hwnd;
    rect->left = 0;
    rect->top = 0;
    rect->right = window_rect.right - window_rect.left - (framed ? FRAME_WIDTH : 0);
    rect->bottom = window_rect.bottom - window_rect.top - (framed ? FRAME_HEIGHT : 0);
    return 1;
}
