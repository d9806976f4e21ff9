/* Stand-in for the "Microsoft Visual FoxPro Driver": free tables (.dbf with memo .fpt) and the SQL
   that AgendaSync sends: SELECT, INSERT, UPDATE, DELETE, CREATE TABLE, SET DELETED|EXCLUSIVE, PACK. */
#include "vfp.h"
#include <ctype.h>
#include <dirent.h>
#include <math.h>
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* ---------- values ---------- */
void val_free(Val *v) { if (v->type == V_STR) free(v->s); v->type = V_NULL; v->s = NULL; }
static Val vstr(const char *s, int len) { Val v = {V_STR}; v.s = malloc(len + 1); memcpy(v.s, s, len); v.s[len] = 0; return v; }
static Val vnum(double n, int dec) { Val v = {V_NUM}; v.n = n; v.dec = dec; return v; }
static Val vbool(int b) { Val v = {V_BOOL}; v.n = b != 0; return v; }
static Val vcopy(const Val *a) { Val v = *a; if (a->type == V_STR) v.s = strdup(a->s); return v; }

long ymd_to_jd(int y, int m, int d) {
    int a = (14 - m) / 12; long yy = y + 4800 - a; int mm = m + 12 * a - 3;
    return d + (153 * mm + 2) / 5 + 365 * yy + yy / 4 - yy / 100 + yy / 400 - 32045;
}
void jd_to_ymd(long jd, int *y, int *m, int *d) {
    long a = jd + 32044, b = (4 * a + 3) / 146097, c = a - 146097 * b / 4;
    long dd = (4 * c + 3) / 1461, e = c - 1461 * dd / 4, mm = (5 * e + 2) / 153;
    *d = e - (153 * mm + 2) / 5 + 1; *m = mm + 3 - 12 * (mm / 10); *y = 100 * b + dd - 4800 + mm / 10;
}

char *latin1_to_utf8(const char *s, int len) {
    char *o = malloc(len * 2 + 1), *p = o;
    for (int i = 0; i < len; i++) {
        unsigned char c = s[i];
        if (c < 0x80) *p++ = c; else { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0; return o;
}
char *utf8_to_latin1(const char *s) {
    char *o = malloc(strlen(s) + 1), *p = o;
    for (const unsigned char *q = (const unsigned char *)s; *q; q++) {
        if (*q < 0x80) *p++ = *q;
        else if ((*q & 0xE0) == 0xC0 && q[1]) { *p++ = ((*q & 0x1F) << 6) | (q[1] & 0x3F); q++; }
        else { *p++ = '?'; while ((q[1] & 0xC0) == 0x80) q++; }
    }
    *p = 0; return o;
}

char *val_text(const Val *v, int *len) {
    char buf[64]; int y, m, d;
    switch (v->type) {
    case V_STR: { char *o = latin1_to_utf8(v->s, strlen(v->s)); *len = strlen(o); return o; }
    case V_NUM: snprintf(buf, sizeof buf, "%.*f", v->dec, v->n); break;
    case V_BOOL: strcpy(buf, v->n ? "1" : "0"); break;
    case V_DATE: if (!v->jd) buf[0] = 0; else { jd_to_ymd(v->jd, &y, &m, &d); snprintf(buf, sizeof buf, "%04d-%02d-%02d", y, m, d); } break;
    case V_TIME: if (!v->jd) buf[0] = 0; else { jd_to_ymd(v->jd, &y, &m, &d);
        snprintf(buf, sizeof buf, "%04d-%02d-%02d %02ld:%02ld:%02ld", y, m, d, v->ms / 3600000, v->ms / 60000 % 60, v->ms / 1000 % 60); } break;
    default: buf[0] = 0;
    }
    *len = strlen(buf); return strdup(buf);
}

/* ---------- errors ---------- */
static Session *cur;
static int fail(const char *fmt, ...) {
    va_list ap; va_start(ap, fmt); vsnprintf(cur->err, sizeof cur->err, fmt, ap); va_end(ap); return -1;
}

/* ---------- paths: Windows separators, any letter case ---------- */
static void resolve(const char *in, char *out) {
    char tmp[4096]; snprintf(tmp, sizeof tmp, "%s", in);
    for (char *p = tmp; *p; p++) if (*p == '\\') *p = '/';
    out[0] = 0;
    char *save, *part = strtok_r(tmp, "/", &save);
    if (in[0] != '/' && in[0] != '\\') strcpy(out, ".");
    while (part) {
        char cand[4096]; struct stat st;
        snprintf(cand, sizeof cand, "%s/%s", out, part);
        if (stat(cand, &st) != 0) {
            DIR *d = opendir(out[0] ? out : "/");
            struct dirent *e;
            if (d) { while ((e = readdir(d))) if (!strcasecmp(e->d_name, part)) { snprintf(cand, sizeof cand, "%s/%s", out, e->d_name); break; } closedir(d); }
        }
        strcpy(out, cand);
        part = strtok_r(NULL, "/", &save);
    }
}

static void table_file(const char *name, char *out) {
    char p[4096];
    /* A full path names the file itself; anything else is inside SourceDB. */
    if (name[0] == '/') snprintf(p, sizeof p, "%s", name); else snprintf(p, sizeof p, "%s/%s", cur->sourcedb, name);
    const char *base = strrchr(p, '/'); const char *b2 = strrchr(p, '\\'); if (b2 > base) base = b2;
    if (!strchr(base ? base : p, '.')) strcat(p, ".dbf");
    resolve(p, out);
}

/* ---------- tables ---------- */
static unsigned rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned)p[3] << 24; }
static void wr32(unsigned char *p, unsigned v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }
static unsigned rdbe(const unsigned char *p) { return (unsigned)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }
static void wrbe(unsigned char *p, unsigned v) { p[0] = v >> 24; p[1] = v >> 16; p[2] = v >> 8; p[3] = v; }

