// Stand-in for the FMOD audio engine and its engine integration (an audio device: not rebuilt).
// Handles are structs as in FMOD: a default or released one does nothing. A sound that starts
// prints "sound: <event path>"; buses keep their volume and mute.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public struct EventInstance
    {
        internal int handle;

        public void start()
        {
            if (FMODUnity.RuntimeManager.events.TryGetValue(handle, out var path)) FMODUnity.RuntimeManager.Start(handle, path);
        }

        /// <summary>
        /// The stop mode is ignored; FMOD lets ALLOWFADEOUT finish its release before stopping.
        /// </summary>
        public void stop(STOP_MODE mode) => FMODUnity.RuntimeManager.playing.Remove(handle);

        public void release() => FMODUnity.RuntimeManager.events.Remove(handle);
    }

    public struct Bus
    {
        internal string path;

        public void setVolume(float volume)
        {
            if (path != null) FMODUnity.RuntimeManager.buses[path] = (volume, FMODUnity.RuntimeManager.buses[path].mute);
        }

        public void setMute(bool mute)
        {
            if (path != null) FMODUnity.RuntimeManager.buses[path] = (FMODUnity.RuntimeManager.buses[path].volume, mute);
        }

        public void getVolume(out float volume) => volume = path == null ? 0 : FMODUnity.RuntimeManager.buses[path].volume;

        public void getMute(out bool mute) => mute = path != null && FMODUnity.RuntimeManager.buses[path].mute;
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        internal static readonly Dictionary<int, string> events = new Dictionary<int, string>();
        internal static readonly Dictionary<int, string> playing = new Dictionary<int, string>();
        internal static readonly Dictionary<string, (float volume, bool mute)> buses = new Dictionary<string, (float, bool)>();
        private static int _lastHandle;

        /// <summary>
        /// The event paths that have started and not stopped.
        /// </summary>
        public static IEnumerable<string> Playing => playing.Values;

        /// <summary>
        /// FMOD throws on an unknown event path; any path works here.
        /// </summary>
        public static EventInstance CreateInstance(string path)
        {
            events[++_lastHandle] = path;
            return new EventInstance { handle = _lastHandle };
        }

        public static void PlayOneShot(string path) => Start(0, path);

        /// <summary>
        /// The position is ignored, unlike FMOD's 3D one-shot.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position) => Start(0, path);

        public static Bus GetBus(string path)
        {
            // An unknown bus path throws in FMOD; here it gets a new bus at volume 1, unmuted.
            if (!buses.ContainsKey(path)) buses[path] = (1, false);
            return new Bus { path = path };
        }

        internal static void Start(int handle, string path)
        {
            if (handle != 0) playing[handle] = path;
            Console.WriteLine("sound: " + path);
        }

        internal static void Reset()
        {
            events.Clear();
            playing.Clear();
            buses.Clear();
        }
    }
}
