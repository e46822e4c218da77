/*
 * Stand-in for the Btrieve record engine JWBtrdll.dll (not available here).
 *
 * A small native library that CaldelixNetLib.Interop.InteropBtrieve calls by ordinal
 * (#1 caldelixCall, #5 caldelixInit, #6 caldelixStop; mapped for Mono by
 * CaldelixNetLib.dll.config). It really keeps records in files: each data file holds a
 * header with the key specs given at create and the records; every change is written back
 * to the file at once. Keys honour their segments (position, length, type, descending),
 * duplicates or not, null keys, and ascending order with duplicates in insertion order.
 * It answers the operations CaldelixFileBase uses with the engine status codes the code
 * tests (0 ok, 3 not open, 4 key not found, 5 duplicate, 8 no position, 9 end of file,
 * 12 file not found, 22 data buffer too short, 30 not an engine file, 59 file exists,
 * 1016 engine already started). Begin, end and abort transaction: an abort puts back the
 * files changed since the begin.
 * Own code written from the callers in CaldelixNetLib; not the vendor's engine.
 * Built by CaldelixNetLib.csproj before it compiles (gcc -O2 -Wall -fPIC -shared -o
 * libjwbtrdll.so jwbtrdll.c) and copied beside CaldelixNetLib.dll.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>
#include <dirent.h>
#include <unistd.h>

#define MAGIC "CLDXBTR1"
#define POS_MAGIC 0x58444c43u /* "CLDX" in the position block */
#define MAXSEG 119
#define MAXKEY 24
#define MAXHANDLE 512
#define MAXKEYLEN 255

/* key flags */
#define KF_DUP 0x0001
#define KF_MOD 0x0002
#define KF_BIN 0x0004
#define KF_NULL 0x0008
#define KF_SEG 0x0010
#define KF_DESC 0x0040
#define KF_MANUAL 0x0080 /* the key takes the number given in the segment */
#define KF_EXT 0x0100
#define KF_NOCASE 0x0400

/* status codes */
enum { ST_OK = 0, ST_BADOP = 1, ST_IO = 2, ST_NOTOPEN = 3, ST_NOTFOUND = 4, ST_DUP = 5,
       ST_BADKEYNUM = 6, ST_NOPOS = 8, ST_EOF = 9, ST_MODKEY = 10, ST_BADNAME = 11,
       ST_FILENOTFOUND = 12, ST_RECMGR = 20, ST_KEYBUF = 21, ST_DATALEN = 22, ST_CREATEIO = 25,
       ST_NUMKEYS = 26, ST_KEYPOS = 27, ST_RECLEN = 28, ST_KEYLEN = 29, ST_NOTBTR = 30,
       ST_TXN_ACTIVE = 37, ST_END_TXN = 39, ST_EXISTS = 59, ST_ALREADY_INIT = 1016 };

typedef struct { uint16_t pos, len, flags; uint8_t type, nullv; int keyno; uint8_t raw[16]; } Seg;
typedef struct { int first, nsegs, len; uint16_t flags; int *order; int norder; } Key;
typedef struct { uint32_t id, len; unsigned char *data; } Rec;
typedef struct DFile {
    char path[1024];
    int refs;
    int16_t reclen, pagesize, fflags;
    Seg segs[MAXSEG]; int nsegs;
    Key keys[MAXKEY]; int nkeys;
    Rec *recs; int nrec, caprec;
    uint32_t nextid;
    int dirty; /* indexes to rebuild */
    struct DFile *next;
} DFile;
typedef struct { DFile *f; int used; int valid; int keyno; uint32_t id; unsigned char key[MAXKEYLEN + 1]; } Handle;

static DFile *files;
static Handle handles[MAXHANDLE];
static int started;
static int stopped; /* stopped after a start: the next call loads the engine again */

/* ---------- file names: Windows paths, case-insensitive names ---------- */
static void fix_path(const char *in, char *out, size_t n)
{
    size_t i;
    for (i = 0; in[i] && i < n - 1; i++) out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = 0;
    while (i > 0 && out[i - 1] == ' ') out[--i] = 0;
    if (access(out, F_OK) == 0) return;
    /* look for the last component whatever its case */
    char dir[1024]; const char *slash = strrchr(out, '/');
    const char *base = slash ? slash + 1 : out;
    if (slash) { size_t l = (size_t)(slash - out); memcpy(dir, out, l); dir[l] = 0; if (!l) strcpy(dir, "/"); }
    else strcpy(dir, ".");
    DIR *d = opendir(dir);
    if (!d) return;
    struct dirent *e;
    while ((e = readdir(d)) != NULL)
        if (strcasecmp(e->d_name, base) == 0) {
            if (slash) snprintf(out, n, "%s/%s", strcmp(dir, "/") ? dir : "", e->d_name);
            else snprintf(out, n, "%s", e->d_name);
            break;
        }
    closedir(d);
}

