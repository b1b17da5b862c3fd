// Stand-in for the engine's Animator: states with a length, a next state, a turn of the
// animator's transform between two Euler angles, and state behaviours told of enter and exit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// One state of the controller, as the host builds it. A length of 0 holds the state.
    /// </summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length;
        public string next;
        public Vector3 rotateFrom, rotateTo;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();

        private AnimatorState _current;
        private float _time;

        public void Play(string stateName) => Enter(states.Find(s => s.name == stateName));

        private void Enter(AnimatorState state)
        {
            if (_current != null)
            {
                _current.behaviours.ForEach(b => b.OnStateExit(this, default, 0));
            }

            _current = state;
            _time = 0;
            if (state == null) return;
            state.behaviours.ForEach(b => b.OnStateEnter(this, default, 0));
            Apply(0);
        }

        private void Apply(float progress)
        {
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(_current.rotateFrom, _current.rotateTo, progress));
        }

        /// <summary>
        /// Runs the current state on by deltaTime; at its end the next state is entered.
        /// </summary>
        internal void Tick(float deltaTime)
        {
            if (_current == null || _current.length <= 0) return;
            _time += deltaTime;
            Apply(_time / _current.length);
            if (_time >= _current.length)
            {
                Enter(states.Find(s => s.name == _current.next));
            }
        }
    }
}
