/*
 * An animator state behaviour: when its state exits, it tells the CardEntity provided by the base
 * class as Behaviour which transition, set in the inspector, has finished.
 */
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    public class CardOpenCloseSMB : TypedSMB<CardEntity>
    {
        public enum Type
        {
            Open,
            Close
        }

        [SerializeField]
        private Type _Type;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Behaviour.NotifyOnTransitionFinished(_Type);
        }
    }
}
