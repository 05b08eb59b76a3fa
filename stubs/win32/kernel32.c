/* kernel32.c - stand-in for the Windows kernel32.dll on Linux, used through Mono's dllmap.
 * Provides the INI-file calls GetPrivateProfileString / WritePrivateProfileString with Windows
 * behaviour, and GetCurrentThreadId. Strings are UTF-8 (Mono's "Ansi" on Linux). */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

/* An INI file split into lines without their line ends; buf owns the text. */
typedef struct { char *buf; char **line; int n, bom; } Ini;

static int blank(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\v' || c == '\f'; }
static char lower(char c) { return c >= 'A' && c <= 'Z' ? c + 32 : c; }
static int empty(const char *l) { while (blank(*l)) l++; return !*l; }

/* Trims blanks from both ends of s[0..*n) and returns the new start. */
static const char *trim(const char *s, size_t *n)
{
    while (*n && blank(*s)) s++, (*n)--;
    while (*n && blank(s[*n - 1])) (*n)--;
    return s;
}

/* a[0..n) equals name (trimmed), ASCII case ignored. */
static int same(const char *a, size_t n, const char *name)
{
    size_t m = strlen(name), i;
    name = trim(name, &m);
    if (m != n) return 0;
    for (i = 0; i < n && lower(a[i]) == lower(name[i]); i++);
    return i == n;
}

/* Windows paths use '\' as separator. Caller frees. */
static char *unixpath(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* Loads the file; a missing or unreadable file loads as empty. */
static void load(Ini *f, const char *path)
{
    char *p = unixpath(path), *s, *end, *nl;
    FILE *fp = fopen(p, "rb");
    long len = 0;
    free(p);
    memset(f, 0, sizeof *f);
    if (fp && fseek(fp, 0, SEEK_END) == 0 && (len = ftell(fp)) > 0) {
        rewind(fp);
        f->buf = malloc(len + 1);
        len = fread(f->buf, 1, len, fp);
    }
    if (fp) fclose(fp);
    if (!f->buf) return;
    s = f->buf, end = f->buf + len;
    if (len >= 3 && !memcmp(s, "\xEF\xBB\xBF", 3)) s += 3, f->bom = 1;   /* UTF-8 BOM, kept on write */
    for (; s < end; s = nl + 1) {
        if (!(nl = memchr(s, '\n', end - s))) nl = end;
        *nl = 0;
        if (nl > s && nl[-1] == '\r') nl[-1] = 0;
        f->line = realloc(f->line, (f->n + 1) * sizeof *f->line);
        f->line[f->n++] = s;
    }
}

static void unload(Ini *f) { free(f->buf); free(f->line); }

/* "[name]" line: returns 1 with the trimmed name. */
static int header(const char *l, const char **name, size_t *n)
{
    size_t len = strlen(l);
    const char *e;
    l = trim(l, &len);
    if (len < 2 || l[0] != '[' || !(e = memchr(l, ']', len))) return 0;
    *n = e - l - 1, *name = trim(l + 1, n);
    return 1;
}

/* "key=value" line: returns 1 with trimmed key and value. Comments (';') give 0. */
static int pair(const char *l, const char **k, size_t *kn, const char **v, size_t *vn)
{
    const char *eq = strchr(l, '=');
    size_t n = strlen(l);
    if (!eq || *trim(l, &n) == ';') return 0;
    *kn = eq - l, *k = trim(l, kn);
    *vn = strlen(eq + 1), *v = trim(eq + 1, vn);
    return 1;
}

/* Finds the first section named sec: line *s is its header, *e the line after its end. */
static int find_section(Ini *f, const char *sec, int *s, int *e)
{
    const char *nm;
    size_t n;
    int i;
    for (i = 0; i < f->n && !(header(f->line[i], &nm, &n) && same(nm, n, sec)); i++);
    if (i == f->n) return 0;
    for (*s = i++; i < f->n && !header(f->line[i], &nm, &n); i++);
    *e = i;
    return 1;
}

/* Line index of key within section lines (s, e), or -1; on a match v, vn receive the value. */
static int find_key(Ini *f, int s, int e, const char *key, const char **v, size_t *vn)
{
    const char *k, *kv;
    size_t kn, kvn;
    for (int i = s + 1; i < e; i++)
        if (pair(f->line[i], &k, &kn, &kv, &kvn) && same(k, kn, key)) return *v = kv, *vn = kvn, i;
    return -1;
}

int GetPrivateProfileString(const char *sec, const char *key, const char *def,
                            char *out, int size, const char *path)
{
    const char *v = def ? def : "";
    size_t n = strlen(v);
    int s, e;
    Ini f = {0};
    if (!out || size <= 0) return 0;
    if (!sec || !key) v = "", n = 0;               /* name listing: not supported */
    else if (path) {
        load(&f, path);
        if (find_section(&f, sec, &s, &e) && find_key(&f, s, e, key, &v, &n) >= 0
            && n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0])
            v++, n -= 2;                           /* strip matching quotes */
    }
    if (n >= (size_t)size)                         /* cut to fit, not inside a UTF-8 character */
        for (n = size - 1; n > 0 && ((unsigned char)v[n] & 0xC0) == 0x80; n--);
    memcpy(out, v, n);
    out[n] = 0;
    unload(&f);
    return (int)n;
}

/* Rewrites the file: lines before a, the new lines ([hdr], key=val), then lines from b on. */
static int save(Ini *f, const char *path, int a, int b, const char *hdr, const char *key, const char *val)
{
    char *p = unixpath(path);
    FILE *fp = fopen(p, "wb");
    free(p);
    if (!fp) return 0;
    if (f->bom) fputs("\xEF\xBB\xBF", fp);
    for (int i = 0; i <= f->n; i++) {
        if (i == a && hdr) fprintf(fp, "[%s]\r\n", hdr);
        if (i == a && val) fprintf(fp, "%s=%s\r\n", key, val);
        if (i < f->n && (i < a || i >= b)) fprintf(fp, "%s\r\n", f->line[i]);
    }
    return fclose(fp) == 0;
}

int64_t WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *path)
{
    Ini f;
    const char *v, *hdr = NULL;
    size_t vn;
    int s, e, a, b, ok = 1;
    if (!sec || !path) return 0;
    if (!key) val = NULL;
    load(&f, path);
    if (!find_section(&f, sec, &s, &e)) a = b = f.n, hdr = val ? sec : NULL;  /* new section at end */
    else if (!key) a = s, b = e;                                              /* delete section */
    else if ((a = find_key(&f, s, e, key, &v, &vn)) >= 0) b = a + 1;          /* replace/delete key */
    else {                                                   /* new key before trailing blank lines */
        for (a = e; a > s + 1 && empty(f.line[a - 1]); a--);
        b = a;
    }
    if (a < b || val) ok = save(&f, path, a, b, hdr, key, val);
    unload(&f);
    return ok;
}

int GetCurrentThreadId(void) { return (int)syscall(SYS_gettid); }