static void memo_path(Table *t, char *out) {
    char p[4096]; strcpy(p, t->path); char *dot = strrchr(p, '.'); strcpy(dot, ".fpt"); resolve(p, out);
    if (access(out, F_OK) != 0) { strcpy(dot, ".FPT"); char o2[4096]; resolve(p, o2); if (access(o2, F_OK) == 0) strcpy(out, o2); }
}

static void table_close(Table *t) {
    if (t->f) fclose(t->f);
    if (t->memo) fclose(t->memo);
    free(t->fields); free(t->recs); free(t);
}

static Table *table_open(const char *name) {
    Table *t = calloc(1, sizeof *t);
    table_file(name, t->path);
    t->f = fopen(t->path, "r+b");
    if (!t->f) { fail("File '%s' does not exist.", name); free(t); return NULL; }
    unsigned char h[32];
    if (fread(h, 1, 32, t->f) != 32) { fail("Not a table: %s", name); table_close(t); return NULL; }
    t->nrec = rd32(h + 4); t->hdrlen = h[8] | h[9] << 8; t->reclen = h[10] | h[11] << 8;
    unsigned char fd[32];
    while (fread(fd, 1, 1, t->f) == 1 && fd[0] != 0x0D) {
        if (fread(fd + 1, 1, 31, t->f) != 31) break;
        t->fields = realloc(t->fields, (t->nfields + 1) * sizeof(Field));
        Field *f = &t->fields[t->nfields++];
        memcpy(f->name, fd, 10); f->name[10] = 0; f->type = toupper(fd[11]);
        f->offset = rd32(fd + 12); f->len = fd[16]; f->dec = fd[17];
    }
    t->recs = malloc((size_t)t->nrec * t->reclen + 1);
    fseek(t->f, t->hdrlen, SEEK_SET);
    if (fread(t->recs, t->reclen, t->nrec, t->f) != (size_t)t->nrec) t->nrec = 0;
    char mp[4096]; memo_path(t, mp);
    t->memo = fopen(mp, "r+b");
    if (t->memo) { unsigned char mh[8]; if (fread(mh, 1, 8, t->memo) == 8) t->memoblock = mh[6] << 8 | mh[7]; }
    if (t->memoblock <= 0) t->memoblock = 64;
    snprintf(cur->lasttable, sizeof cur->lasttable, "%s", t->path);
    return t;
}

static int table_flush(Table *t) {
    unsigned char h[32];
    fseek(t->f, 0, SEEK_SET);
    if (fread(h, 1, 32, t->f) != 32) return fail("Cannot read %s", t->path);
    time_t now = time(NULL); struct tm *tm = localtime(&now);
    h[1] = tm->tm_year % 100; h[2] = tm->tm_mon + 1; h[3] = tm->tm_mday; wr32(h + 4, t->nrec);
    fseek(t->f, 0, SEEK_SET); fwrite(h, 1, 32, t->f);
    fseek(t->f, t->hdrlen, SEEK_SET);
    fwrite(t->recs, t->reclen, t->nrec, t->f);
    fputc(0x1A, t->f);
    fflush(t->f);
    if (ftruncate(fileno(t->f), t->hdrlen + (long)t->nrec * t->reclen + 1) != 0) return fail("Cannot write %s", t->path);
    return 0;
}

static int field_index(Table *t, const char *name) {
    for (int i = 0; i < t->nfields; i++) if (!strcasecmp(t->fields[i].name, name)) return i;
    return -1;
}

static Val memo_read(Table *t, unsigned block) {
    if (!block || !t->memo) return vstr("", 0);
    unsigned char bh[8];
    fseek(t->memo, (long)block * t->memoblock, SEEK_SET);
    if (fread(bh, 1, 8, t->memo) != 8) return vstr("", 0);
    unsigned len = rdbe(bh + 4);
    char *buf = malloc(len + 1);
    len = fread(buf, 1, len, t->memo);
    Val v = vstr(buf, len); free(buf); return v;
}

static unsigned memo_write(Table *t, const char *s) {
    int len = strlen(s);
    if (!len) return 0;
    if (!t->memo) return 0;
    unsigned char mh[8]; fseek(t->memo, 0, SEEK_SET);
    if (fread(mh, 1, 8, t->memo) != 8) return 0;
    unsigned next = rdbe(mh);
    unsigned char bh[8]; wrbe(bh, 1); wrbe(bh + 4, len);
    fseek(t->memo, (long)next * t->memoblock, SEEK_SET);
    fwrite(bh, 1, 8, t->memo); fwrite(s, 1, len, t->memo);
    int blocks = (8 + len + t->memoblock - 1) / t->memoblock;
    long end = (long)(next + blocks) * t->memoblock;
    for (long pos = ftell(t->memo); pos < end; pos++) fputc(0, t->memo);
    wrbe(mh, next + blocks); fseek(t->memo, 0, SEEK_SET); fwrite(mh, 1, 4, t->memo); fflush(t->memo);
    return next;
}

