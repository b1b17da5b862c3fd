/*
 * Swaps a toggle's background to the highlighted sprite while its HighlightedControl reports a
 * highlight, and back to the sprite captured in Awake otherwise. The Toggle property finds the
 * component on first use and caches it, so other scripts can reach it even before this object's
 * Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalraNix
{

    public class MenuToggle : MonoBehaviour
    {
        [SerializeField] Image _Background;
        [SerializeField] Sprite _BackgroundHighlighted;
        [SerializeField] HighlightedControl _HighlightedControl;

        Toggle _toggle;

        public Toggle Toggle
        {
            get
            {
                if (_toggle == null)
                {
                    _toggle = GetComponent<Toggle>();
                }
                return _toggle;
            }
        }

        Sprite _defaultBackground;

        void Awake()
        {
            _defaultBackground = _Background.sprite;
            _HighlightedControl.onHighlightChanged += OnHighlightChange;
        }

        void OnHighlightChange(bool highlight)
        {
            if (highlight)
            {
                _Background.sprite = _BackgroundHighlighted;
            }
            else
            {
                _Background.sprite = _defaultBackground;
            }
        }
    }

}
