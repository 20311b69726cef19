/* Stand-in for the macOS file picker plug-in: each call prints one line and answers
   with the path in OPENFILE_STANDIN_PATH, or NULL (cancelled) when it is unset. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S(x) ((x) ? (x) : "(null)")
#define LOG(...) (printf("OpenFileOSX: " __VA_ARGS__), putchar('\n'), fflush(stdout))

static char *picked(void)
{
    const char *p = getenv("OPENFILE_STANDIN_PATH");
    return p ? strcpy(malloc(strlen(p) + 1), p) : NULL;
}

char *GetImageURL(const char *projectDirectory) { LOG("GetImageURL %s", S(projectDirectory)); return picked(); }
char *GetVideoURL(const char *projectDirectory) { LOG("GetVideoURL %s", S(projectDirectory)); return picked(); }
