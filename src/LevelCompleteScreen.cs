/*
 * Drives the level-complete overlay: Show fades in a shadow and, once that fade's duration has
 * passed in real time, plays a timeline. After ReadyForInput, the first key press or left click
 * starts the transition to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using m039.Common;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using static m039.Common.AnimationUtils;
using static m039.Common.EasingFunction;

namespace RalraNix
{
public class LevelCompleteScreen : SingletonMonoBehaviour<LevelCompleteScreen>
{
	[SerializeField, EventRef]
	private string _VictorySoundEvent = "";
	[SerializeField, EventRef]
	private string _CardSlideSoundEvent = "";
	
	[SerializeField]
	private PlayableDirector _Playable;

	[SerializeField]
	private CanvasGroup _Shadow;

	private bool _readyForMainMenu;


	void Start()
	{
		// move the timeline head to the start, so that the elements are
		// in preconfigured positions and we won't have change them programmaticaly
		_Playable.time = 0;
		_Playable.Evaluate();
	}

	void Update()
	{
		if (_readyForMainMenu)
		{
			if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)
			{
				TransitionToMainMenu.Instance.Transit();
				// Cleared right away so further presses during the transition don't call Transit
				// again.
				_readyForMainMenu = false;
			}
		}
	}

	public void ReadyForInput()
	{
		_readyForMainMenu = true;
	}

	public void PlayVictorySound()
	{
		RuntimeManager.PlayOneShot(_VictorySoundEvent, Vector3.zero);
	}

	public void Show()
	{
		StartCoroutine(ShowShadow());
		StartCoroutine(ShowArtworkAfterShadow());
	}

	private IEnumerator ShowShadow()
	{
		_Shadow.gameObject.SetActive(true);
		yield return AnimateAlpha(_Shadow, 0, 1, PauseMenuController.ShadowFadeDuration, EasingFunction.Ease.EaseOut, true);
	}

	private IEnumerator ShowArtworkAfterShadow()
	{
		// The delay equals the shadow fade length, so the timeline starts as the shadow finishes,
		// and a real-time wait still elapses when Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(PauseMenuController.ShadowFadeDuration);
		_Playable.Play();
	}

	public void PlaySlideCardSound()
	{
		RuntimeManager.PlayOneShot(_CardSlideSoundEvent, Vector3.zero);
	}

	protected override bool ShouldCreateIfNotExist => false;
}
}
