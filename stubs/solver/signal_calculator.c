/* Stand-in for the signal calculator of the maker's native solver library (plain stand-in, not the
   maker's calculator): it keeps the signals it is given and evaluates an expression of numbers,
   signal names, + - * / and parentheses at every time of the first signal given, the other signals
   read there by linear interpolation. Whatever else it meets (functions such as delay or t_window,
   unknown names, syntax errors) is reported as an error through the report callback, the offending
   token as parameter name, and the call returns Error. */
#include "solver.h"
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SIGNAL_CALCULATOR_ERROR 68 /* ErrorOrWarningCode.SignalCalculatorError */

typedef struct { char *name; double *t, *y; int n; } sig;
typedef struct { report_fn report; sig *s; int ns; double *t, *y; int n; } calc;
typedef struct { calc *c; const char *p, *bad; int i; } parser;

static int is_name(int c) { return isalnum(c) || c == '_'; }
static void skip(parser *q) { while (isspace((unsigned char)*q->p)) q->p++; }
static double fail(parser *q, const char *at) { if (!q->bad) q->bad = at; return 0; }

static double at_time(sig *s, double t)
{
    if (t <= s->t[0]) return s->y[0];
    if (t >= s->t[s->n - 1]) return s->y[s->n - 1];
    int lo = 0, hi = s->n - 1;
    while (hi - lo > 1) { int m = (lo + hi) / 2; if (s->t[m] <= t) lo = m; else hi = m; }
    double h = s->t[hi] - s->t[lo];
    return h > 0 ? s->y[lo] + (s->y[hi] - s->y[lo]) * (t - s->t[lo]) / h : s->y[lo];
}

static double sum(parser *q);

static double operand(parser *q)
{
    skip(q);
    const char *start = q->p;
    if (*q->p == '-' || *q->p == '+') { q->p++; double v = operand(q); return *start == '-' ? -v : v; }
    if (*q->p == '(')
    {
        q->p++;
        double v = sum(q);
        skip(q);
        if (*q->p != ')') return fail(q, q->p);
        q->p++;
        return v;
    }
    if (isdigit((unsigned char)*q->p) || *q->p == '.')
    {
        char *end;
        double v = strtod(q->p, &end);
        if (end == q->p) return fail(q, start);
        q->p = end;
        return v;
    }
    while (is_name((unsigned char)*q->p)) q->p++;
    for (int k = 0; k < q->c->ns && q->p > start; k++)
        if (strlen(q->c->s[k].name) == (size_t)(q->p - start) && !strncmp(q->c->s[k].name, start, q->p - start))
            return at_time(&q->c->s[k], q->c->s[0].t[q->i]);
    return fail(q, start);
}

static double product(parser *q)
{
    double v = operand(q);
    for (skip(q); *q->p == '*' || *q->p == '/'; skip(q))
    {
        char op = *q->p++;
        double w = operand(q);
        v = op == '*' ? v * w : v / w;
    }
    return v;
}

static double sum(parser *q)
{
    double v = product(q);
    for (skip(q); *q->p == '+' || *q->p == '-'; skip(q))
    {
        char op = *q->p++;
        double w = product(q);
        v = op == '+' ? v + w : v - w;
    }
    return v;
}

void *ConstructSignalCalculator(report_fn report)
{
    calc *c = calloc(1, sizeof *c);
    if (c) c->report = report;
    return c;
}

void DisposeSignalCalculator(calc *c)
{
    if (!c) return;
    for (int k = 0; k < c->ns; k++) free(c->s[k].name), free(c->s[k].t), free(c->s[k].y);
    free(c->s), free(c->t), free(c->y), free(c);
}

int CallSetSignalData(calc *c, const char *name, double *t, double *y, int n)
{
    if (!c || !name || !t || !y || n <= 0) return ST_ERROR;
    int k = 0;
    while (k < c->ns && strcmp(c->s[k].name, name)) k++;
    if (k < c->ns) free(c->s[k].name), free(c->s[k].t), free(c->s[k].y);
    else
    {
        sig *s = realloc(c->s, (c->ns + 1) * sizeof *s);
        if (!s) return ST_ERROR;
        c->s = s;
    }
    sig *s = &c->s[k];
    *s = (sig){strdup(name), malloc(n * sizeof(double)), malloc(n * sizeof(double)), n};
    if (k == c->ns) c->ns++;
    if (!s->name || !s->t || !s->y) return ST_ERROR;
    memcpy(s->t, t, n * sizeof(double)), memcpy(s->y, y, n * sizeof(double));
    return ST_OK;
}

int CallRunSignalCalculatorJob(calc *c, const char *expression, int *size)
{
    *size = 0;
    free(c->t), free(c->y);
    c->n = 0;
    int n = c->ns ? c->s[0].n : 0;
    c->t = malloc((n + 1) * sizeof(double)), c->y = malloc((n + 1) * sizeof(double));
    const char *e = expression ? expression : "";
    parser q = {c, e, NULL, 0};
    if (!n) q.bad = q.p;
    for (; !q.bad && q.i < n; q.i++)
    {
        q.p = e;
        double v = sum(&q);
        skip(&q);
        if (*q.p) fail(&q, q.p);
        c->t[q.i] = c->s[0].t[q.i], c->y[q.i] = v;
    }
    if (q.bad)
    {
        int len = 0;
        while (is_name((unsigned char)q.bad[len])) len++;
        char token[128];
        snprintf(token, sizeof token, "%.*s", len ? len : *q.bad ? 1 : 0, q.bad);
        if (c->report) c->report(ST_ERROR, 1, SIGNAL_CALCULATOR_ERROR, NULL, -1, token, e);
        return ST_ERROR;
    }
    *size = c->n = n;
    return ST_OK;
}

int CallGetCalculatedSignal(calc *c, double *t, double *y)
{
    if (!c || !c->n) return ST_ERROR;
    memcpy(t, c->t, c->n * sizeof(double)), memcpy(y, c->y, c->n * sizeof(double));
    return ST_OK;
}
