/*
 * Eases a float between two values over a duration, one value per frame, and fades a CanvasGroup's
 * or an Image's alpha with it. Nothing moves until the returned enumerator is run as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace m039.Common
{
    public static class AnimationUtils
    {
        public static IEnumerator AnimateAlpha(CanvasGroup canvasGroup, float from, float to, float duration,
            EasingFunction.Ease easing, bool unscaledTime = false)
        {
            return Animate(from, to, duration, alpha => canvasGroup.alpha = alpha, easing, unscaledTime);
        }

        public static IEnumerator AnimateAlpha(Image image, float from, float to, float duration,
            EasingFunction.Ease easing, bool unscaledTime = false)
        {
            // Color is a struct, so the alpha goes into a copy, which is then assigned back.
            return Animate(from, to, duration, alpha => image.color = image.color.WithAlpha(alpha), easing, unscaledTime);
        }

        /// <summary>
        /// Hands the eased value to onUpdate each frame and ends exactly on to. Unscaled time keeps
        /// it running while the game is paused.
        /// </summary>
        public static IEnumerator Animate(float from, float to, float duration, Action<float> onUpdate,
            EasingFunction.Ease ease, bool unscaledTime = false)
        {
            var function = EasingFunction.GetEasingFunction(ease);
            // Time grows only after each call, so the first value is from. A duration of 0 or less
            // skips the loop, and only to is set.
            for (var time = 0f; time < duration; time += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                onUpdate(function(from, to, time / duration));
                yield return null;
            }

            onUpdate(to);
        }
    }
}