/* ---------- keys ---------- */
static uint64_t uval(const unsigned char *p, int len)
{
    uint64_t v = 0;
    for (int i = len - 1; i >= 0; i--) v = (v << 8) | p[i];
    return v;
}

static int64_t sval(const unsigned char *p, int len)
{
    uint64_t v = uval(p, len);
    if (len < 8 && len > 0 && (v >> (len * 8 - 1)) & 1) v |= ~((uint64_t)0) << (len * 8);
    return (int64_t)v;
}

static int cmp_seg(const Seg *s, const unsigned char *a, const unsigned char *b)
{
    int len = s->len, r = 0;
    int type = s->type ? s->type : ((s->flags & KF_BIN) ? 14 : 0);
    switch (type) {
    case 1: case 15: /* integer, autoincrement */
        if (len == 1 || len == 2 || len == 4 || len == 8) { int64_t x = sval(a, len), y = sval(b, len); r = x < y ? -1 : x > y; break; }
        r = memcmp(a, b, len); break;
    case 2: case 9: /* float */
        if (len == 4) { float x, y; memcpy(&x, a, 4); memcpy(&y, b, 4); r = x < y ? -1 : x > y; break; }
        if (len == 8) { double x, y; memcpy(&x, a, 8); memcpy(&y, b, 8); r = x < y ? -1 : x > y; break; }
        r = memcmp(a, b, len); break;
    case 3: /* date: day, month, year(2) */
        if (len == 4) { long x = (long)uval(a + 2, 2) * 10000 + a[1] * 100 + a[0], y = (long)uval(b + 2, 2) * 10000 + b[1] * 100 + b[0]; r = x < y ? -1 : x > y; break; }
        r = memcmp(a, b, len); break;
    case 4: case 7: case 14: /* time, logical, unsigned binary: little-endian unsigned */
        for (int i = len - 1; i >= 0 && !r; i--) r = a[i] < b[i] ? -1 : a[i] > b[i];
        break;
    case 10: { /* lstring */
        int la = a[0] < len ? a[0] : len - 1, lb = b[0] < len ? b[0] : len - 1;
        int m = la < lb ? la : lb;
        r = (s->flags & KF_NOCASE) ? strncasecmp((const char *)a + 1, (const char *)b + 1, m) : memcmp(a + 1, b + 1, m);
        if (!r) r = la < lb ? -1 : la > lb;
        break; }
    case 11: /* zstring */
        r = (s->flags & KF_NOCASE) ? strncasecmp((const char *)a, (const char *)b, len) : strncmp((const char *)a, (const char *)b, len);
        break;
    default: /* string and the rest: byte order */
        if (s->flags & KF_NOCASE) { for (int i = 0; i < len && !r; i++) { int x = a[i] >= 'a' && a[i] <= 'z' ? a[i] - 32 : a[i], y = b[i] >= 'a' && b[i] <= 'z' ? b[i] - 32 : b[i]; r = x < y ? -1 : x > y; } }
        else r = memcmp(a, b, len);
        break;
    }
    if (r) r = r < 0 ? -1 : 1;
    return (s->flags & KF_DESC) ? -r : r;
}

static int cmp_key(const DFile *f, int k, const unsigned char *a, const unsigned char *b)
{
    const Key *key = &f->keys[k];
    int off = 0;
    for (int i = 0; i < key->nsegs; i++) {
        const Seg *s = &f->segs[key->first + i];
        int r = cmp_seg(s, a + off, b + off);
        if (r) return r;
        off += s->len;
    }
    return 0;
}

static void extract_key(const DFile *f, int k, const Rec *r, unsigned char *out)
{
    const Key *key = &f->keys[k];
    int off = 0;
    memset(out, 0, MAXKEYLEN + 1);
    for (int i = 0; i < key->nsegs; i++) {
        const Seg *s = &f->segs[key->first + i];
        for (int j = 0; j < s->len && off + j <= MAXKEYLEN; j++) {
            uint32_t p = (uint32_t)s->pos - 1 + j;
            out[off + j] = p < r->len ? r->data[p] : 0;
        }
        off += s->len;
    }
}

static int key_is_null(const DFile *f, int k, const unsigned char *kv)
{
    const Key *key = &f->keys[k];
    if (!(key->flags & KF_NULL)) return 0;
    int off = 0;
    for (int i = 0; i < key->nsegs; i++) {
        const Seg *s = &f->segs[key->first + i];
        for (int j = 0; j < s->len; j++) if (kv[off + j] != s->nullv) return 0;
        off += s->len;
    }
    return 1;
}