static Val field_get(Table *t, int r, int i) {
    Field *f = &t->fields[i];
    const unsigned char *p = t->recs + (size_t)r * t->reclen + f->offset;
    Val v = {V_NULL};
    char buf[256];
    switch (f->type) {
    case 'C': return vstr((const char *)p, f->len);
    case 'N': case 'F': memcpy(buf, p, f->len); buf[f->len] = 0; return vnum(atof(buf), f->dec);
    case 'I': return vnum((int)rd32(p), 0);
    case 'B': { double d; memcpy(&d, p, 8); return vnum(d, f->dec); }
    case 'L': return vbool(*p == 'T' || *p == 't' || *p == 'Y' || *p == 'y');
    case 'D': v.type = V_DATE; memcpy(buf, p, 8); buf[8] = 0;
        if (buf[0] != ' ' && buf[0]) { int y, m, d; if (sscanf(buf, "%4d%2d%2d", &y, &m, &d) == 3) v.jd = ymd_to_jd(y, m, d); }
        return v;
    case 'T': v.type = V_TIME; v.jd = rd32(p); v.ms = rd32(p + 4); return v;
    case 'M': return memo_read(t, f->len == 4 ? rd32(p) : (unsigned)atoi((const char *)p));
    }
    return vstr((const char *)p, f->len);
}

static int to_jd_ms(const Val *v, long *jd, long *ms) {
    if (v->type == V_DATE || v->type == V_TIME) { *jd = v->jd; *ms = v->type == V_TIME ? v->ms : 0; return 0; }
    if (v->type == V_NULL) { *jd = 0; *ms = 0; return 0; }
    if (v->type == V_STR) {
        int y, m, d, hh = 0, mi = 0, ss = 0;
        if (sscanf(v->s, "%d-%d-%d %d:%d:%d", &y, &m, &d, &hh, &mi, &ss) >= 3) { *jd = ymd_to_jd(y, m, d); *ms = ((hh * 60 + mi) * 60 + ss) * 1000L; return 0; }
        *jd = 0; *ms = 0; return 0;
    }
    return -1;
}

static int field_set(Table *t, int r, int i, const Val *v) {
    Field *f = &t->fields[i];
    unsigned char *p = t->recs + (size_t)r * t->reclen + f->offset;
    char buf[300]; long jd, ms;
    switch (f->type) {
    case 'C': {
        int len; char *s = v->type == V_STR ? strdup(v->s) : NULL;
        if (!s) { char *u = val_text(v, &len); s = utf8_to_latin1(u); free(u); }
        len = strlen(s); memset(p, ' ', f->len); memcpy(p, s, len < f->len ? len : f->len); free(s); return 0; }
    case 'N': case 'F': {
        double n = v->type == V_NUM || v->type == V_BOOL ? v->n : v->type == V_STR ? atof(v->s) : 0;
        snprintf(buf, sizeof buf, "%*.*f", f->len, f->dec, n);
        if ((int)strlen(buf) > f->len) memset(p, '*', f->len); else memcpy(p, buf, f->len);
        return 0; }
    case 'I': wr32(p, (unsigned)(int)(v->type == V_NUM ? v->n : 0)); return 0;
    case 'B': { double d = v->type == V_NUM ? v->n : 0; memcpy(p, &d, 8); return 0; }
    case 'L': *p = (v->type == V_BOOL || v->type == V_NUM) && v->n ? 'T' : 'F'; return 0;
    case 'D':
        if (to_jd_ms(v, &jd, &ms)) return fail("Data type mismatch (%s).", f->name);
        if (!jd) memset(p, ' ', 8); else { int y, m, d; jd_to_ymd(jd, &y, &m, &d); snprintf(buf, sizeof buf, "%04d%02d%02d", y, m, d); memcpy(p, buf, 8); }
        return 0;
    case 'T':
        if (to_jd_ms(v, &jd, &ms)) return fail("Data type mismatch (%s).", f->name);
        wr32(p, jd); wr32(p + 4, jd ? ms : 0); return 0;
    case 'M': {
        int len; char *s = v->type == V_STR ? strdup(v->s) : NULL;
        if (!s) { char *u = val_text(v, &len); s = utf8_to_latin1(u); free(u); }
        wr32(p, memo_write(t, s)); free(s); return 0; }
    }
    return fail("Unsupported field type %c", f->type);
}

/* ---------- lexer ---------- */
enum { T_END, T_ID, T_NUM, T_STR, T_PARAM, T_EMPTYDATE, T_OP };
typedef struct { int kind; char text[4096]; } Tok;
typedef struct { const char *p; Tok t; int param; Val *params; int nparams; } Lex;

static void next(Lex *l) {
    while (isspace((unsigned char)*l->p)) l->p++;
    Tok *t = &l->t; t->text[0] = 0;
    const char *p = l->p;
    if (!*p || *p == ';') { t->kind = T_END; return; }
    if (isalpha((unsigned char)*p) || *p == '_') {
        int n = 0; while (isalnum((unsigned char)p[n]) || p[n] == '_') n++;
        memcpy(t->text, p, n); t->text[n] = 0; t->kind = T_ID; l->p += n; return;
    }
    if (isdigit((unsigned char)*p) || (*p == '.' && isdigit((unsigned char)p[1]))) {
        int n = 0; while (isdigit((unsigned char)p[n]) || p[n] == '.') n++;
        memcpy(t->text, p, n); t->text[n] = 0; t->kind = T_NUM; l->p += n; return;
    }
    if (*p == '\'' || *p == '"') {
        char q = *p++; int n = 0;
        while (*p && !(*p == q && p[1] != q)) { if (*p == q) p++; if (n < 4095) t->text[n++] = *p; p++; }
        t->text[n] = 0; if (*p) p++; t->kind = T_STR; l->p = p; return;
    }
    if (*p == '[') { int n = 0; p++; while (*p && *p != ']') t->text[n++] = *p++; t->text[n] = 0; if (*p) p++; t->kind = T_ID; l->p = p; return; }
    if (*p == '{') { while (*p && *p != '}') p++; if (*p) p++; t->kind = T_EMPTYDATE; l->p = p; return; }
    if (*p == '?') { t->kind = T_PARAM; l->p++; return; }
    t->kind = T_OP;
    if ((p[0] == '<' && (p[1] == '=' || p[1] == '>')) || (p[0] == '>' && p[1] == '=') || (p[0] == '!' && p[1] == '=') || (p[0] == '=' && p[1] == '=')) {
        t->text[0] = p[0]; t->text[1] = p[1]; t->text[2] = 0; l->p += 2; return;
    }
    t->text[0] = *p; t->text[1] = 0; l->p++;
}
static int is_op(Lex *l, const char *op) { return l->t.kind == T_OP && !strcmp(l->t.text, op); }
static int is_kw(Lex *l, const char *kw) { return l->t.kind == T_ID && !strcasecmp(l->t.text, kw); }

