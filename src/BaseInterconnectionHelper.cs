/*
 * Interconnection helpers are ScriptableObject assets that look at two selected cards and return
 * either a custom interconnection or null, leaving the decision to later helpers or table entries.
 * SplitCards maps two expected CardData values onto the two entities in either order.
 */
using UnityEngine;

namespace RalraNix
{
    public abstract class BaseInterconnectionHelper : ScriptableObject
    {
        protected const string MenuItemRoot = Consts.MenuItemRoot + "/InterconnectionHelpers";
        
        public abstract CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard);

        /// <summary>
        /// The result order follows the data arguments, not the selection order. It is null when
        /// any argument is null, when a data value matches neither card, or when both values
        /// resolve to one entity.
        /// </summary>
        protected (CardEntity, CardEntity)? SplitCards(CardEntity firstCard, CardEntity secondCard,
            CardData firstData, CardData secondData)
        {
            if (firstCard == null || secondCard == null || firstData == null || secondData == null)
                return null;

            CardEntity firstCardEntity = null;
            CardEntity secondCardEntity = null;
            if (firstData.Equals(firstCard.Data))
                firstCardEntity = firstCard;
            else if (firstData.Equals(secondCard.Data))
                firstCardEntity = secondCard;
            
            if (secondData.Equals(firstCard.Data))
                secondCardEntity = firstCard;
            else if (secondData.Equals(secondCard.Data))
                secondCardEntity = secondCard;
            
            if (firstCardEntity == null || secondCardEntity == null || firstCardEntity == secondCardEntity)
                return null;

            return (firstCardEntity, secondCardEntity);
        }
    }
}