/* sorted index of a key: record slots ordered by key value, then by id (insertion order) */
static const DFile *sort_f; static int sort_k;
static int cmp_slots(const void *pa, const void *pb)
{
    unsigned char ka[MAXKEYLEN + 1], kb[MAXKEYLEN + 1];
    const Rec *a = &sort_f->recs[*(const int *)pa], *b = &sort_f->recs[*(const int *)pb];
    extract_key(sort_f, sort_k, a, ka); extract_key(sort_f, sort_k, b, kb);
    int r = cmp_key(sort_f, sort_k, ka, kb);
    if (r) return r;
    return a->id < b->id ? -1 : a->id > b->id;
}

static void build_indexes(DFile *f)
{
    if (!f->dirty) return;
    for (int k = 0; k < f->nkeys; k++) {
        Key *key = &f->keys[k];
        free(key->order);
        key->order = malloc(sizeof(int) * (f->nrec + 1));
        key->norder = 0;
        for (int i = 0; i < f->nrec; i++) {
            unsigned char kv[MAXKEYLEN + 1];
            extract_key(f, k, &f->recs[i], kv);
            if (!key_is_null(f, k, kv)) key->order[key->norder++] = i;
        }
        sort_f = f; sort_k = k;
        qsort(key->order, key->norder, sizeof(int), cmp_slots);
    }
    f->dirty = 0;
}

/* first index entry whose (key,id) is >= (kv,id) (strict: >) */
static int lower_bound(DFile *f, int k, const unsigned char *kv, uint32_t id, int use_id, int strict)
{
    Key *key = &f->keys[k];
    int lo = 0, hi = key->norder;
    while (lo < hi) {
        int mid = (lo + hi) / 2;
        unsigned char km[MAXKEYLEN + 1];
        const Rec *r = &f->recs[key->order[mid]];
        extract_key(f, k, r, km);
        int c = cmp_key(f, k, km, kv);
        if (!c && use_id) c = r->id < id ? -1 : r->id > id;
        if (c < 0 || (strict && c == 0)) lo = mid + 1; else hi = mid;
    }
    return lo;
}

static int find_slot(DFile *f, uint32_t id)
{
    for (int i = 0; i < f->nrec; i++) if (f->recs[i].id == id) return i;
    return -1;
}

/* ---------- storage ---------- */
static int save_file(DFile *f)
{
    char tmp[1100];
    snprintf(tmp, sizeof tmp, "%s.tmp", f->path);
    FILE *fp = fopen(tmp, "wb");
    if (!fp) return ST_IO;
    uint32_t n;
    fwrite(MAGIC, 1, 8, fp);
    fwrite(&f->reclen, 2, 1, fp); fwrite(&f->pagesize, 2, 1, fp); fwrite(&f->fflags, 2, 1, fp);
    fwrite(&f->nextid, 4, 1, fp);
    n = (uint32_t)f->nkeys; fwrite(&n, 4, 1, fp);
    n = (uint32_t)f->nsegs; fwrite(&n, 4, 1, fp);
    for (int i = 0; i < f->nsegs; i++) fwrite(f->segs[i].raw, 1, 16, fp);
    n = (uint32_t)f->nrec; fwrite(&n, 4, 1, fp);
    for (int i = 0; i < f->nrec; i++) {
        fwrite(&f->recs[i].id, 4, 1, fp); fwrite(&f->recs[i].len, 4, 1, fp);
        fwrite(f->recs[i].data, 1, f->recs[i].len, fp);
    }
    int bad = ferror(fp);
    if (fclose(fp) || bad || rename(tmp, f->path)) { unlink(tmp); return ST_IO; }
    return ST_OK;
}

static void set_seg(Seg *s, const unsigned char *raw, int keyno)
{
    memcpy(s->raw, raw, 16);
    s->raw[14] = (unsigned char)keyno; /* key number of the segment, as the file info reports it */
    s->pos = (uint16_t)uval(raw, 2); s->len = (uint16_t)uval(raw + 2, 2); s->flags = (uint16_t)uval(raw + 4, 2);
    s->type = raw[10]; s->nullv = raw[11]; s->keyno = keyno;
}

