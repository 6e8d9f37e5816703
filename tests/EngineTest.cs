using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>A source of SoundManager's by name ("Music", "Ambience", "AudioSource3").</summary>
        protected static AudioSource Source(string name) => GameObject.Find("SoundManager").transform.Find(name).GetComponent<AudioSource>();

        /// <summary>The clips playing on SoundManager's 16 effect sources.</summary>
        protected static List<string> Sounds() => Enumerable.Range(0, 16).Select(i => Source("AudioSource" + i)).Where(s => s.isPlaying).Select(s => s.clip.name).ToList();

        public virtual void Dispose()
        {
            if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
            Assert.Empty(Engine.errors);
        }
    }
}
