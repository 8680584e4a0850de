/*
 * Stand-in for the modem lines of a serial port, for a pseudo-terminal used as one.
 * Mono's SerialPort sets DTR and RTS when it opens a port (ioctl TIOCMGET/TIOCMSET/TIOCMBIS/
 * TIOCMBIC); a pty has no modem lines and refuses those ioctls, so the port cannot be opened.
 * Loaded with LD_PRELOAD, this library passes every ioctl on to the C library and, where one of
 * those four fails on a pty, keeps the lines' bits itself and reports success: the bits read back
 * are the ones last set. Every other ioctl and every other device is left as it was.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <unistd.h>

#define MAX_FD 1024

static int lines[MAX_FD];

static int is_pty(int fd)
{
	char name[64];
	return ttyname_r(fd, name, sizeof name) == 0 && strncmp(name, "/dev/pts/", 9) == 0;
}

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list ap;
	void *arg;
	int result, saved;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (real_ioctl == NULL)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

	result = real_ioctl(fd, request, arg);
	if (result != -1 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_FD || arg == NULL)
		return result;
	if (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC)
		return result;
	saved = errno;
	if (!is_pty(fd))
	{
		errno = saved;
		return result;
	}

	switch (request)
	{
	case TIOCMGET: *(int *)arg = lines[fd]; break;
	case TIOCMSET: lines[fd] = *(int *)arg; break;
	case TIOCMBIS: lines[fd] |= *(int *)arg; break;
	case TIOCMBIC: lines[fd] &= ~*(int *)arg; break;
	}
	return 0;
}
