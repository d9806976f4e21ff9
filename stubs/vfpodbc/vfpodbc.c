/* Stand-in for the "Microsoft Visual FoxPro Driver" (Windows only): a unixODBC driver, registered
   under that name in the odbcinst.ini of ODBCSYSINI, that runs AgendaSync's SQL on the free tables
   of the SourceDB folder (engine in vfp.c). Only the calls Mono's System.Data.Odbc makes. */
#include <sql.h>
#include <sqlext.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "vfp.h"

#define PREFIX "[Microsoft][ODBC Visual FoxPro Driver]"

typedef struct { char state[6]; char msg[1100]; } Diag;
typedef struct { int magic; Diag d; } Env;
typedef struct { int magic; Diag d; Session s; int connected; } Dbc;
typedef struct { SQLSMALLINT ctype; SQLPOINTER ptr; SQLLEN buflen; SQLLEN *ind; } Bind;
typedef struct {
    int magic; Diag d; Dbc *dbc; char *sql;
    Bind binds[256]; int nbinds;
    Result res; int executed, row, gd_col, gd_done; long gd_off;
} Stmt;

static void set_diag(Diag *d, const char *state, const char *msg) { strcpy(d->state, state); snprintf(d->msg, sizeof d->msg, PREFIX "%s", msg); }
static void clear_diag(Diag *d) { d->state[0] = 0; d->msg[0] = 0; }

static void copy_str(const char *src, SQLCHAR *dst, SQLSMALLINT buflen, SQLSMALLINT *outlen) {
    int len = strlen(src);
    if (outlen) *outlen = len;
    if (dst && buflen > 0) { int n = len < buflen - 1 ? len : buflen - 1; memcpy(dst, src, n); dst[n] = 0; }
}

SQLRETURN SQL_API SQLAllocHandle(SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out) {
    switch (type) {
    case SQL_HANDLE_ENV: *out = calloc(1, sizeof(Env)); return SQL_SUCCESS;
    case SQL_HANDLE_DBC: *out = calloc(1, sizeof(Dbc)); ((Dbc *)*out)->s.deleted_on = 1; return SQL_SUCCESS;
    case SQL_HANDLE_STMT: { Stmt *s = calloc(1, sizeof(Stmt)); s->dbc = in; s->row = -1; *out = s; return SQL_SUCCESS; }
    }
    return SQL_ERROR;
}
SQLRETURN SQL_API SQLAllocEnv(SQLHENV *e) { return SQLAllocHandle(SQL_HANDLE_ENV, NULL, e); }
SQLRETURN SQL_API SQLAllocConnect(SQLHENV e, SQLHDBC *c) { return SQLAllocHandle(SQL_HANDLE_DBC, e, c); }
SQLRETURN SQL_API SQLAllocStmt(SQLHDBC c, SQLHSTMT *s) { return SQLAllocHandle(SQL_HANDLE_STMT, c, s); }

static void stmt_close(Stmt *s) { result_free(&s->res); s->executed = 0; s->row = -1; }

