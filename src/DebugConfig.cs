/*
 * Debug switches kept as a singleton asset whose overrides point it at the Resources folder path
 * "DebugConfig". The public properties return fixed values: shuffling is on, the shuffle animation
 * is not skipped, and the coin is not forced into the first dug ground.
 */
using m039.Common;
using UnityEngine;

namespace RalraNix
{
    [CreateAssetMenu(menuName = Consts.MenuItemRoot + "/DebugConfig")]
    public class DebugConfig : SingletonScriptableObject<DebugConfig>
    {
        [SerializeField] private bool _SkipShuffleAnimation;
        [SerializeField] private bool _ShuffleCards;
        [SerializeField] private bool _PlaceCoinInFirstGround;

        public bool SkipShuffleAnimation
        {
            get
            {
                return false;
            }
        }

        public bool ShuffleCards
        {
            get
            {
                return true;
            }
        }

        public bool PlaceCoinInFirstGround
        {
            get
            {
                return false;
            }
        }
        
        protected override bool UseResourceFolder
        {
            get
            {
                return true;
            }
        }

        protected override string PathToResource
        {
            get
            {
                return "DebugConfig";
            }
        }
    } 
}
