/*
 * Exception that carries only a message and adds nothing else.
 */
using System;

namespace JeopardyException
{
public class DataLoadException : Exception {
  public DataLoadException(string message) : base(message) { /* no-op */ }
}
}
