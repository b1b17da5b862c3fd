/*
 * Turns a big stone with a crack into a save card when it is paired with the chisel.
 * ChooseInterconnection builds an interconnection that carries only an outputCoroutine. That
 * coroutine plays a two-step crossfade on the stone card and leaves the chisel card unchanged.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    
    public class BigStoneWithCrackInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _BigStoneWithCrack;
        [SerializeField] private Sprite _BigStoneInHalves;
        [SerializeField] private CardData _Chisel;
        [SerializeField] private CardData _Save;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            // SplitCards makes Item1 the stone and Item2 the chisel, whichever card was selected
            // first.
            var cards = SplitCards(firstCard, secondCard, _BigStoneWithCrack, _Chisel);
            
            if (cards == null)
                return null;

            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, cards.Value.Item1, cards.Value.Item2)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity bigStoneWithCrackCard,
            CardEntity chiselCard)
        {
            gameController.PlayCoincidenceSound();
            // The stone sprite crossfades to the halves, then to the save sprite, with the reveal
            // delay after each step.
            yield return bigStoneWithCrackCard.CrossfadeAnimation(_BigStoneWithCrack.sprite, _BigStoneInHalves,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            yield return bigStoneWithCrackCard.CrossfadeAnimation(_BigStoneInHalves, _Save.sprite,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // The card's data changes only after both animations and delays finish, so until the
            // coroutine ends the card still counts as the cracked stone.
            bigStoneWithCrackCard.SetData(_Save);
        }
    }
}
