// Stand-in for the engine's timeline player: the host gives it a length, markers (a time and
// what they call) and tracks (what the timeline sets at a time).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        GameTime,
        UnscaledGameTime
    }

    public class PlayableDirector : Behaviour
    {
        private readonly HashSet<int> _fired = new HashSet<int>();
        private bool _playing;

        public double time { get; set; }

        public double duration { get; set; }

        public DirectorUpdateMode timeUpdateMode { get; set; }

        public List<(double time, Action call)> markers { get; } = new List<(double, Action)>();

        public List<Action<double>> tracks { get; } = new List<Action<double>>();

        public void Play()
        {
            _fired.Clear();
            _playing = true;
        }

        /// <summary>
        /// Sets every track to the current time, without playing.
        /// </summary>
        public void Evaluate() => tracks.ForEach(track => track(time));

        internal void Tick()
        {
            if (!_playing) return;
            var step = timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            time = Math.Min(duration, time + step);
            Evaluate();
            for (var i = 0; i < markers.Count; i++)
            {
                if (markers[i].time <= time && _fired.Add(i)) markers[i].call();
            }

            _playing = time < duration;
        }
    }
}
