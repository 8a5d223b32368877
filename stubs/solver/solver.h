/* Stand-in for the maker's native circuit solver (Resources/libRenbevia.Solvers.linux-arm64.so),
   which cannot be had. It is NO circuit solver: it keeps what the bridge sends and, on Solve,
   writes a plain axis (time, or frequency for an AC sweep) and for every other scope one plain
   value taken from its device's parameters. Shared by the .c files of this folder. */
#ifndef RENBEVIA_SOLVER_STANDIN_H
#define RENBEVIA_SOLVER_STANDIN_H

enum { ST_RUNNING = 0, ST_ERROR = 1, ST_FINISHED = 2, ST_OK = 3 };
enum { P_COUNT = 18 };

typedef void (*report_fn)(int status, double progress, int code, const char *devOrConnId, int pinIndex, const char *paramName, const char *paramExpr);
typedef int (*grow_fn)(const char *scopeGuid, int newRequiredSize, double **newData, double sampling_time, double first_sample_time);

typedef struct { char *a, *b, *c; int n; } entry;     /* device (id, -, -, model), parameter (dev, name, expr), connection (dev, pin, node), scope (id, dev, -, type), variable (name, expr) */
typedef struct { entry *v; int n; } list;
typedef struct { char *id; double *data; int *count; int cap; grow_fn grow; } memory;

typedef struct solver {
    int type;
    report_fn report;
    volatile int stop;
    double param[P_COUNT];
    list devices, params, connections, scopes, variables;
    memory *mem; int nmem;
    double t, *in; int nin, log;    /* FMI co-simulation (fmi.c): time, input values by index, debug logging */
} solver;

#define TIME_SCOPE "7a9726dd-4390-403c-98c6-e1cb8f9d5f9d"

/* Appends one sample to every scope memory (once to a memory shared by several scopes): x to
   the axis scope, its plain value to each other scope; returns a status. */
int append_samples(solver *s, const char *axis, double x);

#endif
