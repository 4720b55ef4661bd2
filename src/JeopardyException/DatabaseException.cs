/*
 * Exception built from a message alone, with no extra fields or behaviour.
 */
using System;

namespace JeopardyException
{
public class DatabaseException : Exception {
  public DatabaseException(string message) : base(message) {}
}
}
