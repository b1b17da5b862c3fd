/*
 * Extension helpers: a Color or Vector3 with one part replaced, a ForEach over any sequence, and
 * an in-place list shuffle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace m039.Common
{
    public static class UnityEngineExt
    {
        public static Color WithAlpha(this Color color, float alpha)
        {
            // Color is passed by value, so only the returned copy carries the new alpha; WithY and
            // WithZ work the same way.
            color.a = alpha;
            return color;
        }

        public static Vector3 WithY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }

        public static Vector3 WithZ(this Vector3 vector, float z)
        {
            vector.z = z;
            return vector;
        }

        public static void ForEach<T>(this IEnumerable<T> sequence, System.Action<T> action)
        {
            foreach (var item in sequence)
            {
                action(item);
            }
        }

        /// <summary>
        /// Fisher-Yates, with the engine's Random, so a seed repeats the order.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                // The int Range leaves out its upper bound, so i + 1 lets item i stay where it is;
                // for example, at i = 3, j runs from 0 to 3.
                var j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
