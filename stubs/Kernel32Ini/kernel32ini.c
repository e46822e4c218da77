/*
 * Stand-in for the two Win32 profile functions of kernel32 that JCFrameworkUILib.Helpers.FileINI
 * calls (GetPrivateProfileString, WritePrivateProfileString), for Mono on Linux: reads and writes
 * real INI files ([section] then key=value lines). Mapped by the dllmap that JCFrameworkUILib.csproj writes beside JCFrameworkUILib.dll.
 * Section and key names compare without case, as on Windows; backslashes in paths become '/'.
 * Also LoadLibrary and FreeLibrary (QMedicalLib probes an optional DLL with them): the library is
 * loaded with dlopen, so a DLL that is not there gives a null handle, as on Windows.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <dlfcn.h>

typedef struct { char **lines; int count; } ini_t;

static char *fix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static void load(const char *path, ini_t *ini)
{
    char buffer[4096];
    char *fixed = fix_path(path);
    FILE *f = fopen(fixed, "r");
    ini->lines = NULL;
    ini->count = 0;
    free(fixed);
    if (!f) return;
    while (fgets(buffer, sizeof buffer, f)) {
        buffer[strcspn(buffer, "\r\n")] = 0;
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(buffer);
    }
    fclose(f);
}

static void release(ini_t *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

static const char *trim_start(const char *s) { while (isspace((unsigned char)*s)) s++; return s; }

/* Section name of a "[name]" line into out; 0 when the line is no section header. */
static int section_of(const char *line, char *out, size_t size)
{
    const char *s = trim_start(line), *end;
    if (*s != '[' || !(end = strchr(s, ']'))) return 0;
    snprintf(out, size, "%.*s", (int)(end - s - 1), s + 1);
    return 1;
}

/* Value of a "key=value" line when its key is key, else NULL. */
static const char *value_of(const char *line, const char *key)
{
    const char *s = trim_start(line), *eq = strchr(s, '=');
    size_t len;
    if (!eq || *s == ';') return NULL;
    len = eq - s;
    while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
    if (len != strlen(key) || strncasecmp(s, key, len) != 0) return NULL;
    return trim_start(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    ini_t ini;
    char name[1024];
    const char *found = NULL, *v;
    int i, in = 0, n;
    if (size <= 0) return 0;
    load(path, &ini);
    for (i = 0; i < ini.count && !found; i++) {
        if (section_of(ini.lines[i], name, sizeof name)) in = strcasecmp(name, section) == 0;
        else if (in && key && (v = value_of(ini.lines[i], key))) found = v;
    }
    snprintf(ret, size, "%s", found ? found : (def ? def : ""));
    n = (int)strlen(ret);
    release(&ini);
    return n;
}

/* Sets key=val in section (adding the section or key when absent); a NULL val removes the key,
 * a NULL key removes the whole section. Returns non-zero once the file is written. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    ini_t ini;
    char name[1024];
    int i, in = 0, done = 0;
    char *fixed;
    FILE *f;
    load(path, &ini);
    fixed = fix_path(path);
    f = fopen(fixed, "w");
    free(fixed);
    if (!f) { release(&ini); return 0; }
    for (i = 0; i < ini.count; i++) {
        const char *line = ini.lines[i];
        if (section_of(line, name, sizeof name)) {
            if (in && !done && key && val) { fprintf(f, "%s=%s\n", key, val); done = 1; }
            in = strcasecmp(name, section) == 0;
            if (in && !key) continue;
        } else if (in) {
            if (!key) continue;
            if (value_of(line, key)) {
                if (val && !done) fprintf(f, "%s=%s\n", key, val);
                done = 1;
                continue;
            }
        }
        fprintf(f, "%s\n", line);
    }
    if (key && val && !done) {
        if (!in) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, val);
    }
    fclose(f);
    release(&ini);
    return 1;
}

void *LoadLibrary(const char *name)
{
    return name ? dlopen(name, RTLD_LAZY) : NULL;
}

int FreeLibrary(void *handle)
{
    return handle && dlclose(handle) == 0;
}