/* ---------- expressions: parsed to a tree, evaluated per record ---------- */
typedef struct Node { int kind; char op[8]; char name[64]; Val v; struct Node *a, *b, *c; int param; } Node;
enum { N_CONST, N_COL, N_PARAM, N_BIN, N_NEG, N_NOT, N_FUNC };

static Node *node(int kind) { return calloc(1, sizeof(Node)); }
static void node_free(Node *n) { if (!n) return; node_free(n->a); node_free(n->b); node_free(n->c); val_free(&n->v); free(n); }

static Node *parse_or(Lex *l);
static Node *parse_primary(Lex *l) {
    Node *n;
    if (l->t.kind == T_NUM) { n = node(0); n->kind = N_CONST; const char *dot = strchr(l->t.text, '.'); n->v = vnum(atof(l->t.text), dot ? (int)strlen(dot + 1) : 0); next(l); return n; }
    if (l->t.kind == T_STR) { n = node(0); n->kind = N_CONST; char *s = utf8_to_latin1(l->t.text); n->v = vstr(s, strlen(s)); free(s); next(l); return n; }
    if (l->t.kind == T_EMPTYDATE) { n = node(0); n->kind = N_CONST; n->v.type = V_DATE; next(l); return n; }
    if (l->t.kind == T_PARAM) { n = node(0); n->kind = N_PARAM; n->param = l->param++; next(l); return n; }
    if (is_op(l, "(")) { next(l); n = parse_or(l); if (is_op(l, ")")) next(l); return n; }
    if (is_op(l, "-")) { next(l); n = node(0); n->kind = N_NEG; n->a = parse_primary(l); return n; }
    if (l->t.kind == T_ID) {
        n = node(0); snprintf(n->name, sizeof n->name, "%s", l->t.text); next(l);
        if (is_op(l, "(")) {
            n->kind = N_FUNC; next(l);
            Node **slot[3] = {&n->a, &n->b, &n->c}; int k = 0;
            while (!is_op(l, ")") && l->t.kind != T_END) { Node *x = parse_or(l); if (k < 3) *slot[k++] = x; else node_free(x); if (is_op(l, ",")) next(l); }
            next(l); return n;
        }
        n->kind = N_COL; return n;
    }
    return NULL;
}
static Node *bin(const char *op, Node *a, Node *b) { Node *n = node(0); n->kind = N_BIN; strcpy(n->op, op); n->a = a; n->b = b; return n; }
static Node *parse_add(Lex *l) {
    Node *a = parse_primary(l);
    while (is_op(l, "+") || is_op(l, "-")) { char op[2]; strcpy(op, l->t.text); next(l); a = bin(op, a, parse_primary(l)); }
    return a;
}
static Node *parse_cmp(Lex *l) {
    Node *a = parse_add(l);
    const char *ops[] = {"=", "==", "<>", "!=", "<", "<=", ">", ">=", NULL};
    for (int i = 0; ops[i]; i++) if (is_op(l, ops[i])) { next(l); return bin(ops[i], a, parse_add(l)); }
    return a;
}
static Node *parse_not(Lex *l) {
    if (is_kw(l, "NOT")) { next(l); Node *n = node(0); n->kind = N_NOT; n->a = parse_not(l); return n; }
    return parse_cmp(l);
}
static Node *parse_and(Lex *l) { Node *a = parse_not(l); while (is_kw(l, "AND")) { next(l); a = bin("AND", a, parse_not(l)); } return a; }
static Node *parse_or(Lex *l) { Node *a = parse_and(l); while (is_kw(l, "OR")) { next(l); a = bin("OR", a, parse_and(l)); } return a; }

typedef struct { Table *t; int r; Val *params; int nparams; int err; } Ctx;

static int truthy(const Val *v) { return (v->type == V_BOOL || v->type == V_NUM) && v->n != 0; }
static void rtrim_len(const char *s, int *len) { *len = strlen(s); while (*len && s[*len - 1] == ' ') (*len)--; }

static int compare(const Val *a, const Val *b) {
    if (a->type == V_STR && b->type == V_STR) {
        int la, lb; rtrim_len(a->s, &la); rtrim_len(b->s, &lb);
        int c = memcmp(a->s, b->s, la < lb ? la : lb);
        return c ? c : la - lb;
    }
    long ja, ma, jb, mb;
    if ((a->type == V_DATE || a->type == V_TIME || b->type == V_DATE || b->type == V_TIME) && !to_jd_ms(a, &ja, &ma) && !to_jd_ms(b, &jb, &mb))
        return ja != jb ? (ja < jb ? -1 : 1) : (ma < mb ? -1 : ma > mb);
    double x = a->type == V_STR ? atof(a->s) : a->n, y = b->type == V_STR ? atof(b->s) : b->n;
    return x < y ? -1 : x > y;
}

