/*
 * Message-only exception type with no added state or behaviour.
 */
using System;

namespace JeopardyException
{
public class InvalidAccessException : Exception {
  public InvalidAccessException(string message) : base(message) { /* no-op */ }
}
}
