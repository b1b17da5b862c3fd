/*
 * Splits a medium stone with the chisel. The stone and chisel pair yields a coroutine that
 * crossfades the stone to its halves, then to the empty sprite, and finally turns the stone card
 * into the empty card. The chisel card is not changed.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    public class MediumStoneInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _MediumStone;
        [SerializeField] private CardData _Chisel;
        [SerializeField] private Sprite _MediumStoneInHalves;
        [SerializeField] private CardData _Empty;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            // SplitCards puts the stone first and the chisel second, whatever the selection order.
            var cards = SplitCards(firstCard, secondCard, _MediumStone, _Chisel);
            
            if (cards == null)
                return null;

            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, cards.Value.Item1, cards.Value.Item2)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity mediumStoneCard,
            CardEntity chiselCard)
        {
            gameController.PlayCoincidenceSound();
            // Each crossfade is followed by the reveal delay, giving two visible stages.
            yield return mediumStoneCard.CrossfadeAnimation(_MediumStone.sprite, _MediumStoneInHalves,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            yield return mediumStoneCard.CrossfadeAnimation(_MediumStoneInHalves, _Empty.sprite,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // Data changes only after the last delay; until then the card still counts as the
            // medium stone.
            mediumStoneCard.SetData(_Empty);
        }
    }
}
