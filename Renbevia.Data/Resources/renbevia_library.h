/* Header copied beside a user's C file by the "C Code (External File)" block (C_Code_External).
 * Compiled with -D RENBEVIA_EXTERNAL_LIB_EXPORT, the macro marks a function as exported from the
 * library. The entry points are the ones the ExternalLibError_* codes name. */
#ifndef RENBEVIA_LIBRARY_H
#define RENBEVIA_LIBRARY_H

#ifdef RENBEVIA_EXTERNAL_LIB_EXPORT
#undef RENBEVIA_EXTERNAL_LIB_EXPORT
#ifdef _WIN32
#define RENBEVIA_EXTERNAL_LIB_EXPORT __declspec(dllexport)
#else
#define RENBEVIA_EXTERNAL_LIB_EXPORT __attribute__((visibility("default")))
#endif
#else
#define RENBEVIA_EXTERNAL_LIB_EXPORT
#endif

#ifdef __cplusplus
extern "C" {
#endif

RENBEVIA_EXTERNAL_LIB_EXPORT void initialize(void);
RENBEVIA_EXTERNAL_LIB_EXPORT void calculateOutputs(double* inputs, double* outputs);
RENBEVIA_EXTERNAL_LIB_EXPORT void terminate(void);
RENBEVIA_EXTERNAL_LIB_EXPORT void getSnapshot(void);

#ifdef __cplusplus
}
#endif

#endif