static Val eval(Node *n, Ctx *c);
static Val today(int withtime) {
    time_t now = time(NULL); struct tm *tm = localtime(&now);
    Val v = {withtime ? V_TIME : V_DATE}; v.jd = ymd_to_jd(tm->tm_year + 1900, tm->tm_mon + 1, tm->tm_mday);
    v.ms = withtime ? ((tm->tm_hour * 60 + tm->tm_min) * 60 + tm->tm_sec) * 1000L : 0; return v;
}
static Val eval_func(Node *n, Ctx *c) {
    if (!strcasecmp(n->name, "DELETED")) return vbool(c->t && c->t->recs[(size_t)c->r * c->t->reclen] == '*');
    if (!strcasecmp(n->name, "DATE")) return today(0);
    if (!strcasecmp(n->name, "DATETIME")) return today(1);
    if (!strcasecmp(n->name, "IIF")) { Val t = eval(n->a, c); int b = truthy(&t); val_free(&t); return eval(b ? n->b : n->c, c); }
    if (!strcasecmp(n->name, "CHR")) { Val x = eval(n->a, c); char ch = (char)(int)x.n; val_free(&x); return vstr(&ch, 1); }
    if (!strcasecmp(n->name, "ISNULL")) { Val x = eval(n->a, c); int b = x.type == V_NULL; val_free(&x); return vbool(b); }
    if (!strcasecmp(n->name, "EMPTY")) {
        Val x = eval(n->a, c); int b, len;
        if (x.type == V_STR) { rtrim_len(x.s, &len); b = len == 0; }
        else if (x.type == V_DATE || x.type == V_TIME) b = x.jd == 0;
        else b = x.type == V_NULL || x.n == 0;
        val_free(&x); return vbool(b);
    }
    if (!strcasecmp(n->name, "COUNT")) return vnum(0, 0);
    c->err = fail("File '%s.prg' does not exist.", n->name); return (Val){V_NULL};
}
static Val eval(Node *n, Ctx *c) {
    if (!n) { c->err = fail("Syntax error."); return (Val){V_NULL}; }
    switch (n->kind) {
    case N_CONST: return vcopy(&n->v);
    case N_PARAM: if (n->param >= c->nparams) { c->err = fail("Missing parameter %d", n->param + 1); return (Val){V_NULL}; } return vcopy(&c->params[n->param]);
    case N_COL: {
        int i = c->t ? field_index(c->t, n->name) : -1;
        if (i < 0) { c->err = fail("Variable '%s' is not found.", n->name); return (Val){V_NULL}; }
        return field_get(c->t, c->r, i); }
    case N_NEG: { Val v = eval(n->a, c); v.n = -v.n; return v; }
    case N_NOT: { Val v = eval(n->a, c); int b = !truthy(&v); val_free(&v); return vbool(b); }
    case N_FUNC: return eval_func(n, c);
    case N_BIN: {
        if (!strcmp(n->op, "AND") || !strcmp(n->op, "OR")) {
            Val a = eval(n->a, c); int x = truthy(&a); val_free(&a);
            if (!strcmp(n->op, "AND") ? !x : x) return vbool(x);
            Val b = eval(n->b, c); int y = truthy(&b); val_free(&b); return vbool(y);
        }
        Val a = eval(n->a, c), b = eval(n->b, c), r = {V_NULL};
        if (!strcmp(n->op, "+") || !strcmp(n->op, "-")) {
            if (a.type == V_STR && b.type == V_STR && n->op[0] == '+') {
                int la = strlen(a.s), lb = strlen(b.s); r.type = V_STR; r.s = malloc(la + lb + 1);
                memcpy(r.s, a.s, la); memcpy(r.s + la, b.s, lb + 1);
            } else if (a.type == V_NUM && b.type == V_NUM) r = vnum(n->op[0] == '+' ? a.n + b.n : a.n - b.n, a.dec > b.dec ? a.dec : b.dec);
            else if ((a.type == V_DATE || a.type == V_TIME) && b.type == V_NUM) { r = a; r.jd += (n->op[0] == '+' ? 1 : -1) * (long)b.n; }
            else c->err = fail("Operator/operand type mismatch.");
        } else {
            int k = compare(&a, &b);
            const char *o = n->op;
            r = vbool(!strcmp(o, "=") || !strcmp(o, "==") ? k == 0 : !strcmp(o, "<>") || !strcmp(o, "!=") ? k != 0 :
                      !strcmp(o, "<") ? k < 0 : !strcmp(o, "<=") ? k <= 0 : !strcmp(o, ">") ? k > 0 : k >= 0);
        }
        val_free(&a); val_free(&b); return r; }
    }
    return (Val){V_NULL};
}

