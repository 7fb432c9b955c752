/* Stands in for the user32.dll functions that KbdUtil imports, on a Linux host: a desktop whose
 * open windows are the class names listed, ';' between them, in STANDIN_WINDOWS. What is done to
 * a window is printed on stdout. Mono finds it as libuser32.so along LD_LIBRARY_PATH. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_NAMES 64
#define FIRST_MESSAGE 0xC000

static char *messages[MAX_NAMES];
static int messageCount;

/* The class of window handle hWnd, the (hWnd)th name in STANDIN_WINDOWS, into cls; 0 when none. */
static int WindowClass(intptr_t hWnd, char *cls, size_t size)
{
    const char *windows = getenv("STANDIN_WINDOWS");
    const char *end;
    intptr_t n;

    for (n = 1; windows != NULL; n++, windows = end ? end + 1 : NULL)
    {
        end = strchr(windows, ';');
        if (n == hWnd)
        {
            snprintf(cls, size, "%.*s", end ? (int)(end - windows) : (int)strlen(windows), windows);
            return 1;
        }
    }
    return 0;
}

void *FindWindow(const char *className, const char *windowName)
{
    char cls[256];
    intptr_t hWnd;
    (void)windowName;

    for (hWnd = 1; WindowClass(hWnd, cls, sizeof(cls)); hWnd++)
    {
        if (className != NULL && strcmp(cls, className) == 0)
            return (void *)hWnd;
    }
    return NULL;
}

int ShowWindow(void *hWnd, uint32_t nCmdShow)
{
    char cls[256];

    if (!WindowClass((intptr_t)hWnd, cls, sizeof(cls)))
        return 0;
    printf("ShowWindow \"%s\" %u\n", cls, nCmdShow);
    fflush(stdout);
    return 1;
}

uint32_t RegisterWindowMessage(const char *name)
{
    int i;

    for (i = 0; i < messageCount; i++)
    {
        if (strcmp(messages[i], name) == 0)
            return FIRST_MESSAGE + i;
    }
    if (messageCount == MAX_NAMES)
        return 0;
    messages[messageCount] = strdup(name);
    return FIRST_MESSAGE + messageCount++;
}

uint32_t SendMessage(void *hWnd, uint32_t msg, int wParam, int lParam)
{
    char cls[256];
    const char *name = "";

    if (!WindowClass((intptr_t)hWnd, cls, sizeof(cls)))
        return 0;
    if (msg >= FIRST_MESSAGE && msg < FIRST_MESSAGE + (uint32_t)messageCount)
        name = messages[msg - FIRST_MESSAGE];
    printf("SendMessage \"%s\" \"%s\" %d %d\n", cls, name, wParam, lParam);
    fflush(stdout);
    return 0;
}
