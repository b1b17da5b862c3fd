/*
 * Swaps a menu button's label font and background sprite between default and hovered versions as
 * its HighlightedControl reports highlight changes. It also clears that control's input whenever
 * the main menu changes category. Start records the defaults and subscribes to both events.
 */
using m039.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RalraNix
{

    public class MenuButton : MonoBehaviour
    {

        /// <summary>
        /// The Button is looked up with GetComponent on every access rather than cached.
        /// </summary>
        public Button Button => GetComponent<Button>();

        [SerializeField] Sprite _HoveredBackground;
        [SerializeField] TextMeshProUGUI _Label;
        [SerializeField] Image _Background;
        [SerializeField] TMP_FontAsset _HoveredFont;
        [SerializeField] HighlightedControl _HighlightedControl;

        TMP_FontAsset _defaultFont;
        Sprite _defaultBackground;

        //
        // Unity events.
        //

        void Start()
        {
            // Subscribes to the first MainMenuController found; in a scene without one, only the
            // highlight handling is set up.
            var menu = FindObjectOfType<MainMenuController>();
            if (menu != null)
            {
                menu.OnCategoryChanged += OnCategoryChanged;
            }

            _HighlightedControl.onHighlightChanged += OnHighlightChange;

            _defaultBackground = _Background.sprite;
            // The label is optional. Without one, the default font stays null and SetHighlighted
            // skips the font swap.
            _defaultFont = _Label == null ? null : _Label.font;
        }

        //
        // Implementation.
        //

        void OnCategoryChanged()
        {
            _HighlightedControl.ClearUserInput();
        }

        void OnHighlightChange(bool highlight)
        {
            SetHighlighted(highlight);
        }

        void SetHighlighted(bool highlighted)
        {
            if (highlighted)
            {
                if (_Label != null)
                {
                    _Label.font = _HoveredFont;
                };
                _Background.sprite = _HoveredBackground;
            }
            else
            {
                if (_Label != null)
                {
                    _Label.font = _defaultFont;
                }
                _Background.sprite = _defaultBackground;
            }
        }
    }

}
