/*
 * Moves a movable card into an empty slot. When one card is the empty card and the other is
 * flagged movable, the returned interconnection's coroutine crossfades both cards at once and then
 * swaps their data. Pairs with no empty card or with a non-movable partner yield null.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    
    public class EmptyInterconnectionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Empty;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            CardEntity emptyCardEntity = null;
            CardEntity movableCardEntity = null;
            
            // The first card is checked for emptiness before the second. If the first is empty and
            // the second is not movable, the pair is rejected without looking further.
            if (firstCard.Data.Equals(_Empty))
            {
                emptyCardEntity = firstCard;
                if (secondCard.Data.movable)
                    movableCardEntity = secondCard;
            }
            else if (secondCard.Data.Equals(_Empty))
            {
                emptyCardEntity = secondCard;
                if (firstCard.Data.movable)
                    movableCardEntity = firstCard;
            }

            if (emptyCardEntity != null && movableCardEntity != null)    
                return new CardInterconnectionsData.Interconnection()
                {
                    outputCoroutine = CustomCoroutine(gameController, movableCardEntity, emptyCardEntity)
                };

            return null;
        }
        
        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity movableCard,
            CardEntity emptyCard)
        {
            gameController.PlayCoincidenceSound();
            // Both crossfades are started on the controller so they run in parallel. Waiting on
            // each one afterwards resumes only once both are done.
            var firstCoroutine =
                gameController.StartCoroutine(movableCard.CrossfadeAnimation(movableCard.Data.sprite, 
                    emptyCard.Data.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear));
            
            var secondCoroutine =
                gameController.StartCoroutine(emptyCard.CrossfadeAnimation(emptyCard.Data.sprite, 
                    movableCard.Data.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear));
            
            yield return firstCoroutine;
            yield return secondCoroutine;
            
            // Order matters here: the empty card must take movableCard.Data before movableCard is
            // reset to empty, or the moved data would be lost.
            emptyCard.SetData(movableCard.Data);
            movableCard.SetData(_Empty);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
        }
    }
}
