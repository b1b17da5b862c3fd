/*
 * Handles trading the coin at the flashlight machine. The coin and machine pair yields a coroutine
 * that clears the coin card and shows the machine holding a flashlight. It then fades the
 * flashlight into the former coin slot while the machine returns to its normal sprite, both at
 * once. Afterwards the coin card becomes the flashlight and the machine keeps its original data.
 */
using System.Collections;
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    
    public class FlashlightInterconnectionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _Coin;
        [SerializeField] private CardData _Flashlight;
        [SerializeField] private CardData _FlashlightMachine;
        [SerializeField] private Sprite _FlashlightMachineWithFlashlight;
        [SerializeField] private CardData _Empty;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            // The pair checked is coin and machine; the _Flashlight data is only the result.
            var cards = SplitCards(firstCard, secondCard, _Coin, _FlashlightMachine);
            
            if (cards == null)
                return null;

            (CardEntity coinCard, CardEntity flashlightMachineCard) = cards.Value;
            
            return new CardInterconnectionsData.Interconnection()
            {
                outputCoroutine = CustomCoroutine(gameController, coinCard, flashlightMachineCard)
            };
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity coinCard,
            CardEntity flashlightMachineCard)
        {
            gameController.PlayCoincidenceSound();
            // These two steps run one after another, not in parallel: the coin clears first, then
            // the machine swaps in.
            yield return coinCard.CrossfadeAnimation(_Coin.sprite, _Empty.sprite, GameController.CardAnimationDuration,
                EasingFunction.Ease.Linear, EasingFunction.Ease.Linear);
            yield return flashlightMachineCard.ReplaceAnimation(_FlashlightMachine.sprite,
                _FlashlightMachineWithFlashlight, GameController.CardAnimationDuration, EasingFunction.Ease.Linear);
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            
            // Started on the controller so both animations run at the same time; the two yields
            // below wait for both.
            var firstCoroutine = gameController.StartCoroutine(coinCard.CrossfadeAnimation(_Empty.sprite,
                _Flashlight.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear, EasingFunction.Ease.Linear));
            var secondCoroutine = gameController.StartCoroutine(flashlightMachineCard.ReplaceAnimation(_FlashlightMachineWithFlashlight, _FlashlightMachine.sprite, GameController.CardAnimationDuration, EasingFunction.Ease.Linear));
            yield return firstCoroutine;
            yield return secondCoroutine;
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            coinCard.SetData(_Flashlight);
            // Sets the machine back to its plain data, matching its restored sprite.
            flashlightMachineCard.SetData(_FlashlightMachine);
        }
    }
}
