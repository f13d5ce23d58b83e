/*
 * Stand-in for the user32 calls of 002_HostedInterface on Linux (built into libuser32.so).
 * RegisterWindowMessage gives one id per string (case ignored), the same in every process, in
 * the range Windows uses (0xC000-0xFFFF). PostMessage cannot reach another process's window
 * here: it returns TRUE as Windows does for a broadcast and delivers nothing. The system menu
 * calls answer as Windows does and change nothing.
 */
#include <ctype.h>

int RegisterWindowMessage(const char *message)
{
	unsigned int hash = 2166136261u;

	if (message == 0 || *message == '\0')
		return 0;
	for (; *message; message++)
		hash = (hash ^ (unsigned char)tolower((unsigned char)*message)) * 16777619u;
	return 0xC000 + (int)(hash % 0x4000);
}

int PostMessage(void *hwnd, int message, void *wparam, void *lparam)
{
	return message != 0;
}

static int systemMenu;

void *GetSystemMenu(void *hwnd, int revert)
{
	return revert ? 0 : &systemMenu;
}

int AppendMenu(void *menu, unsigned int flags, unsigned int id, const char *text)
{
	return menu != 0;
}
