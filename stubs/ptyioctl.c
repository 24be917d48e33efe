/*
 * Stand-in for a serial adapter's modem lines, loaded with LD_PRELOAD.
 * Mono's SerialPort sets DTR and RTS when it opens a port; a pseudo-terminal has no modem lines
 * and refuses those ioctls with ENOTTY. Only then, and only for TIOCMGET, TIOCMSET, TIOCMBIS and
 * TIOCMBIC, this answers from a line state it keeps itself; every other call goes to the real
 * ioctl unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY) {
        int *bits = (int *)arg;
        switch (request) {
        case TIOCMGET: *bits = lines; return 0;
        case TIOCMSET: lines = *bits; return 0;
        case TIOCMBIS: lines |= *bits; return 0;
        case TIOCMBIC: lines &= ~*bits; return 0;
        }
    }
    return ret;
}
