// Stand-in for the XNA Framework 3.1: XACT audio (engine, banks, cues, categories).
// No sound is made. The engine and banks only check that their files exist; relative paths are
// taken from the program's folder and '\' is read as '/'. A cue keeps its play state, and a
// category keeps the volume set on it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        Immediate
    }

    internal static class AudioFile
    {
        public static void Open(string path)
        {
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Replace('\\', '/'));
            using (File.OpenRead(fullPath))
            {
            }
        }
    }

    public class AudioEngine
    {
        private readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

        public AudioEngine(string settingsFile)
        {
            AudioFile.Open(settingsFile);
        }

        /// <summary>The same category object for the same name.</summary>
        public AudioCategory GetCategory(string name)
        {
            AudioCategory category;
            if (!categories.TryGetValue(name, out category))
            {
                category = new AudioCategory();
                categories.Add(name, category);
            }
            return category;
        }

        public void Update()
        {
        }
    }

    public class AudioCategory
    {
        internal AudioCategory()
        {
            Volume = 1f;
        }

        /// <summary>The last volume given to SetVolume (1 before any).</summary>
        public float Volume { get; private set; }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioFile.Open(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioFile.Open(filename);
        }

        /// <summary>A new prepared cue each call.</summary>
        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    /// <summary>
    /// Prepared until played; a cue plays only once. Once played it stays playing, since no
    /// time passes for sounds, until stopped. A paused cue is still playing.
    /// </summary>
    public class Cue : IDisposable
    {
        internal Cue(string name)
        {
            Name = name;
            IsPrepared = true;
        }

        public string Name { get; private set; }
        public bool IsPrepared { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; }

        public void Play()
        {
            if (!IsPrepared)
            {
                throw new InvalidOperationException("Cue \"" + Name + "\" has already been played.");
            }
            IsPrepared = false;
            IsPlaying = true;
        }

        public void Pause()
        {
            if (IsPlaying)
            {
                IsPaused = true;
            }
        }

        public void Resume()
        {
            IsPaused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            IsPrepared = false;
            IsPlaying = false;
            IsPaused = false;
            IsStopped = true;
        }

        public void Dispose()
        {
            Stop(AudioStopOptions.Immediate);
        }
    }
}