/* adds the key made of the segment specs at raw (segments chained by the segment flag) */
static int add_key(DFile *f, const unsigned char *raw, int avail, int *used)
{
    if (f->nkeys >= MAXKEY) return ST_NUMKEYS;
    int k = f->nkeys, n = 0, len = 0;
    do {
        if (n >= avail || f->nsegs + n >= MAXSEG) return ST_NUMKEYS;
        Seg *s = &f->segs[f->nsegs + n];
        set_seg(s, raw + 16 * n, k);
        if (s->len < 1 || s->len > MAXKEYLEN) return ST_KEYLEN;
        if (s->pos < 1 || (f->reclen > 0 && s->pos + s->len - 1 > 32767)) return ST_KEYPOS;
        len += s->len;
        n++;
    } while (f->segs[f->nsegs + n - 1].flags & KF_SEG);
    if (len > MAXKEYLEN) return ST_KEYLEN;
    Key *key = &f->keys[k];
    key->first = f->nsegs; key->nsegs = n; key->len = len; key->flags = f->segs[f->nsegs].flags;
    key->order = NULL; key->norder = 0;
    f->nsegs += n; f->nkeys++;
    if (used) *used = n;
    f->dirty = 1;
    return ST_OK;
}

static int load_file(const char *path, DFile **out)
{
    FILE *fp = fopen(path, "rb");
    if (!fp) return ST_FILENOTFOUND;
    char magic[8];
    DFile *f = calloc(1, sizeof(DFile));
    uint32_t nk, ns, nr;
    if (fread(magic, 1, 8, fp) != 8 || memcmp(magic, MAGIC, 8)) { fclose(fp); free(f); return ST_NOTBTR; }
    snprintf(f->path, sizeof f->path, "%s", path);
    int ok = fread(&f->reclen, 2, 1, fp) && fread(&f->pagesize, 2, 1, fp) && fread(&f->fflags, 2, 1, fp)
          && fread(&f->nextid, 4, 1, fp) && fread(&nk, 4, 1, fp) && fread(&ns, 4, 1, fp) && ns <= MAXSEG;
    unsigned char raw[16 * MAXSEG];
    if (ok) ok = fread(raw, 16, ns, fp) == ns;
    for (uint32_t i = 0; ok && i < ns;) { int used = 0; if (add_key(f, raw + 16 * i, (int)(ns - i), &used)) ok = 0; i += (uint32_t)used; }
    if (ok) ok = fread(&nr, 4, 1, fp) == 1;
    if (ok) { f->caprec = (int)nr + 16; f->recs = calloc((size_t)f->caprec, sizeof(Rec)); }
    for (uint32_t i = 0; ok && i < nr; i++) {
        Rec *r = &f->recs[i];
        ok = fread(&r->id, 4, 1, fp) && fread(&r->len, 4, 1, fp);
        if (ok) { r->data = malloc(r->len + 1); ok = fread(r->data, 1, r->len, fp) == r->len; }
        f->nrec++;
    }
    fclose(fp);
    if (!ok) { for (int i = 0; i < f->nrec; i++) free(f->recs[i].data); free(f->recs); free(f); return ST_NOTBTR; }
    f->dirty = 1;
    *out = f;
    return ST_OK;
}

static void free_file(DFile *f)
{
    for (int i = 0; i < f->nrec; i++) free(f->recs[i].data);
    for (int k = 0; k < f->nkeys; k++) free(f->keys[k].order);
    free(f->recs); free(f);
}

static void release_file(DFile *f)
{
    if (--f->refs > 0) return;
    for (DFile **p = &files; *p; p = &(*p)->next) if (*p == f) { *p = f->next; break; }
    free_file(f);
}

/* ---------- handles (kept in the caller's 128-byte position block) ---------- */
static Handle *get_handle(void *posblk)
{
    if (!posblk) return NULL;
    uint32_t m, h;
    memcpy(&m, posblk, 4); memcpy(&h, (char *)posblk + 4, 4);
    if (m != POS_MAGIC || h >= MAXHANDLE || !handles[h].used) return NULL;
    return &handles[h];
}

static void set_position(Handle *h, int keyno, const Rec *r)
{
    h->valid = 1; h->id = r->id; h->keyno = keyno;
    if (keyno >= 0 && keyno < h->f->nkeys) extract_key(h->f, keyno, r, h->key);
}

/* copies a record to the caller: data buffer, its length, and the key value to the key buffer */
static int give_record(Handle *h, int keyno, const Rec *r, unsigned char *data, int32_t *datalen, unsigned char *keybuf)
{
    set_position(h, keyno, r);
    if (keybuf && keyno >= 0 && keyno < h->f->nkeys) memcpy(keybuf, h->key, h->f->keys[keyno].len);
    if (!data || !datalen) return ST_OK;
    if ((uint32_t)*datalen < r->len) { memcpy(data, r->data, (size_t)*datalen); return ST_DATALEN; }
    memcpy(data, r->data, r->len);
    *datalen = (int32_t)r->len;
    return ST_OK;
}

