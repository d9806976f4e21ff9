/* Stand-in for the "Microsoft Visual FoxPro Driver" (Windows only): the free-table engine of the
   unixODBC driver in vfpodbc.c. Tables are real Visual FoxPro free tables (.dbf, memo .fpt). */
#ifndef VFP_H
#define VFP_H
#include <stdio.h>

enum { V_NULL, V_STR, V_NUM, V_DATE, V_TIME, V_BOOL };

typedef struct {
    int type;
    char *s;        /* V_STR: Latin-1 text */
    double n;       /* V_NUM */
    int dec;        /* V_NUM: decimals to show */
    long jd;        /* V_DATE, V_TIME: Julian day, 0 for blank */
    long ms;        /* V_TIME: milliseconds since midnight */
} Val;

typedef struct {
    char name[11];
    char type;
    int offset, len, dec;
} Field;

typedef struct {
    char path[4096];
    FILE *f, *memo;
    int nfields, reclen, hdrlen, nrec, memoblock;
    Field *fields;
    unsigned char *recs;    /* nrec * reclen */
    int dirty;
} Table;

/* Result of a statement: column names, SQL types, rows of values. */
typedef struct {
    int ncols, nrows, cap;
    char **names;
    int *sqltype, *size, *dec;
    Val *cells;             /* nrows * ncols */
    long affected;
} Result;

typedef struct {
    char sourcedb[4096];
    int deleted_on;         /* SET DELETED */
    char lasttable[4096];   /* for PACK */
    char err[1024];
} Session;

int vfp_execute(Session *s, const char *sql, Val *params, int nparams, Result *out);
void result_free(Result *r);
void val_free(Val *v);
char *val_text(const Val *v, int *len);  /* UTF-8 text of a value (malloc) */
void jd_to_ymd(long jd, int *y, int *m, int *d);
long ymd_to_jd(int y, int m, int d);
char *latin1_to_utf8(const char *s, int len);
char *utf8_to_latin1(const char *s);
#endif
