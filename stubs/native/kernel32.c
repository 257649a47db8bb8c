/* Stand-in for kernel32.dll's library loading, for Mono on Linux: LoadLibrary, GetProcAddress and
 * FreeLibrary over dlopen, dlsym and dlclose (a Windows path's backslashes become slashes). */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

void *LoadLibrary(const char *file)
{
    char *path = strdup(file);
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    void *module = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    free(path);
    return module;
}

void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }

int FreeLibrary(void *module) { return dlclose(module) == 0; }