static int check_unique(DFile *f, const Rec *r, uint32_t skip_id)
{
    for (int k = 0; k < f->nkeys; k++) {
        if (f->keys[k].flags & KF_DUP) continue;
        unsigned char kv[MAXKEYLEN + 1], ko[MAXKEYLEN + 1];
        extract_key(f, k, r, kv);
        if (key_is_null(f, k, kv)) continue;
        for (int i = 0; i < f->nrec; i++) {
            if (f->recs[i].id == skip_id) continue;
            extract_key(f, k, &f->recs[i], ko);
            if (!cmp_key(f, k, kv, ko)) return ST_DUP;
        }
    }
    return ST_OK;
}

/* autoincrement segments (type 15) set to zero get the highest value plus one */
static void autoinc(DFile *f, Rec *r)
{
    for (int i = 0; i < f->nsegs; i++) {
        Seg *s = &f->segs[i];
        if (!(s->flags & KF_EXT) || s->type != 15 || s->pos - 1 + s->len > (int)r->len || s->len > 8) continue;
        if (sval(r->data + s->pos - 1, s->len)) continue;
        int64_t max = 0;
        for (int j = 0; j < f->nrec; j++)
            if (f->recs[j].len >= (uint32_t)(s->pos - 1 + s->len)) { int64_t v = sval(f->recs[j].data + s->pos - 1, s->len); if (v > max) max = v; }
        max++;
        for (int b = 0; b < s->len; b++) r->data[s->pos - 1 + b] = (unsigned char)(max >> (8 * b));
    }
}

static uint32_t stored_len(DFile *f, int32_t datalen)
{
    /* fixed-length files keep their record length; longer buffers are cut to it */
    if (f->reclen > 0 && !(f->fflags & 1) && datalen > f->reclen) return (uint32_t)f->reclen;
    return (uint32_t)datalen;
}

/* ---------- transactions: the files changed keep their content from before, for an abort ---------- */
typedef struct Undo { char path[1024]; unsigned char *bytes; long len; struct Undo *next; } Undo;
static int in_txn;
static Undo *undo;

static void txn_note(DFile *f)
{
    if (!in_txn) return;
    for (Undo *u = undo; u; u = u->next) if (!strcmp(u->path, f->path)) return;
    Undo *u = calloc(1, sizeof(Undo));
    snprintf(u->path, sizeof u->path, "%s", f->path);
    FILE *fp = fopen(f->path, "rb");
    if (fp) {
        fseek(fp, 0, SEEK_END); u->len = ftell(fp); fseek(fp, 0, SEEK_SET);
        u->bytes = malloc((size_t)u->len + 1);
        if (fread(u->bytes, 1, (size_t)u->len, fp) != (size_t)u->len) u->len = 0;
        fclose(fp);
    }
    u->next = undo; undo = u;
}

static int txn_end(int abort)
{
    if (!in_txn) return ST_END_TXN;
    while (undo) {
        Undo *u = undo;
        undo = u->next;
        if (abort && u->bytes) {
            FILE *fp = fopen(u->path, "wb");
            if (fp) { fwrite(u->bytes, 1, (size_t)u->len, fp); fclose(fp); }
            for (DFile *p = files; p; p = p->next) {
                DFile *nf;
                if (strcmp(p->path, u->path) || load_file(u->path, &nf)) continue;
                int refs = p->refs; DFile *next = p->next;
                for (int i = 0; i < p->nrec; i++) free(p->recs[i].data);
                for (int k = 0; k < p->nkeys; k++) free(p->keys[k].order);
                free(p->recs);
                *p = *nf;
                p->refs = refs; p->next = next;
                free(nf);
            }
        }
        free(u->bytes); free(u);
    }
    in_txn = 0;
    return ST_OK;
}

