/*
 * Opens the save with the key. The key and save pair yields a coroutine that empties the key card
 * while the save shows the key inserted. The save then shows a fig inside and crossfades to the
 * fig card, and finally the controller is notified that the fig was found. The key card ends as
 * empty and the save card as the fig.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    public class SaveAndKeyInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Key;
        [SerializeField] private CardData _Save;
        [SerializeField] private CardData _Fig;
        [SerializeField] private CardData _Empty;
        [SerializeField] private Sprite _SaveWithKey;
        [SerializeField] private Sprite _SaveWithFig;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            // Item1 is the key and Item2 the save.
            var cards = SplitCards(firstCard, secondCard, _Key, _Save);
            
            if (cards == null)
                return null;

            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, cards.Value.Item1, cards.Value.Item2)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity keyCard, 
            CardEntity saveCard)
        {
            gameController.PlayCoincidenceSound();
            // The key fade-out and the save replace run in parallel on the controller; both yields
            // are needed before the next stage.
            var firstCoroutine = gameController.StartCoroutine(keyCard.CrossfadeAnimation(
                _Key.sprite, _Empty.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear));
            var secondCoroutine = gameController.StartCoroutine(saveCard.ReplaceAnimation(_Save.sprite,
                _SaveWithKey, GameController.CardAnimationDuration, EasingFunction.Ease.Linear));
            yield return firstCoroutine;
            yield return secondCoroutine;
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // The later stages run one after another, on the save card only.
            yield return saveCard.ReplaceAnimation(_SaveWithKey, _SaveWithFig,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            yield return saveCard.CrossfadeAnimation(_SaveWithFig, _Fig.sprite, GameController.CardAnimationDuration,
                EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // Data is set before NotifyFigFound, so anything reacting to the notification already
            // sees the fig and empty cards in place.
            saveCard.SetData(_Fig);
            keyCard.SetData(_Empty);
            gameController.NotifyFigFound();
        }
    }
}
