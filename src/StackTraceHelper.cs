using System.Diagnostics;

public static class StackTraceHelper {
  /// <summary>
  /// Gets current stacktrace.
  /// </summary>
  /// <returns>The stack trace.</returns>
  /// <param name="framesToSkip">2 by default - 1 for self, one for caller.</param>
  public static StackTrace GetStackTrace(int framesToSkip = 2) {
    // Passing true captures file names and line numbers where debug symbols allow, which costs
    // more than a plain trace.
    return new StackTrace(framesToSkip, true);
  }

  /// <summary>
  /// Gets current stacktrace string.
  /// </summary>
  /// <returns>The stack trace string.</returns>
  /// <param name="framesToSkip">2 by default - 1 for self, one for caller.</param>
  public static string GetStackTraceString(int framesToSkip = 2) {
    return GetStackTrace(framesToSkip).ToString();
  }
}