/* ---------- operations ---------- */
static int op_create(unsigned char *data, int32_t *datalen, const char *name, int keyno)
{
    char path[1024];
    if (!name || !*name) return ST_BADNAME;
    if (!data || !datalen || *datalen < 16) return ST_DATALEN;
    fix_path(name, path, sizeof path);
    if ((signed char)keyno == -1 && access(path, F_OK) == 0) return ST_EXISTS;
    DFile *f = calloc(1, sizeof(DFile));
    snprintf(f->path, sizeof f->path, "%s", path);
    f->reclen = (int16_t)uval(data, 2); f->pagesize = (int16_t)uval(data + 2, 2);
    f->fflags = (int16_t)uval(data + 10, 2);
    f->nextid = 1;
    int nkeys = data[4], avail = (*datalen - 16) / 16, at = 0, st = ST_OK;
    if (f->reclen < 4) st = ST_RECLEN;
    if (!st && nkeys > MAXKEY) st = ST_NUMKEYS;
    for (int k = 0; !st && k < nkeys; k++) { int used = 0; st = add_key(f, data + 16 + 16 * at, avail - at, &used); at += used; }
    if (!st) {
        for (int i = 0; i < f->nsegs; i++) if (f->segs[i].pos - 1 + f->segs[i].len > f->reclen) st = ST_KEYPOS;
    }
    if (!st) st = save_file(f) ? ST_CREATEIO : ST_OK;
    free_file(f);
    return st;
}

static int op_open(void *posblk, const char *name)
{
    char path[1024];
    if (!posblk) return ST_RECMGR;
    if (!name || !*name) return ST_BADNAME;
    fix_path(name, path, sizeof path);
    DFile *f = NULL;
    for (DFile *p = files; p; p = p->next) if (!strcmp(p->path, path)) { f = p; break; }
    if (!f) {
        int st = load_file(path, &f);
        if (st) return st;
        f->next = files; files = f;
    }
    int h;
    for (h = 0; h < MAXHANDLE && handles[h].used; h++) ;
    if (h == MAXHANDLE) return 87;
    f->refs++;
    memset(&handles[h], 0, sizeof(Handle));
    handles[h].used = 1; handles[h].f = f; handles[h].keyno = -1;
    uint32_t m = POS_MAGIC, hh = (uint32_t)h;
    memcpy(posblk, &m, 4); memcpy((char *)posblk + 4, &hh, 4);
    return ST_OK;
}

static int op_stat(Handle *h, unsigned char *data, int32_t *datalen)
{
    DFile *f = h->f;
    int32_t need = 16 + 16 * f->nsegs;
    if (!data || !datalen || *datalen < need) return ST_DATALEN;
    memset(data, 0, (size_t)need);
    memcpy(data, &f->reclen, 2); memcpy(data + 2, &f->pagesize, 2);
    data[4] = (unsigned char)f->nkeys; data[5] = 0x60;
    uint32_t n = (uint32_t)f->nrec; memcpy(data + 6, &n, 4);
    memcpy(data + 10, &f->fflags, 2);
    for (int i = 0; i < f->nsegs; i++) memcpy(data + 16 + 16 * i, f->segs[i].raw, 16);
    *datalen = need;
    return ST_OK;
}

static int op_get(Handle *h, int op, int keyno, unsigned char *data, int32_t *datalen, unsigned char *keybuf)
{
    DFile *f = h->f;
    if (keyno < 0 || keyno >= f->nkeys) return ST_BADKEYNUM;
    build_indexes(f);
    Key *key = &f->keys[keyno];
    unsigned char kv[MAXKEYLEN + 1];
    int at = -1;
    if (op == 5 || op == 8 || op == 9 || op == 10 || op == 11) {
        if (!keybuf) return ST_KEYBUF;
        memset(kv, 0, sizeof kv);
        memcpy(kv, keybuf, (size_t)key->len);
    }
    switch (op) {
    case 5: /* get equal */
        at = lower_bound(f, keyno, kv, 0, 0, 0);
        if (at < key->norder) { unsigned char km[MAXKEYLEN + 1]; extract_key(f, keyno, &f->recs[key->order[at]], km); if (cmp_key(f, keyno, km, kv)) at = -1; }
        else at = -1;
        if (at < 0) { h->valid = 0; return ST_NOTFOUND; }
        break;
    case 8: at = lower_bound(f, keyno, kv, 0, 0, 1); break;           /* greater */
    case 9: at = lower_bound(f, keyno, kv, 0, 0, 0); break;           /* greater or equal */
    case 10: at = lower_bound(f, keyno, kv, 0, 0, 0) - 1; break;      /* less */
    case 11: at = lower_bound(f, keyno, kv, 0, 0, 1) - 1; break;      /* less or equal */
    case 12: at = 0; break;                                           /* lowest */
    case 13: at = key->norder - 1; break;                             /* highest */
    case 6: case 7: {                                                 /* next, previous */
        if (!h->valid) return ST_NOPOS;
        unsigned char cur[MAXKEYLEN + 1];
        if (h->keyno == keyno) memcpy(cur, h->key, sizeof cur);
        else { int s = find_slot(f, h->id); if (s < 0) return ST_NOPOS; extract_key(f, keyno, &f->recs[s], cur); }
        at = op == 6 ? lower_bound(f, keyno, cur, h->id, 1, 1) : lower_bound(f, keyno, cur, h->id, 1, 0) - 1;
        if (at < 0 || at >= key->norder) return ST_EOF;
        break; }
    }
    if (at < 0 || at >= key->norder) { if (op != 6 && op != 7) h->valid = 0; return ST_EOF; }
    return give_record(h, keyno, &f->recs[key->order[at]], data, datalen, keybuf);
}

