/*
 * Drives a native FMI co-simulation solver through its lifecycle: Initialization prepares it and
 * enters initialization mode, ExitInitializationMode leaves it, DoStep advances time, SetFMIInputs
 * and GetFMIOutputs exchange indexed values, and Terminate ends the run. Every call goes through
 * the shared _nativeSolver, which Dispose nulls, so no call may follow Dispose. Failures during
 * Initialization are kept in ErrorsAndWarnings for ResumeErrorAndWarningMessage to format.
 */
using Renbevia.Data;
using Renbevia.Data.Analysis;

namespace Renbevia.Data.Analysis;

public class FMIAnalysisJob : TransientAnalysisJob
{
    public FMIAnalysisJob(TransientSolver solver, string name) : base(solver, name, null)
    {
        SolverType = SolverType.FMICoSimulationType;
    }

    /// <summary>
    /// Runs three steps in order and stops at the first non-OK one; each failure appends one Error
    /// entry naming the failed call and returns Status.Error, so later steps are skipped.
    /// </summary>
    public Status Initialization(bool is_log_enabled)
    {
        if (_init() != Status.OK)
        {
            ErrorsAndWarnings.Add(new ErrorOrWarning
            {
                Status = Status.Error,
                Code = ErrorOrWarningCode.FMICSharpError,
                CompilationError = "_init() failed"
            });
            return Status.Error;
        }

        if (_nativeSolver.FMISetDebugLogging(is_log_enabled) != Status.OK)
        {
            ErrorsAndWarnings.Add(new ErrorOrWarning
            {
                Status = Status.Error,
                Code = ErrorOrWarningCode.FMISolverError,
                CompilationError = "FMISetDebugLogging() failed"
            });
            return Status.Error;
        }

        // Under the FMI standard, ExitInitializationMode must follow this before any DoStep.
        if (_nativeSolver.FMIEnterInitializationMode() != Status.OK)
        {
            ErrorsAndWarnings.Add(new ErrorOrWarning
            {
                Status = Status.Error,
                Code = ErrorOrWarningCode.FMISolverError,
                CompilationError = "FMIEnterInitializationMode() failed"
            });
            return Status.Error;
        }

        return Status.OK;
    }

    public Status ExitInitializationMode()
    {
        return _nativeSolver.FMIExitInitializationMode();
    }

    public Status DoStep(double stepSize)
    {
        return _nativeSolver.FMIDoStep(stepSize);
    }



    public Status Terminate()
    {
        // On failure returns Error without releasing the native solver, leaving that to Dispose.
        if (_nativeSolver.FMITerminate() != Status.OK)
        {
            return Status.Error;
        }

        _nativeSolver?.DisposeNativeSolver();
        return Status.OK;
    }

    public Status SetFMIInputs(nuint[] index, double[] values)
    {
        // Null arrays or unequal lengths return Error before any native call; empty arrays pass
        // with a count of zero.
        if (index == null || values == null || index.Length != values.Length)
        {
            return Status.Error;
        }

        return _nativeSolver.SetFMIInputs(index, values, (nuint)index.Length);
    }

    public Status GetFMIOutputs(nuint[] index, double[] values)
    {
        if (index == null || values == null || index.Length != values.Length)
            return Status.Error;

        // Any non-OK native status is reported as Error.
        Status status = _nativeSolver.GetFMIOutputs(index, values, (nuint)index.Length);
        if (status != Status.OK)
            return Status.Error;
        else
            return Status.OK;
    }

    public override void Dispose()
    {
        // Dispose of the native solver first
        if (_nativeSolver != null)
        {
            _nativeSolver.Dispose();
        }
        // Nulling after release lets a second Dispose skip the null check instead of releasing
        // again.
        _nativeSolver = null;

        // Then clean up managed resources
        _updateResultJobs = null;
        _getScopeData = null;

        // Call signals clear after disposing solver
        Signals?.Clear();
    }

    public string ResumeErrorAndWarningMessage(string msg)
    {
        if (ErrorsAndWarnings.Count == 0)
        {
            return msg;
        }

        // Example: msg "Run failed" with one entry of Status Error, CompilationError "x" and Code
        // FMISolverError gives "Run failed, nb of errors and Warnings: 1", then the line "-
        // Status: Error, CompilationError: x, Code: FMISolverError, "; empty fields are left out.
        string message = msg + $", nb of errors and Warnings: {ErrorsAndWarnings.Count}" + "\n";
        foreach (ErrorOrWarning errorOrWarn in ErrorsAndWarnings)
        {
            message += $"- Status: {errorOrWarn.Status}, "
                + (!string.IsNullOrEmpty(errorOrWarn.CompilationError) ? $"CompilationError: {errorOrWarn.CompilationError}, " : "")
                + (errorOrWarn.Code != ErrorOrWarningCode.NoErrorOrWarning ? $"Code: {errorOrWarn.Code}, " : "")
                + (!string.IsNullOrEmpty(errorOrWarn.DeviceOrConnectorName) ? $"DeviceOrConnectorName: {errorOrWarn.DeviceOrConnectorName}, " : "")
                + (!string.IsNullOrEmpty(errorOrWarn.ParameterName) ? $"ParameterName: {errorOrWarn.ParameterName}, " : "")
                + (!string.IsNullOrEmpty(errorOrWarn.ParameterExpression) ? $"ParameterExpression: {errorOrWarn.ParameterExpression}, " : "") +
                "\n";
        }
        return message;
    }
}
