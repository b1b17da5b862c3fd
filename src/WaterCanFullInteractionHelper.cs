/*
 * Empties the full water can. Pairing it with any card in _CardsThatTurnWaterCanEmpty yields an
 * interconnection, described by its fields, that replaces the can with the empty can using the
 * Replace animation.
 */
using System;
using UnityEngine;

namespace RalraNix
{
    public class WaterCanFullInteractionHelper : BaseInterconnectionHelper
    {
        [SerializeField] private CardData _WaterCanFull;
        [SerializeField] private CardData _WaterCanEmpty;
        [SerializeField] private CardData[] _CardsThatTurnWaterCanEmpty;
        
        public override CardInterconnectionsData.Interconnection ChooseInterconnection(IGameController gameController,
            CardEntity firstCard, CardEntity secondCard)
        {
            CardEntity waterCanFullEntity = null;
            CardEntity restCard = null;
            
            if (_WaterCanFull.Equals(firstCard.Data))
            {
                waterCanFullEntity = firstCard;
                restCard = secondCard;
            }
            else if (_WaterCanFull.Equals(secondCard.Data))
            {
                waterCanFullEntity = secondCard;
                restCard = firstCard;
            }

            // A full can paired with an unlisted card returns null, so later helpers or the table
            // can still handle the pair.
            if (waterCanFullEntity == null ||
                !Array.Exists(_CardsThatTurnWaterCanEmpty, c => c.Equals(restCard.Data)))
                return null;
            
            return new CardInterconnectionsData.Interconnection()
            {
                input1 = waterCanFullEntity.Data,
                input2 = restCard.Data,
                output = _WaterCanEmpty,
                outputLocation = CardInterconnectionsData.Interconnection.OutputLocation.OnInput1,
                outputAnimation = CardInterconnectionsData.Interconnection.AnimationType.Replace,
            };
        }
    }
}
