/*
 * Holds the table of card combinations and a list of helper assets, and picks the interconnection
 * for a pair of selected cards. Helpers are asked first, in array order, and the first non-null
 * result wins; only then is the fixed table searched. An Interconnection either describes
 * replacements and an output in its fields or carries its own outputCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RalraNix
{
    [CreateAssetMenu(menuName = Consts.MenuItemRoot + "/CardInterconnections")]
    public class CardInterconnectionsData : ScriptableObject
    {
        [SerializeField] private Interconnection[] _Interconnections;
        [SerializeField] private BaseInterconnectionHelper[] _InterconnectionHelpers;
        
        public Interconnection ChooseInterconnection(IGameController gameController, CardEntity firstCard,
            CardEntity secondCard)
        {
            // A null table disables everything, including the helpers.
            if (_Interconnections == null || firstCard == null || secondCard == null)
                return null;

            if (_InterconnectionHelpers != null && _InterconnectionHelpers.Length > 0)
            {
                foreach (var interconnectionHelper in _InterconnectionHelpers)
                {
                    var interconnection = interconnectionHelper.ChooseInterconnection(gameController, firstCard, secondCard);
                    if (interconnection != null) 
                        return interconnection;
                }
            }

            foreach (var interconnection in _Interconnections)
            { 
                // Matching ignores selection order: each entry is tried as (input1, input2) and
                // then swapped.
                if (firstCard.Data.Equals(interconnection.input1) &&
                    secondCard.Data.Equals(interconnection.input2) ||
                    firstCard.Data.Equals(interconnection.input2) &&
                    secondCard.Data.Equals(interconnection.input1))
                    return interconnection;
            }

            return null;
        }

        /// <summary>
        /// Combination record edited in the inspector. Its enum fields default to their first
        /// members, Crossfade and OnLastSelected, when not set.
        /// </summary>
        [Serializable]
        public class Interconnection
        {
            public enum AnimationType
            {
                Crossfade,
                Replace,
            }
            
            public enum OutputLocation
            {
                OnLastSelected,
                OnInput1,
                OnInput2,
            }
            
            public CardData input1;
            public CardData replaceInput1WithCard;
            public AnimationType replaceInput1WithAnimation;
            
            [Space(5)]
            public CardData input2;
            public CardData replaceInput2WithCard;
            public AnimationType replaceInput2WithAnimation;
            
            [Space(5)]
            public CardData output;
            public OutputLocation outputLocation;
            public AnimationType outputAnimation;
            
            public bool executeAnimationsParallel ;

            /// <summary>
            /// Because this is an auto-property, Unity does not serialize it. Helpers set it at
            /// runtime to run custom animation in place of the declared fields.
            /// </summary>
            public IEnumerator outputCoroutine { get; set; }
        }
    }
}
