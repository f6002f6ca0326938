using System;

/// <summary>
/// Runs the bundled tool that removes an assembly from the global assembly cache.
/// </summary>
internal class ExternalToolRunner
{
    internal static event EventHandler OperationCompleted;

    internal static void RunTool(string name)
    {
        throw new NotImplementedException();
    }
}
