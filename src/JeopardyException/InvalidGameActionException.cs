/*
 * Exception that wraps a message and defines nothing else.
 */
using System;

namespace JeopardyException
{
public class InvalidGameActionException : Exception {
  public InvalidGameActionException(string message) : base(message) { /* no-op */ }
}
}
