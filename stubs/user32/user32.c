/* Stand-in for Windows' user32 hotkey calls, built as libuser32.so, which Mono loads for
   "user32.dll" on Linux. It keeps the registered combinations and refuses one that is already
   taken, as Windows does; no key press reaches it, so FindHotKey lets a test deliver the
   WM_HOTKEY that Windows would send. */
#define MAX_HOTKEYS 64

struct hotkey { void *hwnd; int id; unsigned modifiers, vk; };
static struct hotkey hotkeys[MAX_HOTKEYS];
static int count;

static int find(unsigned modifiers, unsigned vk)
{
    for (int i = 0; i < count; i++)
        if (hotkeys[i].modifiers == modifiers && hotkeys[i].vk == vk) return i;
    return -1;
}

int RegisterHotKey(void *hwnd, int id, unsigned modifiers, unsigned vk)
{
    if (find(modifiers, vk) >= 0 || count == MAX_HOTKEYS) return 0;
    hotkeys[count++] = (struct hotkey){ hwnd, id, modifiers, vk };
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    for (int i = 0; i < count; i++)
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i] = hotkeys[--count];
            return 1;
        }
    return 0;
}

/* The id registered for a combination, or -1; *hwnd gets the window that holds it. */
int FindHotKey(unsigned modifiers, unsigned vk, void **hwnd)
{
    int i = find(modifiers, vk);
    if (i < 0) return -1;
    *hwnd = hotkeys[i].hwnd;
    return hotkeys[i].id;
}
