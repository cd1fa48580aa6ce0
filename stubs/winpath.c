/*
 * Stand-in for Windows' path rules (not part of the program): an LD_PRELOAD
 * library for Mono on Linux. The program writes paths with backslashes
 * ("resources\\maps\\Brest.ini", "\\\\" + ip + "\\logs\\"); on Linux a
 * backslash is an ordinary character of a file name. These wrappers turn
 * every '\' into '/' in the path arguments of the libc calls that Mono's file
 * code makes, then call the real function.
 * Built by build.sh: gcc -shared -fPIC -o build/winpath.so stubs/winpath.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <dirent.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <sys/types.h>
#include <unistd.h>
#include <utime.h>

static const char *fix(const char *p, char *buf)
{
    size_t i, n;
    if (p == NULL || strchr(p, '\\') == NULL)
        return p;
    n = strlen(p);
    if (n >= PATH_MAX)
        return p;
    for (i = 0; i <= n; i++)
        buf[i] = p[i] == '\\' ? '/' : p[i];
    return buf;
}

#define REAL(name) \
    static __typeof__(name) *real_##name; \
    if (real_##name == NULL) real_##name = (__typeof__(name) *)dlsym(RTLD_NEXT, #name)

static mode_t mode_arg(int flags, va_list ap)
{
    if (flags & (O_CREAT | O_TMPFILE))
        return (mode_t)va_arg(ap, int);
    return 0;
}

int open(const char *p, int flags, ...)
{
    char b[PATH_MAX]; va_list ap; mode_t m;
    REAL(open);
    va_start(ap, flags); m = mode_arg(flags, ap); va_end(ap);
    return real_open(fix(p, b), flags, m);
}

int open64(const char *p, int flags, ...)
{
    char b[PATH_MAX]; va_list ap; mode_t m;
    REAL(open64);
    va_start(ap, flags); m = mode_arg(flags, ap); va_end(ap);
    return real_open64(fix(p, b), flags, m);
}

int openat(int dir, const char *p, int flags, ...)
{
    char b[PATH_MAX]; va_list ap; mode_t m;
    REAL(openat);
    va_start(ap, flags); m = mode_arg(flags, ap); va_end(ap);
    return real_openat(dir, fix(p, b), flags, m);
}

/* One path argument, the rest passed on as they are. */
#define WRAP1(ret, name, params, args) \
    ret name params { char b[PATH_MAX]; REAL(name); return real_##name args; }

WRAP1(int, stat, (const char *p, struct stat *s), (fix(p, b), s))
WRAP1(int, lstat, (const char *p, struct stat *s), (fix(p, b), s))
WRAP1(int, stat64, (const char *p, struct stat64 *s), (fix(p, b), s))
WRAP1(int, lstat64, (const char *p, struct stat64 *s), (fix(p, b), s))
WRAP1(int, fstatat, (int d, const char *p, struct stat *s, int f), (d, fix(p, b), s, f))
WRAP1(int, mkdir, (const char *p, mode_t m), (fix(p, b), m))
WRAP1(int, rmdir, (const char *p), (fix(p, b)))
WRAP1(int, unlink, (const char *p), (fix(p, b)))
WRAP1(ssize_t, readlink, (const char *p, char *o, size_t n), (fix(p, b), o, n))
WRAP1(int, access, (const char *p, int m), (fix(p, b), m))
WRAP1(int, chmod, (const char *p, mode_t m), (fix(p, b), m))
WRAP1(int, chdir, (const char *p), (fix(p, b)))
WRAP1(DIR *, opendir, (const char *p), (fix(p, b)))
WRAP1(char *, realpath, (const char *p, char *o), (fix(p, b), o))
WRAP1(int, utime, (const char *p, const struct utimbuf *t), (fix(p, b), t))
WRAP1(int, utimes, (const char *p, const struct timeval t[2]), (fix(p, b), t))
WRAP1(int, utimensat, (int d, const char *p, const struct timespec t[2], int f), (d, fix(p, b), t, f))

/* Two path arguments. */
#define WRAP2(name) \
    int name(const char *p1, const char *p2) \
    { char b1[PATH_MAX], b2[PATH_MAX]; REAL(name); return real_##name(fix(p1, b1), fix(p2, b2)); }

WRAP2(rename)
WRAP2(link)
WRAP2(symlink)
