/* Stand-in for the few user32.dll functions the score board calls, for Mono on Linux.
 * There is no simulation window to find, so the score board takes the screen's width. */
#include <stdint.h>

void *FindWindow(const char *className, const char *appName) { return 0; }
int GetWindowRect(void *hWnd, int32_t *rect) { return 0; }
intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }
int ReleaseCapture(void) { return 1; }
