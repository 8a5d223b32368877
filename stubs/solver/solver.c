/* Stand-in for the maker's native circuit solver (see solver.h). It is NO circuit solver: the
   entry points SolverNativeBridge declares keep what they are given; CallSolve writes the axis
   from the time step and end time (or the AC sweep's frequencies) and, in every other scope, one
   plain value from its device's parameters, reporting progress and Finished. */
#include "solver.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define FREQUENCY_SCOPE "dc7c58e4-6548-479b-9cf2-f6ea99cb7c9e"

static char *dup(const char *s) { return s ? strdup(s) : NULL; }
static int same(const char *a, const char *b) { return a && b && strcmp(a, b) == 0; }

static int add(list *l, const char *a, const char *b, const char *c, int n)
{
    entry *v = realloc(l->v, (l->n + 1) * sizeof *v);
    if (!v) return ST_ERROR;
    l->v = v;
    l->v[l->n++] = (entry){dup(a), dup(b), dup(c), n};
    return ST_OK;
}

static entry *find(list *l, const char *a)
{
    for (int i = 0; i < l->n; i++)
        if (same(l->v[i].a, a)) return &l->v[i];
    return NULL;
}

static void clear(list *l)
{
    for (int i = 0; i < l->n; i++) free(l->v[i].a), free(l->v[i].b), free(l->v[i].c);
    free(l->v);
}

void *Construct(int solverType, report_fn report)
{
    solver *s = calloc(1, sizeof *s);
    if (s) s->type = solverType, s->report = report;
    return s;
}

void Dispose(void *p)
{
    solver *s = p;
    if (!s) return;
    clear(&s->devices), clear(&s->params), clear(&s->connections), clear(&s->scopes), clear(&s->variables);
    for (int i = 0; i < s->nmem; i++) free(s->mem[i].id);
    free(s->mem), free(s->in);
    free(s);
}

int CallAddDevice(solver *s, int modelType, const char *guid, const char *subcircuitGuid, const char *subcircuitDefinitionGuid)
{
    return add(&s->devices, guid, subcircuitGuid, NULL, modelType);
}

int CallSetDeviceParameter(solver *s, const char *dev, const char *name, const char *expr, const char *subcircuitGuid)
{
    return find(&s->devices, dev) ? add(&s->params, dev, name, expr, 0) : ST_ERROR;
}

int CallSetAnalysisParameter(solver *s, int parameter, const char *expr)
{
    char *end;
    double value = expr ? strtod(expr, &end) : 0;
    if (parameter < 0 || parameter >= P_COUNT || !expr || end == expr || *end) return ST_ERROR;
    s->param[parameter] = value;
    return ST_OK;
}

int CallSetVariable(solver *s, const char *name, const char *expr, const char *subcircuitDefinitionId, const char *subcircuitInstanceId)
{
    return add(&s->variables, name, expr, subcircuitInstanceId, 0);
}

int CallSetThermalData(solver *s, const char *id, int type, const char *array1, const char *array2, double temperature, double voltage) { return ST_OK; }
int CallSetThermalDataComputationMethod(solver *s, const char *id, int type, int method, const char *formula) { return ST_OK; }
int CallSetThermalDataCustomTable(solver *s, const char *id, const char *tableName, const char *axisData, const char *data) { return ST_OK; }
int CallSetLogLevel(solver *s, int logType, int level) { return ST_OK; }

int CallSetScope(solver *s, const char *dev, const char *scopeGuid, int scopeType, int controlPinIndex, const char *subcircuitGuid)
{
    return find(&s->devices, dev) ? add(&s->scopes, scopeGuid, dev, NULL, scopeType) : ST_ERROR;
}

int CallSetConnection(solver *s, const char *dev, const char *pinName, const char *connectorGuid, const char *subcircuitGuid)
{
    return find(&s->devices, dev) ? add(&s->connections, dev, pinName, connectorGuid, 0) : ST_ERROR;
}

int CallSetScopeMemoryAdress(solver *s, const char *scopeGuid, double *data, int *count, int allocatedSize, grow_fn grow)
{
    memory *m = realloc(s->mem, (s->nmem + 1) * sizeof *m);
    if (!m) return ST_ERROR;
    s->mem = m;
    s->mem[s->nmem++] = (memory){dup(scopeGuid), data, count, allocatedSize, grow};
    return ST_OK;
}

/* Appends one sample to a scope memory, growing it through its callback; returns a status. */
static int append_sample(memory *m, double value)
{
    if (*m->count >= m->cap)
    {
        double *data = NULL;
        int cap = m->cap > 0 ? 2 * m->cap : 1;
        if (m->grow(m->id, cap, &data, 0, NAN) != ST_OK || !data) return ST_ERROR;
        m->data = data, m->cap = cap;
    }
    m->data[*m->count] = value;
    (*m->count)++;
    return ST_OK;
}

