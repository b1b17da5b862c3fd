/*
 * Asset for one card kind, holding the sprite it shows and whether it may be moved onto an empty
 * slot.
 */
using UnityEngine;

namespace RalraNix
{
    
    [CreateAssetMenu(menuName = Consts.MenuItemRoot + "/CardData")]
    public class CardData : ScriptableObject
    {
        [SerializeField] private Sprite _Sprite;
        [SerializeField] private bool _Movable;

        public Sprite sprite => _Sprite;

        public bool movable => _Movable;
    }
}
