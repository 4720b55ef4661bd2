/*
 * Exception that carries a message and defines nothing beyond that.
 */
using System;

namespace JeopardyException
{
public class DatabaseReadException : Exception {
  public DatabaseReadException(string message) : base(message) {}
}
}
