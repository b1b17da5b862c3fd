using UnityEngine;

namespace m039.Common
{
    /// <summary>
    /// A state behaviour that knows the T on its animator's GameObject.
    /// </summary>
    public class TypedSMB<T> : StateMachineBehaviour where T : Component
    {
        public T Behaviour { get; private set; }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Behaviour = animator.GetComponent<T>();
        }
    }
}
