/* Stand-in for Windows' user32.dll: MessageBoxA prints "[caption] text" to stderr and answers IDOK (1). */
#include <stdio.h>

int MessageBoxA(int handle, const char *text, const char *caption, int type)
{
    (void)handle; (void)type;
    fprintf(stderr, "[%s] %s\n", caption ? caption : "", text ? text : "");
    fflush(stderr);
    return 1;
}