static int op_step(Handle *h, int op, unsigned char *data, int32_t *datalen)
{
    DFile *f = h->f;
    int best = -1;
    for (int i = 0; i < f->nrec; i++) {
        uint32_t id = f->recs[i].id;
        int better = best < 0 || (op == 33 || op == 24 ? id < f->recs[best].id : id > f->recs[best].id);
        if (op == 24 && (!h->valid || id <= h->id)) continue;
        if (op == 35 && (!h->valid || id >= h->id)) continue;
        if (better) best = i;
    }
    if ((op == 24 || op == 35) && !h->valid) return ST_NOPOS;
    if (best < 0) return ST_EOF;
    return give_record(h, h->keyno >= 0 && h->keyno < f->nkeys ? h->keyno : -1, &f->recs[best], data, datalen, NULL);
}

static int op_insert(Handle *h, int keyno, unsigned char *data, int32_t *datalen, unsigned char *keybuf)
{
    DFile *f = h->f;
    if (!data || !datalen || *datalen < 4) return ST_DATALEN;
    if (f->reclen > 0 && *datalen < f->reclen) return ST_DATALEN;
    Rec r;
    r.len = stored_len(f, *datalen);
    r.data = malloc(r.len + 1);
    memcpy(r.data, data, r.len);
    r.id = f->nextid;
    autoinc(f, &r);
    int st = check_unique(f, &r, 0);
    if (st) { free(r.data); return st; }
    if (f->nrec == f->caprec) { f->caprec = f->caprec * 2 + 16; f->recs = realloc(f->recs, sizeof(Rec) * (size_t)f->caprec); }
    txn_note(f);
    f->recs[f->nrec++] = r;
    f->nextid++;
    f->dirty = 1;
    memcpy(data, r.data, r.len); /* autoincrement values go back to the caller */
    if (save_file(f)) return ST_IO;
    int k = keyno >= 0 && keyno < f->nkeys ? keyno : -1;
    set_position(h, k, &r);
    if (keybuf && k >= 0) memcpy(keybuf, h->key, f->keys[k].len);
    return ST_OK;
}

static int op_update(Handle *h, int keyno, unsigned char *data, int32_t *datalen, unsigned char *keybuf)
{
    DFile *f = h->f;
    if (!h->valid) return ST_NOPOS;
    int s = find_slot(f, h->id);
    if (s < 0) return ST_NOPOS;
    if (!data || !datalen || *datalen < 4) return ST_DATALEN;
    if (f->reclen > 0 && *datalen < f->reclen) return ST_DATALEN;
    Rec r = f->recs[s];
    r.len = stored_len(f, *datalen);
    r.data = malloc(r.len + 1);
    memcpy(r.data, data, r.len);
    for (int k = 0; k < f->nkeys; k++) {
        if (f->keys[k].flags & KF_MOD) continue;
        unsigned char a[MAXKEYLEN + 1], b[MAXKEYLEN + 1];
        extract_key(f, k, &f->recs[s], a); extract_key(f, k, &r, b);
        if (cmp_key(f, k, a, b)) { free(r.data); return ST_MODKEY; }
    }
    int st = check_unique(f, &r, r.id);
    if (st) { free(r.data); return st; }
    txn_note(f);
    free(f->recs[s].data);
    f->recs[s] = r;
    f->dirty = 1;
    if (save_file(f)) return ST_IO;
    int k = keyno >= 0 && keyno < f->nkeys ? keyno : h->keyno;
    if (k >= 0 && k < f->nkeys) { set_position(h, k, &r); if (keybuf) memcpy(keybuf, h->key, f->keys[k].len); }
    return ST_OK;
}

static int op_delete(Handle *h)
{
    DFile *f = h->f;
    if (!h->valid) return ST_NOPOS;
    int s = find_slot(f, h->id);
    if (s < 0) return ST_NOPOS;
    txn_note(f);
    free(f->recs[s].data);
    memmove(&f->recs[s], &f->recs[s + 1], sizeof(Rec) * (size_t)(f->nrec - s - 1));
    f->nrec--;
    f->dirty = 1;
    /* the position stays where the record was, so get next reads the one after it */
    return save_file(f) ? ST_IO : ST_OK;
}

