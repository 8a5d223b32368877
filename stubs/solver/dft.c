/* Stand-in for the DFT of the maker's native solver library (plain stand-in, not the maker's solver):
   NonUniformelySampledDFT by its definition, the Fourier coefficient of the piecewise-linear signal
   over [xmin, xmax], c = (2/T) * integral of y(t) e^(-j 2 pi f t) dt (1/T at f = 0), so |c| is the
   amplitude of the harmonic; trapezoid rule on the samples, the window ends interpolated. */
#include "solver.h"
#include <math.h>

int NonUniformelySampledDFT(double *x, double *y, int n, double f, double xmin, double xmax, double *re, double *im)
{
    if (!x || !y || n < 2 || !(xmax > xmin)) return ST_ERROR;
    double w = 2 * M_PI * f, sr = 0, si = 0;
    for (int i = 0; i + 1 < n; i++)
    {
        double a = fmax(x[i], xmin), b = fmin(x[i + 1], xmax), h = x[i + 1] - x[i];
        if (!(b > a) || !(h > 0)) continue;
        double ya = y[i] + (y[i + 1] - y[i]) * (a - x[i]) / h, yb = y[i] + (y[i + 1] - y[i]) * (b - x[i]) / h;
        sr += (b - a) / 2 * (ya * cos(w * a) + yb * cos(w * b));
        si -= (b - a) / 2 * (ya * sin(w * a) + yb * sin(w * b));
    }
    double k = (f == 0 ? 1 : 2) / (xmax - xmin);
    *re = k * sr, *im = k * si;
    return ST_OK;
}