SQLRETURN SQL_API SQLFreeHandle(SQLSMALLINT type, SQLHANDLE h) {
    if (type == SQL_HANDLE_STMT) { Stmt *s = h; stmt_close(s); free(s->sql); }
    free(h); return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLFreeEnv(SQLHENV e) { return SQLFreeHandle(SQL_HANDLE_ENV, e); }
SQLRETURN SQL_API SQLFreeConnect(SQLHDBC c) { return SQLFreeHandle(SQL_HANDLE_DBC, c); }

SQLRETURN SQL_API SQLFreeStmt(SQLHSTMT h, SQLUSMALLINT option) {
    Stmt *s = h;
    if (option == SQL_DROP) return SQLFreeHandle(SQL_HANDLE_STMT, h);
    if (option == SQL_CLOSE) stmt_close(s);
    if (option == SQL_RESET_PARAMS) s->nbinds = 0;
    return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLCloseCursor(SQLHSTMT h) { stmt_close(h); return SQL_SUCCESS; }
SQLRETURN SQL_API SQLCancel(SQLHSTMT h) { return SQL_SUCCESS; }

SQLRETURN SQL_API SQLSetEnvAttr(SQLHENV e, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLGetEnvAttr(SQLHENV e, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l, SQLINTEGER *o) { if (v) *(SQLINTEGER *)v = SQL_OV_ODBC3; return SQL_SUCCESS; }
SQLRETURN SQL_API SQLSetConnectAttr(SQLHDBC c, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLGetConnectAttr(SQLHDBC c, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l, SQLINTEGER *o) { if (v) *(SQLUINTEGER *)v = 0; if (o) *o = sizeof(SQLUINTEGER); return SQL_SUCCESS; }
SQLRETURN SQL_API SQLSetStmtAttr(SQLHSTMT s, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLGetStmtAttr(SQLHSTMT s, SQLINTEGER a, SQLPOINTER v, SQLINTEGER l, SQLINTEGER *o) { if (v) *(SQLULEN *)v = 0; if (o) *o = sizeof(SQLULEN); return SQL_SUCCESS; }
SQLRETURN SQL_API SQLEndTran(SQLSMALLINT t, SQLHANDLE h, SQLSMALLINT c) { return SQL_SUCCESS; }

/* Connection string: the folder of free tables is SourceDB. */
static SQLRETURN connect_str(Dbc *d, const char *cs) {
    const char *p = cs; d->s.sourcedb[0] = 0;
    while (*p) {
        const char *eq = strchr(p, '='); if (!eq) break;
        const char *end = strchr(eq, ';'); if (!end) end = eq + strlen(eq);
        if (eq - p == 8 && !strncasecmp(p, "SourceDB", 8)) {
            int n = end - eq - 1; if (n > 4095) n = 4095;
            memcpy(d->s.sourcedb, eq + 1, n); d->s.sourcedb[n] = 0;
        }
        p = *end ? end + 1 : end;
        while (*p == ' ') p++;
    }
    for (char *q = d->s.sourcedb; *q; q++) if (*q == '\\') *q = '/';
    int n = strlen(d->s.sourcedb); while (n > 1 && d->s.sourcedb[n - 1] == '/') d->s.sourcedb[--n] = 0;
    if (!n) { set_diag(&d->d, "08001", "SourceDB is missing from the connection string."); return SQL_ERROR; }
    d->connected = 1; return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLDriverConnect(SQLHDBC h, SQLHWND w, SQLCHAR *in, SQLSMALLINT inlen, SQLCHAR *out, SQLSMALLINT outmax, SQLSMALLINT *outlen, SQLUSMALLINT completion) {
    Dbc *d = h; char cs[8192];
    int n = inlen == SQL_NTS ? (int)strlen((char *)in) : inlen; if (n > 8191) n = 8191;
    memcpy(cs, in, n); cs[n] = 0;
    SQLRETURN rc = connect_str(d, cs);
    if (rc == SQL_SUCCESS) copy_str(cs, out, outmax, outlen);
    return rc;
}
SQLRETURN SQL_API SQLConnect(SQLHDBC h, SQLCHAR *dsn, SQLSMALLINT l1, SQLCHAR *u, SQLSMALLINT l2, SQLCHAR *p, SQLSMALLINT l3) {
    set_diag(&((Dbc *)h)->d, "IM002", "Data source name not found; use a connection string with SourceDB."); return SQL_ERROR;
}
SQLRETURN SQL_API SQLDisconnect(SQLHDBC h) { ((Dbc *)h)->connected = 0; return SQL_SUCCESS; }

SQLRETURN SQL_API SQLGetInfo(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER v, SQLSMALLINT buflen, SQLSMALLINT *outlen) {
    const char *s = NULL;
    switch (type) {
    case SQL_DRIVER_ODBC_VER: s = "03.00"; break;
    case SQL_DRIVER_NAME: s = "libvfpodbc.so"; break;
    case SQL_DRIVER_VER: s = "01.00.0000"; break;
    case SQL_DBMS_NAME: s = "Visual FoxPro"; break;
    case SQL_DBMS_VER: s = "09.00.0000"; break;
    case SQL_DATA_SOURCE_NAME: case SQL_SERVER_NAME: case SQL_DATABASE_NAME: case SQL_USER_NAME: s = ""; break;
    case SQL_IDENTIFIER_QUOTE_CHAR: s = "\""; break;
    case SQL_SEARCH_PATTERN_ESCAPE: s = "\\"; break;
    }
    if (s) { copy_str(s, v, buflen, outlen); return SQL_SUCCESS; }
    if (v) memset(v, 0, buflen > 0 && buflen < 4 ? buflen : 4);
    if (outlen) *outlen = 4;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLPrepare(SQLHSTMT h, SQLCHAR *sql, SQLINTEGER len) {
    Stmt *s = h; stmt_close(s); clear_diag(&s->d);
    int n = len == SQL_NTS ? (int)strlen((char *)sql) : len;
    free(s->sql); s->sql = malloc(n + 1); memcpy(s->sql, sql, n); s->sql[n] = 0;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLBindParameter(SQLHSTMT h, SQLUSMALLINT num, SQLSMALLINT io, SQLSMALLINT ctype, SQLSMALLINT sqltype, SQLULEN colsize, SQLSMALLINT dec, SQLPOINTER ptr, SQLLEN buflen, SQLLEN *ind) {
    Stmt *s = h;
    if (num < 1 || num > 256) return SQL_ERROR;
    Bind *b = &s->binds[num - 1]; b->ctype = ctype; b->ptr = ptr; b->buflen = buflen; b->ind = ind;
    if (num > s->nbinds) s->nbinds = num;
    return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLNumParams(SQLHSTMT h, SQLSMALLINT *n) {
    Stmt *s = h; int c = 0, q = 0;
    for (const char *p = s->sql ? s->sql : ""; *p; p++) { if (*p == '\'') q = !q; else if (*p == '?' && !q) c++; }
    *n = c; return SQL_SUCCESS;
}

static Val param_val(Bind *b) {
    Val v = {V_NULL};
    SQLLEN ind = b->ind ? *b->ind : SQL_NTS;
    if (ind == SQL_NULL_DATA || !b->ptr) return v;
    switch (b->ctype) {
    case SQL_C_TYPE_DATE: case SQL_C_DATE: {
        DATE_STRUCT *d = b->ptr; v.type = V_DATE;
        v.jd = d->year <= 1 && d->month <= 1 && d->day <= 1 ? 0 : ymd_to_jd(d->year, d->month, d->day); return v; }
    case SQL_C_TYPE_TIMESTAMP: case SQL_C_TIMESTAMP: {
        TIMESTAMP_STRUCT *t = b->ptr; v.type = V_TIME;
        if (t->year <= 1 && t->month <= 1 && t->day <= 1 && !t->hour && !t->minute && !t->second) return v;
        v.jd = ymd_to_jd(t->year, t->month, t->day); v.ms = ((t->hour * 60 + t->minute) * 60 + t->second) * 1000L; return v; }
    case SQL_C_LONG: case SQL_C_SLONG: case SQL_C_ULONG: v.type = V_NUM; v.n = *(SQLINTEGER *)b->ptr; return v;
    case SQL_C_SHORT: case SQL_C_SSHORT: case SQL_C_USHORT: v.type = V_NUM; v.n = *(SQLSMALLINT *)b->ptr; return v;
    case SQL_C_SBIGINT: case SQL_C_UBIGINT: v.type = V_NUM; v.n = (double)*(long long *)b->ptr; return v;
    case SQL_C_DOUBLE: v.type = V_NUM; v.n = *(double *)b->ptr; v.dec = 2; return v;
    case SQL_C_FLOAT: v.type = V_NUM; v.n = *(float *)b->ptr; v.dec = 2; return v;
    case SQL_C_BIT: case SQL_C_TINYINT: case SQL_C_STINYINT: case SQL_C_UTINYINT: v.type = V_BOOL; v.n = *(unsigned char *)b->ptr != 0; return v;
    case SQL_C_WCHAR: {
        const unsigned short *w = b->ptr; int n = 0;
        if (ind == SQL_NTS) while (w[n]) n++; else n = ind / 2;
        v.type = V_STR; v.s = malloc(n + 1);
        for (int i = 0; i < n; i++) v.s[i] = w[i] < 256 ? (char)w[i] : '?';
        v.s[n] = 0; return v; }
    default: {
        int n = ind == SQL_NTS ? (int)strlen(b->ptr) : (int)ind;
        char *tmp = malloc(n + 1); memcpy(tmp, b->ptr, n); tmp[n] = 0;
        v.type = V_STR; v.s = utf8_to_latin1(tmp); free(tmp); return v; }
    }
}

SQLRETURN SQL_API SQLExecute(SQLHSTMT h) {
    Stmt *s = h; stmt_close(s); clear_diag(&s->d);
    Val params[256];
    for (int i = 0; i < s->nbinds; i++) params[i] = param_val(&s->binds[i]);
    int rc = vfp_execute(&s->dbc->s, s->sql ? s->sql : "", params, s->nbinds, &s->res);
    for (int i = 0; i < s->nbinds; i++) val_free(&params[i]);
    if (rc) { set_diag(&s->d, "S1000", s->dbc->s.err); result_free(&s->res); return SQL_ERROR; }
    s->executed = 1; s->row = -1;
    return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLExecDirect(SQLHSTMT h, SQLCHAR *sql, SQLINTEGER len) {
    SQLPrepare(h, sql, len); return SQLExecute(h);
}

SQLRETURN SQL_API SQLNumResultCols(SQLHSTMT h, SQLSMALLINT *n) { *n = ((Stmt *)h)->res.ncols; return SQL_SUCCESS; }
SQLRETURN SQL_API SQLRowCount(SQLHSTMT h, SQLLEN *n) { Stmt *s = h; *n = s->res.ncols ? s->res.nrows : s->res.affected; return SQL_SUCCESS; }
SQLRETURN SQL_API SQLMoreResults(SQLHSTMT h) { return SQL_NO_DATA; }

SQLRETURN SQL_API SQLDescribeCol(SQLHSTMT h, SQLUSMALLINT col, SQLCHAR *name, SQLSMALLINT buflen, SQLSMALLINT *namelen, SQLSMALLINT *type, SQLULEN *size, SQLSMALLINT *dec, SQLSMALLINT *nullable) {
    Stmt *s = h; Result *r = &s->res;
    if (col < 1 || col > r->ncols) { set_diag(&s->d, "07009", "Invalid descriptor index"); return SQL_ERROR; }
    copy_str(r->names[col - 1], name, buflen, namelen);
    if (type) *type = r->sqltype[col - 1];
    if (size) *size = r->size[col - 1];
    if (dec) *dec = r->dec[col - 1];
    if (nullable) *nullable = SQL_NO_NULLS;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLColAttribute(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER cattr, SQLSMALLINT buflen, SQLSMALLINT *outlen, SQLLEN *nattr) {
    Stmt *s = h; Result *r = &s->res;
    if (field == SQL_DESC_COUNT) { if (nattr) *nattr = r->ncols; return SQL_SUCCESS; }
    if (col < 1 || col > r->ncols) { set_diag(&s->d, "07009", "Invalid descriptor index"); return SQL_ERROR; }
    int i = col - 1; SQLLEN n = 0;
    switch (field) {
    case SQL_DESC_NAME: case SQL_DESC_LABEL: case SQL_DESC_BASE_COLUMN_NAME: case SQL_COLUMN_NAME:
        copy_str(r->names[i], cattr, buflen, outlen); return SQL_SUCCESS;
    case SQL_DESC_TABLE_NAME: case SQL_DESC_BASE_TABLE_NAME: case SQL_DESC_SCHEMA_NAME: case SQL_DESC_CATALOG_NAME:
    case SQL_DESC_TYPE_NAME: case SQL_DESC_LITERAL_PREFIX: case SQL_DESC_LITERAL_SUFFIX: case SQL_DESC_LOCAL_TYPE_NAME:
        copy_str("", cattr, buflen, outlen); return SQL_SUCCESS;
    case SQL_DESC_TYPE: case SQL_DESC_CONCISE_TYPE: n = r->sqltype[i]; break;
    case SQL_DESC_LENGTH: case SQL_DESC_OCTET_LENGTH: case SQL_DESC_DISPLAY_SIZE: case SQL_COLUMN_LENGTH: case SQL_DESC_PRECISION: case SQL_COLUMN_PRECISION: n = r->size[i]; break;
    case SQL_DESC_SCALE: case SQL_COLUMN_SCALE: n = r->dec[i]; break;
    case SQL_DESC_NULLABLE: n = SQL_NO_NULLS; break;
    case SQL_DESC_SEARCHABLE: n = SQL_PRED_SEARCHABLE; break;
    case SQL_DESC_UPDATABLE: n = SQL_ATTR_WRITE; break;
    case SQL_DESC_UNSIGNED: n = SQL_FALSE; break;
    }
    if (nattr) *nattr = n;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFetch(SQLHSTMT h) {
    Stmt *s = h;
    if (!s->executed || s->row + 1 >= s->res.nrows) { s->row = s->res.nrows; return SQL_NO_DATA; }
    s->row++; s->gd_col = 0; s->gd_off = 0; s->gd_done = 0;
    return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLFetchScroll(SQLHSTMT h, SQLSMALLINT o, SQLLEN off) { return SQLFetch(h); }

/* Text in pieces: each call returns what is left, SQL_NO_DATA once all has been returned. */
static SQLRETURN get_text(Stmt *s, int col, const char *text, int len, int wide, SQLPOINTER ptr, SQLLEN buflen, SQLLEN *ind) {
    if (s->gd_col == col && s->gd_done) return SQL_NO_DATA;
    if (s->gd_col != col) { s->gd_col = col; s->gd_off = 0; }
    int unit = wide ? 2 : 1, left = len - s->gd_off;
    int room = buflen > 0 ? (int)(buflen / unit) - 1 : 0; if (room < 0) room = 0;
    int n = left < room ? left : room;
    if (ind) *ind = (SQLLEN)left * unit;
    if (ptr && buflen >= unit) {
        if (wide) { unsigned short *w = ptr; for (int k = 0; k < n; k++) w[k] = (unsigned char)text[s->gd_off + k]; w[n] = 0; }
        else { memcpy(ptr, text + s->gd_off, n); ((char *)ptr)[n] = 0; }
    }
    s->gd_off += n;
    if (n < left) { set_diag(&s->d, "01004", "String data, right truncated"); return SQL_SUCCESS_WITH_INFO; }
    s->gd_done = 1; return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetData(SQLHSTMT h, SQLUSMALLINT col, SQLSMALLINT ctype, SQLPOINTER ptr, SQLLEN buflen, SQLLEN *ind) {
    Stmt *s = h; Result *r = &s->res;
    if (s->row < 0 || s->row >= r->nrows || col < 1 || col > r->ncols) { set_diag(&s->d, "07009", "Invalid descriptor index"); return SQL_ERROR; }
    Val *v = &r->cells[(size_t)s->row * r->ncols + col - 1];
    if (v->type == V_NULL) { if (s->gd_col == col && s->gd_done) return SQL_NO_DATA; s->gd_col = col; s->gd_done = 1; if (ind) *ind = SQL_NULL_DATA; return SQL_SUCCESS; }
    if (ctype == SQL_C_DEFAULT) ctype = v->type == V_NUM ? SQL_C_CHAR : v->type == V_DATE ? SQL_C_TYPE_DATE : v->type == V_TIME ? SQL_C_TYPE_TIMESTAMP : v->type == V_BOOL ? SQL_C_BIT : SQL_C_CHAR;
    int y = 1, m = 1, d = 1;
    switch (ctype) {
    case SQL_C_CHAR: case SQL_C_WCHAR: {
        SQLRETURN rc;
        if (v->type == V_STR) rc = ctype == SQL_C_CHAR ? ({ char *u = latin1_to_utf8(v->s, strlen(v->s)); SQLRETURN x = get_text(s, col, u, strlen(u), 0, ptr, buflen, ind); free(u); x; })
                                                     : get_text(s, col, v->s, strlen(v->s), 1, ptr, buflen, ind);
        else { int len; char *t = val_text(v, &len); rc = get_text(s, col, t, len, ctype == SQL_C_WCHAR, ptr, buflen, ind); free(t); }
        return rc; }
    case SQL_C_TYPE_DATE: case SQL_C_DATE: {
        if ((v->type == V_DATE || v->type == V_TIME) && v->jd) jd_to_ymd(v->jd, &y, &m, &d);
        DATE_STRUCT *ds = ptr; ds->year = y; ds->month = m; ds->day = d; if (ind) *ind = sizeof *ds; return SQL_SUCCESS; }
    case SQL_C_TYPE_TIMESTAMP: case SQL_C_TIMESTAMP: {
        TIMESTAMP_STRUCT *ts = ptr; memset(ts, 0, sizeof *ts);
        long ms = 0;
        if ((v->type == V_DATE || v->type == V_TIME) && v->jd) { jd_to_ymd(v->jd, &y, &m, &d); if (v->type == V_TIME) ms = v->ms; }
        ts->year = y; ts->month = m; ts->day = d; ts->hour = ms / 3600000; ts->minute = ms / 60000 % 60; ts->second = ms / 1000 % 60;
        if (ind) *ind = sizeof *ts; return SQL_SUCCESS; }
    case SQL_C_LONG: case SQL_C_SLONG: case SQL_C_ULONG: *(SQLINTEGER *)ptr = (SQLINTEGER)v->n; if (ind) *ind = 4; return SQL_SUCCESS;
    case SQL_C_SHORT: case SQL_C_SSHORT: case SQL_C_USHORT: *(SQLSMALLINT *)ptr = (SQLSMALLINT)v->n; if (ind) *ind = 2; return SQL_SUCCESS;
    case SQL_C_SBIGINT: case SQL_C_UBIGINT: *(long long *)ptr = (long long)v->n; if (ind) *ind = 8; return SQL_SUCCESS;
    case SQL_C_DOUBLE: *(double *)ptr = v->n; if (ind) *ind = 8; return SQL_SUCCESS;
    case SQL_C_FLOAT: *(float *)ptr = (float)v->n; if (ind) *ind = 4; return SQL_SUCCESS;
    case SQL_C_BIT: case SQL_C_TINYINT: case SQL_C_STINYINT: case SQL_C_UTINYINT: *(unsigned char *)ptr = v->n != 0; if (ind) *ind = 1; return SQL_SUCCESS;
    }
    set_diag(&s->d, "HY003", "Program type out of range"); return SQL_ERROR;
}

static Diag *diag_of(SQLSMALLINT type, SQLHANDLE h) {
    switch (type) {
    case SQL_HANDLE_ENV: return &((Env *)h)->d;
    case SQL_HANDLE_DBC: return &((Dbc *)h)->d;
    case SQL_HANDLE_STMT: return &((Stmt *)h)->d;
    }
    return NULL;
}
SQLRETURN SQL_API SQLGetDiagRec(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLCHAR *state, SQLINTEGER *native, SQLCHAR *msg, SQLSMALLINT buflen, SQLSMALLINT *outlen) {
    Diag *d = diag_of(type, h);
    if (!d || rec != 1 || !d->state[0]) return SQL_NO_DATA;
    if (state) memcpy(state, d->state, 6);
    if (native) *native = 0;
    copy_str(d->msg, msg, buflen, outlen);
    return SQL_SUCCESS;
}
SQLRETURN SQL_API SQLGetDiagField(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field, SQLPOINTER v, SQLSMALLINT buflen, SQLSMALLINT *outlen) {
    Diag *d = diag_of(type, h);
    if (!d) return SQL_ERROR;
    if (field == SQL_DIAG_NUMBER) { *(SQLINTEGER *)v = d->state[0] ? 1 : 0; return SQL_SUCCESS; }
    if (rec != 1 || !d->state[0]) return SQL_NO_DATA;
    if (field == SQL_DIAG_SQLSTATE) { copy_str(d->state, v, buflen, outlen); return SQL_SUCCESS; }
    if (field == SQL_DIAG_MESSAGE_TEXT) { copy_str(d->msg, v, buflen, outlen); return SQL_SUCCESS; }
    if (field == SQL_DIAG_NATIVE) { *(SQLINTEGER *)v = 0; return SQL_SUCCESS; }
    return SQL_NO_DATA;
}
SQLRETURN SQL_API SQLError(SQLHENV e, SQLHDBC c, SQLHSTMT s, SQLCHAR *state, SQLINTEGER *native, SQLCHAR *msg, SQLSMALLINT buflen, SQLSMALLINT *outlen) {
    if (s) return SQLGetDiagRec(SQL_HANDLE_STMT, s, 1, state, native, msg, buflen, outlen);
    if (c) return SQLGetDiagRec(SQL_HANDLE_DBC, c, 1, state, native, msg, buflen, outlen);
    return SQLGetDiagRec(SQL_HANDLE_ENV, e, 1, state, native, msg, buflen, outlen);
}
