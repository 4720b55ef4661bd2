/*
 * Exception carrying a single message and no extra data.
 */
using System;

namespace JeopardyException
{
public class InvalidValueException : Exception {
  public InvalidValueException(string message) : base(message) { /* no-op */ }
}
}
