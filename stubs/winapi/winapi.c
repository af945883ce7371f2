/*
 * Stand-in for the Windows API (gdi32, kernel32, user32) that VCUtility imports, for Mono on
 * Linux: VCUtility.dll.config maps those DLLs here. Only the functions that the library calls.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>
#include <sys/stat.h>
#include <sys/utsname.h>

#define LOGPIXELSX 88
#define VER_PLATFORM_WIN32_NT 2

/* gdi32: the standard screen DPI for LOGPIXELSX. */
int GetDeviceCaps(void *hdc, int index)
{
    return index == LOGPIXELSX ? 96 : 0;
}

/* kernel32: free and total bytes of the file system that holds the path. Backslashes read as
 * slashes, the text from the first colon on is dropped, and the nearest existing folder upward
 * is asked (else /). */
int GetDiskFreeSpaceEx(const char *path, unsigned long long *freeToCaller,
                       unsigned long long *total, unsigned long long *totalFree)
{
    char dir[4096];
    struct stat st;
    struct statvfs vfs;
    char *p;

    snprintf(dir, sizeof(dir), "%s", path ? path : "/");
    for (p = dir; *p; p++)
        if (*p == '\\')
            *p = '/';
    if ((p = strchr(dir, ':')) != NULL)
        *p = '\0';
    while (dir[0] != '\0' && !(stat(dir, &st) == 0 && S_ISDIR(st.st_mode))) {
        p = strrchr(dir, '/');
        if (p == NULL)
            dir[0] = '\0';
        else
            *p = '\0';
    }
    if (statvfs(dir[0] != '\0' ? dir : "/", &vfs) != 0)
        return 0;
    if (freeToCaller)
        *freeToCaller = (unsigned long long)vfs.f_bavail * vfs.f_frsize;
    if (total)
        *total = (unsigned long long)vfs.f_blocks * vfs.f_frsize;
    if (totalFree)
        *totalFree = (unsigned long long)vfs.f_bfree * vfs.f_frsize;
    return 1;
}

/* kernel32: installed memory in kilobytes, from MemTotal of /proc/meminfo. */
int GetPhysicallyInstalledSystemMemory(unsigned long long *kilobytes)
{
    char line[256];
    int found = 0;
    FILE *f = fopen("/proc/meminfo", "r");

    if (f == NULL)
        return 0;
    while (!found && fgets(line, sizeof(line), f) != NULL)
        found = sscanf(line, "MemTotal: %llu kB", kilobytes) == 1;
    fclose(f);
    return found;
}

/* kernel32: the NT platform with the kernel release as major.minor.build, no service pack. */
typedef struct {
    int dwOSVersionInfoSize;
    int dwMajorVersion;
    int dwMinorVersion;
    int dwBuildNumber;
    int dwPlatformId;
    char szCSDVersion[128];
} OSVERSIONINFO;

int GetVersionEx(OSVERSIONINFO *info)
{
    struct utsname name;

    if (uname(&name) != 0)
        return 0;
    info->dwMajorVersion = info->dwMinorVersion = info->dwBuildNumber = 0;
    sscanf(name.release, "%d.%d.%d", &info->dwMajorVersion, &info->dwMinorVersion, &info->dwBuildNumber);
    info->dwPlatformId = VER_PLATFORM_WIN32_NT;
    info->szCSDVersion[0] = '\0';
    return 1;
}

/* user32: no metric is set; SM_MEDIACENTER is 0, no Media Center. */
int GetSystemMetrics(int index)
{
    return 0;
}
