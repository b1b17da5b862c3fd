/*
 * A coroutine first waits delay seconds of scaled game time, then eases the sibling CanvasGroup's
 * alpha from 0 to 1 over _Duration; the CanvasGroup is fetched again on every access.
 */
using System.Collections;
using UnityEngine;

namespace m039.Common
{
    /// <summary>
    /// Fades its CanvasGroup from hidden to fully shown.
    /// </summary>
    public class CanvasGroupFader : MonoBehaviour
    {
        [SerializeField] private float _Duration = 1f;

        public CanvasGroup CanvasGroup => GetComponent<CanvasGroup>();

        public IEnumerator FadeOut(float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return AnimationUtils.AnimateAlpha(CanvasGroup, 0f, 1f, _Duration, EasingFunction.Ease.EaseOut);
        }
    }
}
