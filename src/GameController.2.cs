using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalraNix
{
public static class Config
{
	/// <summary>
	/// A compile-time constant, so checks against it are fixed when compiled.
	/// </summary>
	public const bool ShowQuitButton = true;
}

public interface IGameController
{
    int DiggedGround  { get; set; }
    int NumberOfKeys  { get; set; }

    void NotifyFigFound();
    Coroutine StartCoroutine(IEnumerator enumerator);
    void PlayCoincidenceSound();
}
}