/* ---------- results ---------- */
void result_free(Result *r) {
    for (int i = 0; i < r->nrows * r->ncols; i++) val_free(&r->cells[i]);
    for (int i = 0; i < r->ncols; i++) free(r->names[i]);
    free(r->names); free(r->sqltype); free(r->size); free(r->dec); free(r->cells);
    memset(r, 0, sizeof *r);
}
static void result_col(Result *r, const char *name, int sqltype, int size, int dec) {
    char low[64]; int k = 0; for (; name[k] && k < 63; k++) low[k] = tolower((unsigned char)name[k]); low[k] = 0; name = low;
    r->names = realloc(r->names, (r->ncols + 1) * sizeof(char *)); r->sqltype = realloc(r->sqltype, (r->ncols + 1) * sizeof(int));
    r->size = realloc(r->size, (r->ncols + 1) * sizeof(int)); r->dec = realloc(r->dec, (r->ncols + 1) * sizeof(int));
    r->names[r->ncols] = strdup(name); r->sqltype[r->ncols] = sqltype; r->size[r->ncols] = size; r->dec[r->ncols] = dec; r->ncols++;
}
static Val *result_row(Result *r) {
    if (r->nrows == r->cap) { r->cap = r->cap ? r->cap * 2 : 64; r->cells = realloc(r->cells, (size_t)r->cap * r->ncols * sizeof(Val)); }
    return &r->cells[(size_t)r->nrows++ * r->ncols];
}
static int sqltype_of(char t) {
    switch (t) { case 'C': return 12; case 'M': return -1; case 'N': case 'F': return 3; case 'I': return 4; case 'B': return 8;
    case 'L': return -7; case 'D': return 91; case 'T': return 93; }
    return 12;
}
static int col_size(const Field *f) { return f->type == 'M' ? 65535 : f->type == 'D' ? 10 : f->type == 'T' ? 19 : f->len; }
static int sqltype_of_val(const Val *v) {
    switch (v->type) { case V_NUM: return 3; case V_BOOL: return -7; case V_DATE: return 91; case V_TIME: return 93; }
    return 12;
}

/* ---------- statements ---------- */
static int visible(Table *t, int r) { return !cur->deleted_on || t->recs[(size_t)r * t->reclen] != '*'; }

static int where_match(Node *w, Ctx *c) {
    if (!w) return 1;
    Val v = eval(w, c); int b = truthy(&v); val_free(&v); return b;
}

static int read_table_name(Lex *l, char *out) {
    /* A bare name, [name], 'path' or an unquoted path up to the next blank. */
    while (isspace((unsigned char)*l->p)) l->p++;
    const char *p = l->p; int n = 0;
    if (*p == '\'' || *p == '"') { char q = *p++; while (*p && *p != q) out[n++] = *p++; if (*p) p++; }
    else if (*p == '[') { p++; while (*p && *p != ']') out[n++] = *p++; if (*p) p++; }
    else while (*p && !isspace((unsigned char)*p) && *p != ';' && *p != '(') out[n++] = *p++;
    out[n] = 0; l->p = p; next(l);
    return n ? 0 : fail("Syntax error: table name expected.");
}

typedef struct { Node *e; char name[64]; int star; } SelItem;

static int do_select(Lex *l, Result *out) {
    SelItem items[128]; int ni = 0, count = 0, rc = -1;
    next(l);
    while (l->t.kind != T_END && !is_kw(l, "FROM") && ni < 128) {
        SelItem *it = &items[ni++]; memset(it, 0, sizeof *it);
        if (is_op(l, "*")) { it->star = 1; next(l); }
        else if (is_kw(l, "COUNT")) {
            next(l); while (!is_op(l, ")") && l->t.kind != T_END) next(l); next(l);
            count = 1; it->star = 2; strcpy(it->name, "cnt");
        } else {
            it->e = parse_or(l);
            if (it->e && it->e->kind == N_COL) snprintf(it->name, sizeof it->name, "%s", it->e->name);
            else snprintf(it->name, sizeof it->name, "exp_%d", ni);
        }
        if (is_kw(l, "AS")) { next(l); snprintf(it->name, sizeof it->name, "%s", l->t.text); next(l); }
        if (is_op(l, ",")) next(l);
    }
    if (!is_kw(l, "FROM")) { fail("Syntax error: FROM expected."); goto done; }
    char tname[4096]; if (read_table_name(l, tname)) goto done;
    Table *t = table_open(tname); if (!t) goto done;
    Node *w = NULL;
    if (is_kw(l, "WHERE")) { next(l); w = parse_or(l); }
    Ctx c = {t, 0, l->params, l->nparams, 0};
    /* columns */
    int firstrow = -1, n = 0;
    for (int r = 0; r < t->nrec; r++) { c.r = r; if (visible(t, r) && where_match(w, &c)) { if (firstrow < 0) firstrow = r; n++; } if (c.err) break; }
    if (c.err) { node_free(w); table_close(t); goto done; }
    for (int i = 0; i < ni; i++) {
        if (items[i].star == 1) for (int f = 0; f < t->nfields; f++) {
            Field *fd = &t->fields[f];
            result_col(out, fd->name, sqltype_of(fd->type), col_size(fd), fd->dec);
        } else if (items[i].star == 2) result_col(out, items[i].name, 3, 10, 0);
        else {
            int idx = items[i].e && items[i].e->kind == N_COL ? field_index(t, items[i].e->name) : -1;
            if (idx >= 0) { Field *fd = &t->fields[idx]; result_col(out, items[i].name, sqltype_of(fd->type), col_size(fd), fd->dec); }
            else {
                Val v = {V_STR}; v.s = strdup("");
                if (firstrow >= 0) { val_free(&v); c.r = firstrow; v = eval(items[i].e, &c); }
                int len = v.type == V_STR ? (int)strlen(v.s) : 20;
                result_col(out, items[i].name, sqltype_of_val(&v), len > 0 ? len : 1, v.type == V_NUM ? v.dec : 0); val_free(&v);
            }
        }
    }
    if (count) { Val *row = result_row(out); for (int i = 0; i < out->ncols; i++) row[i] = vnum(n, 0); rc = 0; }
    else for (int r = 0; r < t->nrec && !c.err; r++) {
        c.r = r;
        if (!visible(t, r) || !where_match(w, &c)) continue;
        Val *row = result_row(out); int col = 0;
        for (int i = 0; i < ni; i++) {
            if (items[i].star == 1) for (int f = 0; f < t->nfields; f++) row[col++] = field_get(t, r, f);
            else row[col++] = eval(items[i].e, &c);
        }
    }
    if (!c.err) rc = 0;
    out->affected = out->nrows;
    node_free(w); table_close(t);
done:
    for (int i = 0; i < ni; i++) node_free(items[i].e);
    return rc;
}

