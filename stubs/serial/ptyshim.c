/* Stand-in for the modem lines of a serial port, used to run this project's jobs on Linux with a
 * virtual serial cable (a socat pty pair, see cable.sh); not a serial driver.
 * A pty has no modem lines, so TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail with ENOTTY and Mono's
 * SerialPort.Open throws. Loaded with LD_PRELOAD, this keeps the bits per descriptor itself when
 * the real ioctl refuses them; every other request goes to the real ioctl unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= 1024)
        return result;
    int *bits = arg;
    switch (request) {
    case TIOCMGET: *bits = lines[fd]; return 0;
    case TIOCMSET: lines[fd] = *bits; return 0;
    case TIOCMBIS: lines[fd] |= *bits; return 0;
    case TIOCMBIC: lines[fd] &= ~*bits; return 0;
    }
    return result;
}
