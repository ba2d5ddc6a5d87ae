/* Stand-in for a serial device line: lets Mono open a pseudo-terminal (socat pty pair) as a serial port.
 * Mono's SerialPort sets the modem lines (DTR/RTS) with ioctl calls that a pty refuses; this LD_PRELOAD
 * library answers those calls as a port without modem lines would, and passes every other call on. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
int ioctl(int fd, unsigned long req, ...) {
  static int (*real)(int, unsigned long, ...);
  if (!real) real = dlsym(RTLD_NEXT, "ioctl");
  va_list ap; va_start(ap, req); void *arg = va_arg(ap, void *); va_end(ap);
  int r = real(fd, req, arg);
  if (r < 0 && (errno == ENOTTY || errno == EINVAL) &&
      (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
    if (req == TIOCMGET && arg) *(int *)arg = 0;
    errno = 0; return 0;
  }
  return r;
}