static int do_insert(Lex *l, Result *out) {
    next(l); if (!is_kw(l, "INTO")) return fail("Syntax error: INTO expected.");
    char tname[4096]; if (read_table_name(l, tname)) return -1;
    Table *t = table_open(tname); if (!t) return -1;
    int cols[256], nc = 0, rc = -1;
    if (is_op(l, "(")) { next(l); while (l->t.kind == T_ID && nc < 256) { cols[nc] = field_index(t, l->t.text); if (cols[nc] < 0) { fail("Variable '%s' is not found.", l->t.text); goto done; } nc++; next(l); if (is_op(l, ",")) next(l); } next(l); }
    else for (; nc < t->nfields; nc++) cols[nc] = nc;
    if (!is_kw(l, "VALUES")) { fail("Syntax error: VALUES expected."); goto done; }
    next(l); if (is_op(l, "(")) next(l);
    t->recs = realloc(t->recs, (size_t)(t->nrec + 1) * t->reclen);
    int r = t->nrec++;
    unsigned char *rec = t->recs + (size_t)r * t->reclen;
    memset(rec, ' ', t->reclen);
    for (int f = 0; f < t->nfields; f++) { Val blank = {V_NULL}; if (strchr("CNFDL", t->fields[f].type)) { if (t->fields[f].type == 'L') { Val b = vbool(0); field_set(t, r, f, &b); } continue; } field_set(t, r, f, &blank); }
    Ctx c = {t, r, l->params, l->nparams, 0};
    for (int i = 0; i < nc; i++) {
        Node *e = parse_or(l); Val v = eval(e, &c); node_free(e);
        if (c.err || field_set(t, r, cols[i], &v)) { val_free(&v); goto done; }
        val_free(&v); if (is_op(l, ",")) next(l);
    }
    if (is_op(l, ")")) next(l);
    rc = table_flush(t); out->affected = 1;
done:
    table_close(t); return rc;
}

static int do_update(Lex *l, Result *out) {
    char tname[4096]; if (read_table_name(l, tname)) return -1;
    Table *t = table_open(tname); if (!t) return -1;
    int rc = -1, cols[256], nc = 0; Node *exprs[256] = {0}, *w = NULL;
    if (!is_kw(l, "SET")) { fail("Syntax error: SET expected."); goto done; }
    next(l);
    while (l->t.kind == T_ID && !is_kw(l, "WHERE") && nc < 256) {
        cols[nc] = field_index(t, l->t.text);
        if (cols[nc] < 0) { fail("Variable '%s' is not found.", l->t.text); goto done; }
        next(l); if (!is_op(l, "=")) { fail("Syntax error."); goto done; }
        next(l); exprs[nc++] = parse_or(l);
        if (is_op(l, ",")) next(l);
    }
    if (is_kw(l, "WHERE")) { next(l); w = parse_or(l); }
    Ctx c = {t, 0, l->params, l->nparams, 0};
    for (int r = 0; r < t->nrec && !c.err; r++) {
        c.r = r;
        if (!visible(t, r) || !where_match(w, &c)) continue;
        Val vals[256];
        for (int i = 0; i < nc; i++) vals[i] = eval(exprs[i], &c);
        for (int i = 0; i < nc; i++) { if (!c.err && field_set(t, r, cols[i], &vals[i])) c.err = -1; val_free(&vals[i]); }
        out->affected++;
    }
    if (!c.err) rc = table_flush(t);
done:
    for (int i = 0; i < nc; i++) node_free(exprs[i]);
    node_free(w); table_close(t); return rc;
}

static int do_delete(Lex *l, Result *out) {
    next(l); if (!is_kw(l, "FROM")) return fail("Syntax error: FROM expected.");
    char tname[4096]; if (read_table_name(l, tname)) return -1;
    Table *t = table_open(tname); if (!t) return -1;
    Node *w = NULL; if (is_kw(l, "WHERE")) { next(l); w = parse_or(l); }
    Ctx c = {t, 0, l->params, l->nparams, 0};
    for (int r = 0; r < t->nrec && !c.err; r++) {
        c.r = r;
        if (!visible(t, r) || !where_match(w, &c)) continue;
        t->recs[(size_t)r * t->reclen] = '*'; out->affected++;
    }
    int rc = c.err ? -1 : table_flush(t);
    node_free(w); table_close(t); return rc;
}

static int do_pack(Lex *l) {
    char tname[4096];
    next(l);
    if (l->t.kind == T_ID || l->t.kind == T_STR) snprintf(tname, sizeof tname, "%s", l->t.text);
    else if (cur->lasttable[0]) snprintf(tname, sizeof tname, "%s", cur->lasttable);
    else return fail("No table is open in the current work area.");
    Table *t = table_open(tname); if (!t) return -1;
    int w = 0;
    for (int r = 0; r < t->nrec; r++) if (t->recs[(size_t)r * t->reclen] != '*') { if (w != r) memmove(t->recs + (size_t)w * t->reclen, t->recs + (size_t)r * t->reclen, t->reclen); w++; }
    t->nrec = w;
    int rc = table_flush(t); table_close(t); return rc;
}

