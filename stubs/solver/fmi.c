/* Stand-in for the FMI co-simulation calls of the maker's native solver (see solver.h). It is NO
   circuit solver: DoStep advances the time and appends one sample per scope (the time, or the
   scope's plain value); inputs are kept by value reference (the pin index of the FMU export
   block) and an output reads the input whose pin shares its node, else 0. */
#include "solver.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define FMU_EXPORT_TYPE 98 /* ModelType.FMUExportType */

/* The node of the FMU export block's pin number index (pins are connected in their order). */
static const char *fmu_node(solver *s, size_t index)
{
    const char *fmu = NULL;
    for (int i = 0; i < s->devices.n && !fmu; i++)
        if (s->devices.v[i].n == FMU_EXPORT_TYPE) fmu = s->devices.v[i].a;
    for (int i = 0; fmu && i < s->connections.n; i++)
        if (strcmp(s->connections.v[i].a, fmu) == 0 && index-- == 0) return s->connections.v[i].c;
    return NULL;
}

int CallSetDebugLogging(solver *s, int enabled) { s->log = enabled; return ST_OK; }

int CallEnterInitializationMode(solver *s)
{
    if (s->param[0] <= 0)
    {
        if (s->report) s->report(ST_ERROR, 0, 16, NULL, 0, "baseTimeStepParameter", NULL); /* Timestep_too_small */
        return ST_ERROR;
    }
    s->t = 0, s->stop = 0;
    return ST_OK;
}

int CallExitInitializationMode(solver *s) { return ST_OK; }

int CallDoStep(solver *s, double stepSize)
{
    if (stepSize <= 0 || s->stop) return ST_ERROR;
    s->t += stepSize;
    return append_samples(s, TIME_SCOPE, s->t);
}

int CallTerminate(solver *s) { s->stop = 1; return ST_OK; }

int CallSetFMIInputs(solver *s, size_t *index, double *values, size_t n)
{
    for (size_t k = 0; k < n; k++)
    {
        if (!fmu_node(s, index[k])) return ST_ERROR;
        if ((int)index[k] >= s->nin)
        {
            double *in = realloc(s->in, (index[k] + 1) * sizeof *in);
            if (!in) return ST_ERROR;
            for (int i = s->nin; i <= (int)index[k]; i++) in[i] = NAN;
            s->in = in, s->nin = index[k] + 1;
        }
        s->in[index[k]] = values[k];
    }
    return ST_OK;
}

int CallGetFMIOutputs(solver *s, size_t *index, double *values, size_t n)
{
    for (size_t k = 0; k < n; k++)
    {
        const char *node = fmu_node(s, index[k]), *other;
        if (!node) return ST_ERROR;
        values[k] = 0;
        for (int i = 0; i < s->nin; i++)
            if (i != (int)index[k] && !isnan(s->in[i]) && (other = fmu_node(s, i)) && strcmp(other, node) == 0) values[k] = s->in[i];
    }
    return ST_OK;
}
