/*
 * Fades the UI out and a green fader in together over one second, waits another tenth of a second
 * in real time, restores the normal time scale, then loads the main menu scene. InTransition is
 * true meanwhile, and PauseMenuController checks it.
 */
using System.Collections;
using m039.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using static m039.Common.AnimationUtils;
using static m039.Common.CoroutineUtils;

namespace RalraNix
{

public class TransitionToMainMenu : SingletonMonoBehaviour<TransitionToMainMenu>
{
	private const float TransitionToMainMenuDuration = 1f;

	[SerializeField]
	private CanvasGroup _UICanvasGroup;

	[SerializeField]
	private CanvasGroup _GreenFaderCanvasGroup;

	public bool InTransition { get; set; }

	public void Transit()
	{
		StartCoroutine(DoTransit());
	}

	private IEnumerator DoTransit()
	{
		InTransition = true;
		yield return DoParallel(this, 
			AnimateAlpha(_UICanvasGroup, 1, 0, TransitionToMainMenuDuration, EasingFunction.Ease.EaseOut, true),
			AnimateAlpha(_GreenFaderCanvasGroup, 0, 1, TransitionToMainMenuDuration, EasingFunction.Ease.EaseOut, true));
		yield return new WaitForSecondsRealtime(0.1f);
		// Needed because the pause menu may have left Time.timeScale at zero.
		PauseMenuController.Instance.ResumeTime();
		SceneManager.LoadScene(Consts.MainMenuSceneName);
		InTransition = false;
	}

	protected override bool ShouldCreateIfNotExist => false;
}
}
