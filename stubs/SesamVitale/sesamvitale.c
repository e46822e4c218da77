/*
 * Stand-in for the SESAM-Vitale libraries and card reader that BeldaZo.Manager drives
 * (InteropSSV, InteropSRT, and kernel32's SetDllDirectory that they call first), for Mono on
 * Linux. A plain device stand-in: the libraries start and stop, the reader keeps a clock that can
 * be read and set (yyyyMMddHHmm), and no card is ever inserted and no CCAM table is installed, so
 * every card read, configuration read and table query answers STANDIN_NO_DEVICE. Built with gcc
 * and mapped by the dllmap that BeldaZo.Manager.csproj writes beside BeldaZo.Manager.dll.
 */
#include <stdio.h>
#include <string.h>
#include <time.h>

/* The stand-in's own answer for "no card, no reader configuration, no table". */
#define STANDIN_NO_DEVICE 0x0100
/* A date that is not yyyyMMddHHmm. */
#define STANDIN_BAD_DATE 0x0101

/* Offset of the reader's clock from the machine's, in seconds. */
static long reader_offset;

int SetDllDirectory(const char *path) { (void)path; return 1; }

unsigned short SSV_InitLIB2(const char *ini) { (void)ini; return 0; }
unsigned short SSV_TermLIB(void) { return 0; }
unsigned short SRT_InitLIB2(const char *ini) { (void)ini; return 0; }
unsigned short SRT_TermLIB(void) { return 0; }

unsigned short SSV_LireDateLecteur(const char *reader, char *date)
{
    time_t now = time(NULL) + reader_offset;
    struct tm t;
    (void)reader;
    localtime_r(&now, &t);
    strftime(date, 13, "%Y%m%d%H%M", &t);
    return 0;
}

unsigned short SSV_MajDateLecteur(const char *reader, const char *date)
{
    struct tm t;
    (void)reader;
    memset(&t, 0, sizeof t);
    if (date == NULL || strlen(date) != 12
        || sscanf(date, "%4d%2d%2d%2d%2d", &t.tm_year, &t.tm_mon, &t.tm_mday, &t.tm_hour, &t.tm_min) != 5)
        return STANDIN_BAD_DATE;
    t.tm_year -= 1900;
    t.tm_mon -= 1;
    t.tm_isdst = -1;
    reader_offset = (long)(mktime(&t) - time(NULL));
    return 0;
}

static unsigned short no_device(void **out, int *size)
{
    static char empty[1];
    *out = empty;
    *size = 0;
    return STANDIN_NO_DEVICE;
}

unsigned short SSV_LireConfig(void **out, int *size) { return no_device(out, size); }

unsigned short SSV_LireCartePS(const char *ps, const char *reader, const char *code, void **out, int *size)
{
    (void)ps; (void)reader; (void)code;
    return no_device(out, size);
}

unsigned short SSV_LireDroitsVitale(const char *ps, const char *reader, const char *code, const char *date, void **out, int *size)
{
    (void)ps; (void)reader; (void)code; (void)date;
    return no_device(out, size);
}

unsigned short SRT_LireVersion(void **out, int *size) { return no_device(out, size); }

unsigned short SRT_ConsulterDonnee(const char *id, const char *date, const void *in, int inSize, void **out, int *size)
{
    (void)id; (void)date; (void)in; (void)inSize;
    return no_device(out, size);
}
