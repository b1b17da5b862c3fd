/*
 * Contract for shared game state and hooks: two settable integers, a notification, coroutine
 * launching and a sound cue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalraNix
{
public interface IGameController
{
    int DiggedGround  { get; set; }
    int NumberOfKeys  { get; set; }

    void NotifyFigFound();
    /// <summary>
    /// Matches MonoBehaviour.StartCoroutine's signature, so a MonoBehaviour implementer satisfies
    /// this member without extra code.
    /// </summary>
    Coroutine StartCoroutine(IEnumerator enumerator);
    void PlayCoincidenceSound();
}
}
