/*
 * Dropping the guillotine on the lemon cuts it. If the controller holds no keys, the lemon reveals
 * a key and the card becomes the key; otherwise the halves are empty and the card becomes empty.
 * The guillotine drops in parallel with the lemon animation and is raised back at the end, keeping
 * its data.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    public class LemonAndKeyInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Guillotine;
        [SerializeField] private CardData _Lemon;
        [SerializeField] private CardData _Key;
        [SerializeField] private CardData _Empty;
        [SerializeField] private Sprite _LemonWithKey;
        [SerializeField] private Sprite _LemonInHalvesNoKey;
        [SerializeField] private Sprite _GuillotinePulledDown;
        
        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            // Item1 is the guillotine and Item2 the lemon, matching the coroutine's parameter
            // order.
            var cards = SplitCards(firstCard, secondCard, _Guillotine, _Lemon);
            
            if (cards == null)
                return null;

            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, cards.Value.Item1, cards.Value.Item2)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, 
            CardEntity guillotineCard, CardEntity lemonCard)
        {
            gameController.PlayCoincidenceSound();
            var firstCoroutine = gameController.StartCoroutine(guillotineCard.ReplaceAnimation(_Guillotine.sprite,
                _GuillotinePulledDown, GameController.CardAnimationDuration, EasingFunction.Ease.Linear));
            // NumberOfKeys is read here to pick the sprite and again after the delay to pick the
            // branch. The two agree only if the count does not change while the animations run.
            var secondCoroutine = gameController.StartCoroutine(lemonCard.CrossfadeAnimation(
                _Lemon.sprite, gameController.NumberOfKeys <= 0 ? _LemonWithKey : _LemonInHalvesNoKey,
                GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear));
            yield return firstCoroutine;
            yield return secondCoroutine;
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // Example: with NumberOfKeys at 0 the lemon shows the key and the count becomes 1, so
            // cutting another lemon later takes the empty branch.
            if (gameController.NumberOfKeys <= 0)
            {
                yield return lemonCard.CrossfadeAnimation(_LemonWithKey, _Key.sprite,
                    GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
                // The count is set to 1, not incremented.
                gameController.NumberOfKeys = 1;
                lemonCard.SetData(_Key);
            }
            else
            {
                yield return lemonCard.CrossfadeAnimation(_LemonInHalvesNoKey, _Empty.sprite,
                    GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
                lemonCard.SetData(_Empty);
            }
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            // The guillotine is restored only after the lemon card's data has been set.
            yield return guillotineCard.ReplaceAnimation(_GuillotinePulledDown,
                _Guillotine.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
        }
    }
}