static int do_create(Lex *l) {
    next(l); if (!is_kw(l, "TABLE")) return fail("Syntax error: TABLE expected.");
    char tname[4096]; if (read_table_name(l, tname)) return -1;
    if (is_kw(l, "FREE")) next(l);
    if (!is_op(l, "(")) return fail("Syntax error: ( expected.");
    next(l);
    Field fields[255]; int nf = 0, off = 1, memo = 0;
    while (l->t.kind == T_ID && nf < 255) {
        Field *f = &fields[nf++]; memset(f, 0, sizeof *f);
        snprintf(f->name, sizeof f->name, "%s", l->t.text); next(l);
        char ty[32]; snprintf(ty, sizeof ty, "%s", l->t.text); next(l);
        int a = 0, b = 0;
        if (is_op(l, "(")) { next(l); a = atoi(l->t.text); next(l); if (is_op(l, ",")) { next(l); b = atoi(l->t.text); next(l); } next(l); }
        char c = toupper(ty[0]);
        if (!strcasecmp(ty, "varchar") || !strcasecmp(ty, "char")) c = 'C';
        else if (!strcasecmp(ty, "int") || !strcasecmp(ty, "integer")) c = 'I';
        else if (!strcasecmp(ty, "double")) c = 'B';
        else if (!strcasecmp(ty, "timestamp") || !strcasecmp(ty, "datetime")) c = 'T';
        else if (!strcasecmp(ty, "date")) c = 'D';
        else if (!strcasecmp(ty, "memo")) c = 'M';
        else if (!strcasecmp(ty, "logical")) c = 'L';
        f->type = c; f->dec = 0;
        switch (c) {
        case 'C': f->len = a ? a : 10; break;
        case 'N': case 'F': f->len = a ? a : 10; f->dec = b; break;
        case 'D': case 'T': case 'B': f->len = 8; break;
        case 'I': case 'M': f->len = 4; memo |= c == 'M'; break;
        case 'L': f->len = 1; break;
        default: return fail("Field type '%s' is invalid.", ty);
        }
        f->offset = off; off += f->len;
        if (is_op(l, ",")) next(l);
    }
    char path[4096]; table_file(tname, path);
    FILE *fp = fopen(path, "wb"); if (!fp) return fail("Cannot create file %s", tname);
    unsigned char h[32] = {0x30};
    int hdr = 32 + 32 * nf + 1 + 263;
    time_t now = time(NULL); struct tm *tm = localtime(&now);
    h[1] = tm->tm_year % 100; h[2] = tm->tm_mon + 1; h[3] = tm->tm_mday;
    h[8] = hdr & 0xFF; h[9] = hdr >> 8; h[10] = off & 0xFF; h[11] = off >> 8; h[28] = memo ? 0x02 : 0; h[29] = 0x03;
    fwrite(h, 1, 32, fp);
    for (int i = 0; i < nf; i++) {
        unsigned char d[32] = {0}; memcpy(d, fields[i].name, strlen(fields[i].name) > 10 ? 10 : strlen(fields[i].name));
        for (int k = 0; k < 10; k++) d[k] = toupper(d[k]);
        d[11] = fields[i].type; wr32(d + 12, fields[i].offset); d[16] = fields[i].len; d[17] = fields[i].dec;
        if (fields[i].type == 'M') d[18] = 0x04;
        fwrite(d, 1, 32, fp);
    }
    fputc(0x0D, fp);
    for (int i = 0; i < 263; i++) fputc(0, fp);
    fputc(0x1A, fp);
    fclose(fp);
    if (memo) {
        char mp[4096]; strcpy(mp, path); strcpy(strrchr(mp, '.'), ".fpt");
        FILE *m = fopen(mp, "wb"); if (!m) return fail("Cannot create memo file");
        unsigned char mh[512] = {0}; wrbe(mh, 8); mh[6] = 0; mh[7] = 64;
        fwrite(mh, 1, 512, m); fclose(m);
    }
    return 0;
}

/* Runs every statement of sql; out holds the last result set. */
int vfp_execute(Session *s, const char *sql, Val *params, int nparams, Result *out) {
    cur = s; s->err[0] = 0;
    memset(out, 0, sizeof *out);
    Lex l = {sql}; l.params = params; l.nparams = nparams;
    long affected = 0;
    for (;;) {
        while (isspace((unsigned char)*l.p) || *l.p == ';') l.p++;
        if (!*l.p) break;
        next(&l);
        Result r = {0}; int rc = 0;
        if (is_kw(&l, "SELECT")) { rc = do_select(&l, &r); if (!rc) { result_free(out); *out = r; } else result_free(&r); }
        else if (is_kw(&l, "INSERT")) rc = do_insert(&l, &r);
        else if (is_kw(&l, "UPDATE")) rc = do_update(&l, &r);
        else if (is_kw(&l, "DELETE")) rc = do_delete(&l, &r);
        else if (is_kw(&l, "CREATE")) rc = do_create(&l);
        else if (is_kw(&l, "PACK")) rc = do_pack(&l);
        else if (is_kw(&l, "SET")) {
            next(&l);
            if (is_kw(&l, "DELETED")) { next(&l); s->deleted_on = is_kw(&l, "ON"); }
            else next(&l);
            next(&l);
        } else rc = fail("Unrecognized command verb.");
        if (rc) return -1;
        if (r.ncols == 0) affected += r.affected;
        while (*l.p && *l.p != ';') {
            /* skip to the end of the statement, outside strings */
            if (*l.p == '\'') { l.p++; while (*l.p && !(*l.p == '\'' && l.p[1] != '\'')) l.p += *l.p == '\'' ? 2 : 1; if (*l.p) l.p++; }
            else l.p++;
        }
    }
    if (!out->ncols) out->affected = affected;
    return 0;
}
