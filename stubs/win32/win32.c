/*
 * Stand-in for two Windows API functions the program calls through P/Invoke:
 * kernel32 GetTickCount and user32 ScrollWindowEx. Under Mono on Linux there is no
 * kernel32/user32, so Mono's <dllmap> sends those DllImports to this library
 * (libwin32stub.so). Written from the program's own declarations and calls
 * (src/RaldeNia/_Win32.cs, Win32API.cs, Win32API_Unsafe.cs and
 * src/RaldeNia/Windows/Forms/ChartControl.cs); it is not the Windows implementation.
 */
#include <stddef.h>
#include <stdint.h>
#include <time.h>

/* Same four-int layout as Win32API.RECT in src/RaldeNia/Win32API.cs. */
typedef struct
{
    int left;
    int top;
    int right;
    int bottom;
} RECT;

#define NULLREGION   1
#define SIMPLEREGION 2

/*
 * Milliseconds of CLOCK_MONOTONIC, cut to 32 bits. As the program's callers expect, the
 * value wraps, going negative after 2^31 ms; intervals are taken by subtraction.
 */
int GetTickCount(void)
{
    struct timespec ts;
    if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
        return 0;
    uint64_t ms = (uint64_t)ts.tv_sec * 1000u + (uint64_t)(ts.tv_nsec / 1000000);
    return (int)(uint32_t)ms;
}

/*
 * Matches
 *   int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref RECT prcScroll, ref RECT prcClip,
 *                      IntPtr hrgnUpdate, out RECT prcUpdate, ScrollWindowExFlags flags);
 * Nothing is moved on screen. The whole scrolled rectangle (the scroll rectangle cut by the
 * clip rectangle, or whichever of them is given) is reported as the update rectangle, so the
 * caller's Invalidate(prcUpdate) repaints all of it. With neither given, the update
 * rectangle covers everything; the caller's Invalidate clips it to its client area.
 */
int ScrollWindowEx(void *hWnd, int dx, int dy, const RECT *prcScroll, const RECT *prcClip,
                   void *hrgnUpdate, RECT *prcUpdate, int flags)
{
    RECT r;
    (void)hWnd; (void)dx; (void)dy; (void)hrgnUpdate; (void)flags;

    if (prcScroll != NULL && prcClip != NULL)
    {
        r.left   = prcScroll->left   > prcClip->left   ? prcScroll->left   : prcClip->left;
        r.top    = prcScroll->top    > prcClip->top    ? prcScroll->top    : prcClip->top;
        r.right  = prcScroll->right  < prcClip->right  ? prcScroll->right  : prcClip->right;
        r.bottom = prcScroll->bottom < prcClip->bottom ? prcScroll->bottom : prcClip->bottom;
    }
    else if (prcScroll != NULL)
        r = *prcScroll;
    else if (prcClip != NULL)
        r = *prcClip;
    else
    {
        r.left = 0;
        r.top = 0;
        r.right = 0x3FFFFFFF;
        r.bottom = 0x3FFFFFFF;
    }

    if (r.right <= r.left || r.bottom <= r.top)
    {
        r.left = r.top = r.right = r.bottom = 0;
        if (prcUpdate != NULL)
            *prcUpdate = r;
        return NULLREGION;
    }

    if (prcUpdate != NULL)
        *prcUpdate = r;
    return SIMPLEREGION;
}
