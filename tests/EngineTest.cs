using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts from an empty world with its own PlayerPrefs folder, and fails on a script error.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "gladiator-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Engine.Reset(prefsDir);
            UnityEngine.Random.InitState(7);
        }

        public virtual void Dispose()
        {
            if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
            Assert.Empty(Engine.errors);
        }
    }
}
