using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace m039.Common
{
    public static class CoroutineUtils
    {
        /// <summary>
        /// Starts all the coroutines on owner at once and ends when every one of them has ended.
        /// </summary>
        public static IEnumerator DoParallel(MonoBehaviour owner, params IEnumerator[] coroutines)
        {
            var started = new List<Coroutine>();
            foreach (var coroutine in coroutines)
            {
                started.Add(owner.StartCoroutine(coroutine));
            }

            foreach (var coroutine in started)
            {
                yield return coroutine;
            }
        }
    }
}
