/*
 * Stand-in for a serial adapter's modem-control lines (stubs/, not product code).
 * A pseudo-terminal has no modem lines, so Mono's SerialPort.Open fails there with
 * "Inappropriate ioctl for device" from TIOCMGET. Loaded with LD_PRELOAD, this library
 * answers TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC with success where the real ioctl
 * returns ENOTTY. Every other call passes through unchanged.
 * Build: gcc -shared -fPIC -o stubs/serial_lines.so stubs/serial_lines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return ret;
}
