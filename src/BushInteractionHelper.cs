/*
 * Cutting a bush with scissors reveals a wrench. When the bush and scissors cards meet, the
 * returned interconnection carries only a coroutine that animates the bush card and finally turns
 * it into the wrench card. The scissors card is not touched.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    
    public class BushInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Bush;
        [SerializeField] private Sprite _BushWithWrench;
        [SerializeField] private CardData _Scissors;
        [SerializeField] private CardData _Wrench;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            var cards = SplitCards(firstCard, secondCard, _Bush, _Scissors);
            
            if (cards == null)
                return null;

            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, cards.Value.Item1, cards.Value.Item2)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity bushCard,
            CardEntity scissorsCard)
        {
            gameController.PlayCoincidenceSound();
            // A replace animation first shows the bush holding the wrench, then a crossfade moves
            // to the plain wrench sprite.
            yield return bushCard.ReplaceAnimation(_Bush.sprite, _BushWithWrench,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            yield return bushCard.CrossfadeAnimation(_BushWithWrench, _Wrench.sprite,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // SetData comes last, after the final delay, so the card keeps its bush data while the
            // animation runs.
            bushCard.SetData(_Wrench);
        }
    }
}
