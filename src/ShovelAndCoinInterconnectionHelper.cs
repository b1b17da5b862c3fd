/*
 * Extends the shovel helper to hide a coin in grassy ground. It keeps the base decision, and for
 * digs into ground with grass it counts them in the controller's DiggedGround. On one chosen dig
 * it swaps in a coroutine that reveals a coin instead.
 */
using System.Collections;
using UnityEngine;

namespace RalraNix
{
    [CreateAssetMenu(menuName = MenuItemRoot + "/CoinInterconnectionHelper")]
    public class ShovelAndCoinInterconnectionHelper : ShovelInterconnectionHelper
    {
        [SerializeField, Header("Coin Related Logic")] private CardData _GroundWithGrass;
        [SerializeField] private CardData _Coin;
        [SerializeField] private Sprite _CoinInGround;

        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            var interconnection = base.ChooseInterconnection(gameController, firstCard, secondCard);

            // Pairs without a shovel and pairs the base rejects pass through as null and are not
            // counted.
            if (interconnection == null)
                return null;

            if (firstCard.Data.Equals(_GroundWithGrass) || secondCard.Data.Equals(_GroundWithGrass))
            {
                if (DebugConfig.Instance.PlaceCoinInFirstGround)
                {
                    // Example: with the debug flag off, the coin appears when DiggedGround is 2
                    // before the increment, which is the third grass dig; with the flag on, it
                    // appears on the first.
                    if (gameController.DiggedGround == 0)
                        interconnection.outputCoroutine =
                            CustomCoroutine(gameController, firstCard, secondCard);
                }
                else
                {
                    if (gameController.DiggedGround == 2)
                        interconnection.outputCoroutine =
                            CustomCoroutine(gameController, firstCard, secondCard);
                }
                // The counter rises on every call that reaches this point, whether or not this dig
                // produced the coin.
                gameController.DiggedGround++;
            }
            
            return interconnection;
        }

        private IEnumerator CustomCoroutine(IGameController gameController, CardEntity firstCard, CardEntity secondCard)
        {
            gameController.PlayCoincidenceSound();

            // Determine which card is the shovel and which card is the ground.
            CardEntity shovelCard = IsShovel(firstCard.Data) ? firstCard : secondCard;
            CardEntity groundWithGrassCard = IsShovel(firstCard.Data) ? secondCard : firstCard;

            yield return groundWithGrassCard.CrossfadeAnimation(
                groundWithGrassCard.Data.sprite, _CoinInGround, GameController.CardAnimationDuration);
            
            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);

            yield return groundWithGrassCard.CrossfadeAnimation(
                _CoinInGround, _Coin.sprite, GameController.CardAnimationDuration);

            yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            
            // A clean shovel gets the dirty-shovel replace animation; an already dirty one skips
            // it.
            if (!IsDirtyShovel(shovelCard.Data))
            {
                yield return shovelCard.ReplaceAnimation(ShovelClean.sprite, ShovelDirty.sprite, GameController.CardAnimationDuration);
                yield return new WaitForSeconds(GameController.CardAfterRevealDelay);
            }
            
            // The ground becomes the coin card rather than plain ground, and the shovel ends
            // dirty.
            groundWithGrassCard.SetData(_Coin);
            shovelCard.SetData(ShovelDirty);
        }
    }
}
