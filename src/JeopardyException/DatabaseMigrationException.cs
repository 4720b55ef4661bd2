/*
 * Message-only exception type that adds no data of its own.
 */
using System;

namespace JeopardyException
{
public class DatabaseMigrationException : Exception {
  public DatabaseMigrationException(string message) : base(message) { /* no-op */ }
}
}
