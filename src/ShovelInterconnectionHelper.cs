/*
 * Handles digging with a shovel. Pairing a clean or dirty shovel with a card listed in
 * _TurnsIntoGround, or with ground holding a seed, yields an interconnection described by its
 * fields rather than a coroutine. The non-shovel card becomes plain ground, or a ground pile when
 * it held a seed, and a clean shovel is replaced by the dirty one. The protected accessors and
 * IsShovel let subclasses reuse these assets.
 */
using System;
using UnityEngine;

namespace RalraNix
{
    public class ShovelInterconnectionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Shovel;
        [SerializeField] private CardData _ShovelDirty;
        [SerializeField] private CardData _Ground;
        [SerializeField] private CardData[] _TurnsIntoGround;
        [SerializeField] private CardData[] _UseReplaceAnimationOnThisCards;
        [SerializeField] private CardData _GroundWithSeedInHole;
        [SerializeField] private CardData _GroundPile;

        protected CardData Ground
        {
            get
            {
                return _Ground;
            }
        }
        
        protected CardData ShovelClean
        {
            get
            {
                return _Shovel;
            }
        }
        
        protected CardData ShovelDirty
        {
            get
            {
                return _ShovelDirty;
            }
        }

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            CardData shovelCard = null;
            CardData otherCard = null;

            // Only CardData values are compared, so the shovel side is found by data; if both
            // cards are shovels, the first one is taken as the shovel.
            if (IsShovel(firstCard.Data))
            {
                shovelCard = firstCard.Data;
                otherCard = secondCard.Data;
            }
            else if (IsShovel(secondCard.Data))
            {
                shovelCard = secondCard.Data;
                otherCard = firstCard.Data;
            }

            if (shovelCard == null)
                return null;

            // Plain ground is rejected first, even if it is also listed in _TurnsIntoGround.
            if (otherCard.Equals(_Ground))
                return null;
            
            if (!IsTransferableToGround(otherCard) && !otherCard.Equals(_GroundWithSeedInHole))
                return null;

            var interconnection = new CardInterconnectionsData.Interconnection();
            // The inputs keep the selection order, so the output location below must point at
            // whichever input is the non-shovel card.
            interconnection.input1 = firstCard.Data;
            interconnection.input2 = secondCard.Data;
            interconnection.output = _Ground;

            // Example: with the shovel selected first and grass second, input1 is the shovel. A
            // clean shovel is replaced by the dirty one, and the ground output lands on input2.
            if (shovelCard.Equals(firstCard.Data))
            {
                if (!IsDirtyShovel(shovelCard))
                {
                    interconnection.replaceInput1WithCard = _ShovelDirty;
                    interconnection.replaceInput1WithAnimation = 
                        CardInterconnectionsData.Interconnection.AnimationType.Replace;
                }
                interconnection.outputLocation = CardInterconnectionsData.Interconnection.OutputLocation.OnInput2;
                
                // For a card not in the list, outputAnimation keeps its default, Crossfade.
                if (UseReplaceAnimation(secondCard.Data))
                    interconnection.outputAnimation = CardInterconnectionsData.Interconnection.AnimationType.Replace;
            }
            else
            {
                if (!IsDirtyShovel(shovelCard))
                {
                    interconnection.replaceInput2WithCard = _ShovelDirty;
                    interconnection.replaceInput2WithAnimation = 
                        CardInterconnectionsData.Interconnection.AnimationType.Replace;
                }
                interconnection.outputLocation = CardInterconnectionsData.Interconnection.OutputLocation.OnInput1;
                
                if (UseReplaceAnimation(firstCard.Data))
                    interconnection.outputAnimation = CardInterconnectionsData.Interconnection.AnimationType.Replace;
            }
            // Applied last, so it overrides both the ground output and any Replace animation
            // chosen above.
            if (otherCard.Equals(_GroundWithSeedInHole))
            {
                interconnection.output = _GroundPile;
                interconnection.outputAnimation = CardInterconnectionsData.Interconnection.AnimationType.Crossfade;
            }

            return interconnection;
        }
        
        private bool UseReplaceAnimation(CardData card)
        {
            return Array.Exists(_UseReplaceAnimationOnThisCards, c => card.Equals(c));
        }

        private bool IsTransferableToGround(CardData card)
        {
            return Array.Exists(_TurnsIntoGround, c => card.Equals(c));
        }

        /// <summary>
        /// Both clean and dirty shovels count; ShovelAndCoinInterconnectionHelper also uses this to
        /// tell the shovel from the ground.
        /// </summary>
        protected bool IsShovel(CardData card)
        {
            return _Shovel.Equals(card) || _ShovelDirty.Equals(card);
        }

        public bool IsDirtyShovel(CardData card)
        {
            return _ShovelDirty.Equals(card);
        }
    }
}