static int op_getpos(Handle *h, unsigned char *data, int32_t *datalen)
{
    if (!h->valid || find_slot(h->f, h->id) < 0) return ST_NOPOS;
    if (!data || !datalen || *datalen < 4) return ST_DATALEN;
    memcpy(data, &h->id, 4);
    *datalen = 4;
    return ST_OK;
}

static int op_getdirect(Handle *h, int keyno, unsigned char *data, int32_t *datalen, unsigned char *keybuf)
{
    uint32_t id;
    if (!data || !datalen || *datalen < 4) return ST_DATALEN;
    memcpy(&id, data, 4);
    int s = find_slot(h->f, id);
    if (s < 0) return 43; /* invalid record address */
    return give_record(h, keyno >= 0 && keyno < h->f->nkeys ? keyno : -1, &h->f->recs[s], data, datalen, keybuf);
}

static int op_create_index(Handle *h, unsigned char *data, int32_t *datalen)
{
    DFile *f = h->f;
    if (!data || !datalen || *datalen < 16) return ST_DATALEN;
    if ((uval(data + 4, 2) & KF_MANUAL) && data[14] < f->nkeys) return ST_BADKEYNUM; /* number in use */
    txn_note(f);
    int used = 0, st = add_key(f, data, *datalen / 16, &used);
    if (st) return st;
    build_indexes(f);
    /* a unique key cannot be added over duplicate values */
    Key *key = &f->keys[f->nkeys - 1];
    if (!(key->flags & KF_DUP))
        for (int i = 1; i < key->norder; i++) {
            unsigned char a[MAXKEYLEN + 1], b[MAXKEYLEN + 1];
            extract_key(f, f->nkeys - 1, &f->recs[key->order[i - 1]], a);
            extract_key(f, f->nkeys - 1, &f->recs[key->order[i]], b);
            if (!cmp_key(f, f->nkeys - 1, a, b)) { free(key->order); f->nsegs -= key->nsegs; f->nkeys--; return ST_DUP; }
        }
    return save_file(f) ? ST_IO : ST_OK;
}

short caldelixInit(const char *options)
{
    (void)options;
    if (started) return ST_ALREADY_INIT;
    started = 1;
    return ST_OK;
}

short caldelixStop(void)
{
    for (int h = 0; h < MAXHANDLE; h++)
        if (handles[h].used) { release_file(handles[h].f); handles[h].used = 0; }
    started = 0;
    stopped = 1;
    return ST_OK;
}

short caldelixCall(short operation, void *posblk, void *databuf, int32_t *datalen, void *keybuf, unsigned char keylen, unsigned char keynum)
{
    int op = operation % 100; /* lock biases (100..500) and the concurrent transaction bias (1000) */
    int keyno = (signed char)keynum;
    unsigned char *data = databuf, *key = keybuf;
    (void)keylen;
    switch (op) {
    case 26: /* version */
        if (!data || !datalen || *datalen < 5) return ST_DATALEN;
        data[0] = 9; data[1] = 0; data[2] = 5; data[3] = 0; data[4] = 'N';
        *datalen = 5;
        return ST_OK;
    case 25: return caldelixStop();
    case 28: case 27: return ST_OK; /* reset, unlock */
    case 19: /* begin transaction (the concurrent bias 1000 comes off above) */
        if (in_txn) return ST_TXN_ACTIVE;
        in_txn = 1;
        return ST_OK;
    case 20: return txn_end(0);
    case 21: return txn_end(1);
    }
    if (!started && stopped) started = 1; /* as the requester reloads a stopped engine */
    if (!started) return ST_RECMGR;
    if (op == 14) return op_create(data, datalen, (const char *)key, keyno);
    if (op == 0) return op_open(posblk, (const char *)key);
    Handle *h = get_handle(posblk);
    if (!h) return ST_NOTOPEN;
    switch (op) {
    case 1: /* close */
        release_file(h->f);
        memset(h, 0, sizeof(Handle));
        memset(posblk, 0, 8);
        return ST_OK;
    case 2: return op_insert(h, keyno, data, datalen, key);
    case 3: return op_update(h, keyno, data, datalen, key);
    case 4: return op_delete(h);
    case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12: case 13:
        return op_get(h, op, keyno, data, datalen, key);
    case 15: return op_stat(h, data, datalen);
    case 22: return op_getpos(h, data, datalen);
    case 23: return op_getdirect(h, keyno, data, datalen, key);
    case 24: case 33: case 34: case 35: return op_step(h, op, data, datalen);
    case 31: return op_create_index(h, data, datalen);
    }
    return ST_BADOP;
}
