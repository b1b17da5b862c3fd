/*
 * Turns an easing choice into a function of start, end and progress: a curve shapes the clamped
 * progress, which is then scaled onto the start-to-end range. Unlisted choices, Linear included,
 * give a straight line.
 */
using System;
using UnityEngine;

namespace m039.Common
{
    public static class EasingFunction
    {
        public enum Ease
        {
            Linear,
            EaseOut,
            EaseInQuad,
            EaseOutQuad,
            EaseInCubic,
            EaseOutCubic,
            ELASTIC_START,
            ELASTIC_OUT
        }

        /// <summary>
        /// value is the progress from 0 to 1; it is clamped, so a value past 1 gives end.
        /// </summary>
        public delegate float Function(float start, float end, float value);

        private const float ElasticPeriod = 2f * Mathf.PI / 3f;

        public static Function GetEasingFunction(Ease ease)
        {
            // Every curve gives 0 at progress 0, but the elastic ones overshoot in between, so
            // their results can leave the start-to-end range.
            Func<float, float> curve = ease switch
            {
                Ease.EaseOut => t => Mathf.Sin(t * Mathf.PI / 2f),
                Ease.EaseInQuad => t => t * t,
                Ease.EaseOutQuad => t => t * (2f - t),
                Ease.EaseInCubic => t => t * t * t,
                Ease.EaseOutCubic => t => 1f - (1f - t) * (1f - t) * (1f - t),
                Ease.ELASTIC_START => t => t <= 0f || t >= 1f ? t
                    : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * ElasticPeriod),
                Ease.ELASTIC_OUT => t => t <= 0f || t >= 1f ? t
                    : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * ElasticPeriod) + 1f,
                _ => t => t
            };

            return (start, end, value) =>
            {
                var progress = Mathf.Clamp01(value);
                // Progress 1 returns end itself, so the last value is exactly end; for example,
                // start 2, end 4 and value 0.5 with EaseInQuad give 2 + 2 × 0.25 = 2.5.
                return progress >= 1f ? end : start + (end - start) * curve(progress);
            };
        }
    }
}
