/*
 * Stand-in for the Windows CE coredll.dll calls that GameForm makes. A named mutex is an
 * exclusive flock on a file named after it in the temp folder. When another holder has it,
 * errno is set to 183 (ERROR_ALREADY_EXISTS), which Mono hands to Marshal.GetLastWin32Error,
 * and a handle is still returned.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

intptr_t CreateMutex(void *attr, int own, const char *name)
{
    const char *dir = getenv("TMPDIR");
    char path[4096];
    snprintf(path, sizeof path, "%s/%s.mutex", dir ? dir : "/tmp", name);
    int fd = open(path, O_RDWR | O_CREAT, 0600);
    if (fd < 0)
        return 0;
    if (flock(fd, LOCK_EX | LOCK_NB) != 0)
        errno = 183;
    else
        errno = 0;
    return fd;
}

int ReleaseMutex(intptr_t handle)
{
    if (handle <= 0)
        return 0;
    flock((int)handle, LOCK_UN);
    return close((int)handle) == 0;
}
