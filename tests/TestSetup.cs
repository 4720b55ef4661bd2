using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps its state in static stores and singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class TestSetup
    {
        /// <summary>
        /// Gives the run its own data folder before any game type loads, since static paths
        /// (Application.persistentDataPath, ReferenceDataStore.RefDataPath) read it once.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        }

        /// <summary>A fresh, not yet existing file path inside the run's data folder.</summary>
        internal static string NewFile(string extension)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), Guid.NewGuid().ToString("N") + extension);
        }
    }
}
