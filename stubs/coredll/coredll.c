/*
 * Stand-in for the Windows CE core library (coredll.dll), built with gcc as libcoredll.so and
 * found by Mono next to the program. Only the calls the program makes:
 * - CreateEvent: a named event is a lock file in the temporary folder, so a second copy of the
 *   program sees it already exists (last error ERROR_ALREADY_EXISTS).
 * - CloseHandle releases it.
 * - PlaySound accepts any sound and returns success (this host plays nothing).
 * - KernelIoControl: this device reports no serial number (a laser-scanner terminal).
 * - ConnMgrEstablishConnectionSync (cellcore.dll, built from this file as libcellcore.so).
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183
#define ERROR_NOT_SUPPORTED 50

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    char path[512];
    const char *dir = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/%s.event", dir ? dir : "/tmp", name ? name : "unnamed");
    int fd = open(path, O_CREAT | O_RDWR, 0666);
    if (fd < 0)
        return NULL;
    errno = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
    return (void *)(intptr_t)(fd + 1);
}

int CloseHandle(void *handle)
{
    int result = close((int)(intptr_t)handle - 1) == 0;
    errno = 0;
    return result;
}

int PlaySound(const char *sound, void *module, int flags)
{
    return 1;
}

int KernelIoControl(int code, void *in, int inSize, void *out, int outSize, int *returned)
{
    *returned = 0;
    errno = ERROR_NOT_SUPPORTED;
    return 0;
}

/*
 * The connection manager (cellcore.dll): the same file is also built as libcellcore.so. This
 * host is always connected, so a connection is established at once.
 */
#define CONNMGR_STATUS_CONNECTED 0x10

int ConnMgrEstablishConnectionSync(void *connectionInfo, void **connection, unsigned int timeout, unsigned int *status)
{
    *connection = (void *)1;
    *status = CONNMGR_STATUS_CONNECTED;
    return 0;
}
