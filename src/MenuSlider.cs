/*
 * Extends the UI Slider with a highlighted look made of three images: knob, knob background and
 * background. These are shown or hidden either instantly or with a 0.1 s alpha fade. A separate
 * handle background is visible only while its HighlightedControl reports a highlight.
 * SetHighlightedMode may be called before Awake; it only records the mode, and Awake then applies
 * it instantly once the image array exists.
 */
using m039.Common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RalraNix
{

    public class MenuSlider : Slider
    {

        [System.Serializable]
        class SliderParameters
        {
            public RectTransform handleBackgorund;
            public RectTransform knobHighlighted;
            public RectTransform backgroundHighlighted;
            public RectTransform knobBackgroundHighlighted;
            public HighlightedControl highlightedControl;
        }

        [SerializeField] SliderParameters _Parameters;

        Image[] _highlightedImages;
        /// <summary>
        /// False until Awake builds the image array; before that, SetHighlightedMode only stores
        /// the requested mode.
        /// </summary>
        bool _initialized;
        bool _highlightedMode;

        protected override void Awake()
        {
            base.Awake();
            _Parameters.handleBackgorund.gameObject.SetActive(false);
            _Parameters.highlightedControl.onHighlightChanged += OnHighlightChanged;
            _Parameters.highlightedControl.StayHighlightedOnPointerDown = true;
            _highlightedImages = new Image[]
            {
                _Parameters.knobHighlighted.GetComponent<Image>(),
                _Parameters.knobBackgroundHighlighted.GetComponent<Image>(),
                _Parameters.backgroundHighlighted.GetComponent<Image>(),
            };
            _initialized = true;

            SetHighlightedMode(_highlightedMode, true);
        }

        void OnHighlightChanged(bool highlight)
        {
            _Parameters.handleBackgorund.gameObject.SetActive(highlight);
        }

        public void SetHighlightedMode(bool highlighted, bool immediate)
        {
            _highlightedMode = highlighted;

            if (!_initialized)
            {
                return;
            }

            // Stops any fade still running, so two fades never drive the same images' alpha at
            // once.
            StopAllCoroutines();

            if (immediate)
            {
                _highlightedImages.ForEach(i =>
                {
                    i.gameObject.SetActive(highlighted);
                    i.color = i.color.WithAlpha(highlighted ? 1 : 0);
                });
            }
            else
            {
                StartCoroutine(CoFadeHighlighted(highlighted));
            }
        }

        /// <summary>
        /// When fadeOut is true the target alpha is 1, and when false it is 0. Every image is
        /// activated first so the fade is visible, and all fade together from their current alpha.
        /// Only a fade to 0 deactivates them, after all the fades finish.
        /// </summary>
        IEnumerator CoFadeHighlighted(bool fadeOut)
        {
            var coroutines = new IEnumerator[_highlightedImages.Length];
            for (var i = 0; i < _highlightedImages.Length; i++)
            {
                var image = _highlightedImages[i];
                image.gameObject.SetActive(true);
                coroutines[i] = AnimationUtils.AnimateAlpha(
                    image,
                    image.color.a,
                    fadeOut ? 1 : 0,
                    duration: 0.1f,
                    easing: EasingFunction.Ease.Linear,
                    true);
            }
            yield return CoroutineUtils.DoParallel(this, coroutines);
            if (!fadeOut)
            {
                _highlightedImages.ForEach(s => s.gameObject.SetActive(false));
            }
        }

    }
}