/* The plain value of a scope: the first parameter of its device that is a plain number, else 0. */
static double scope_value(solver *s, const char *scopeGuid)
{
    entry *scope = find(&s->scopes, scopeGuid);
    for (int i = 0; scope && i < s->params.n; i++)
    {
        char *end, *expr = s->params.v[i].c;
        double value = expr ? strtod(expr, &end) : 0;
        if (same(s->params.v[i].a, scope->b) && expr && end != expr && !*end) return value;
    }
    return 0;
}

int append_samples(solver *s, const char *axis, double x)
{
    for (int k = 0; k < s->nmem; k++)
    {
        memory *m = &s->mem[k];
        int shared = 0;
        for (int j = 0; j < k; j++) shared |= s->mem[j].count == m->count;
        if (!shared && append_sample(m, same(m->id, axis) ? x : scope_value(s, m->id)) != ST_OK)
            return ST_ERROR;
    }
    return ST_OK;
}

/* An empty design or one without a ground node is reported and refused. */
int CallCheckCircuitConsistency(solver *s)
{
    int code = s->devices.n == 0 ? 1 : 5; /* EmptyDesign, NoGround */
    for (int i = 0; code == 5 && i < s->connections.n; i++)
        if (same(s->connections.v[i].c, "0")) code = 0;
    if (code && s->report) s->report(ST_ERROR, 0, code, NULL, 0, NULL, NULL);
    return code ? ST_ERROR : ST_OK;
}

int CallSolve(solver *s)
{
    int ac = s->type == 2, n;
    double step = s->param[0], end = s->param[1], f0 = s->param[3], f1 = s->param[4];
    if (ac ? s->param[11] < 1 || f0 <= 0 || f1 < f0 : step <= 0 || end < 0)
    {
        if (s->report) s->report(ST_ERROR, 0, 16, NULL, 0, ac ? "ACSweepNumberOfPointsParameter" : "baseTimeStepParameter", NULL); /* Timestep_too_small */
        return ST_ERROR;
    }
    n = ac ? (int)s->param[11] - 1 : (int)floor(end / step + 1e-9);
    s->stop = 0;
    int i;
    for (i = 0; i <= n && !s->stop; i++)
    {
        double x = !ac ? i * step : n == 0 ? f0 : s->param[12] == 1 ? f0 * pow(f1 / f0, (double)i / n) : f0 + (f1 - f0) * i / n;
        if (append_samples(s, ac ? FREQUENCY_SCOPE : TIME_SCOPE, x) != ST_OK)
            return ST_ERROR;
        if (s->report && i % 100 == 0) s->report(ST_RUNNING, (double)i / (n + 1), 0, NULL, 0, NULL, NULL);
    }
    if (s->report) s->report(ST_FINISHED, (double)i / (n + 1), 0, NULL, 0, NULL, NULL);
    return ST_OK;
}

int CallStop(solver *s)
{
    s->stop = 1;
    return ST_OK;
}

int CallGetScopeData(solver *s, const char *scopeGuid, double **data, int *size)
{
    for (int k = 0; k < s->nmem; k++)
        if (same(s->mem[k].id, scopeGuid)) return *data = s->mem[k].data, *size = *s->mem[k].count, ST_OK;
    return ST_ERROR;
}

/* Keeps, in every scope, the samples from the first time point at or after start_time; all are
   dropped with clear_all. */
int CallClearScopesData(solver *s, int clearAll, double startTime)
{
    int first = 0;
    memory *time = NULL;
    for (int k = 0; k < s->nmem; k++)
        if (same(s->mem[k].id, TIME_SCOPE)) time = &s->mem[k];
    while (time && !clearAll && first < *time->count && time->data[first] < startTime) first++;
    for (int k = 0; k < s->nmem; k++)
    {
        memory *m = &s->mem[k];
        int keep = clearAll || !time ? 0 : *m->count - first;
        if (keep > 0) memmove(m->data, m->data + first, keep * sizeof(double));
        *m->count = keep > 0 ? keep : 0;
    }
    return ST_OK;
}

/* Magnitudes of the discrete Fourier transform, n/2+1 of them. */
int CallFFT(double *in, int n, double *out)
{
    for (int k = 0; k <= n / 2; k++)
    {
        double re = 0, im = 0;
        for (int j = 0; j < n; j++) re += in[j] * cos(2 * M_PI * j * k / n), im -= in[j] * sin(2 * M_PI * j * k / n);
        out[k] = hypot(re, im);
    }
    return ST_OK;
}
