/*
 * Toggles a pause menu with Escape or its Back button, animating a shadow fade plus a frame that
 * fades and slides, and freezing game time while open. Showing sets IsVisible and a time scale of
 * 0 at once, while hiding restores them only when the slide-down ends, then deactivates the shadow
 * and frame. Each show or hide stops any running animation first, and _isFrameMoving blocks new
 * toggles while the frame slides.
 */
using System.Collections;
using System.Collections.Generic;
using m039.Common;
using UnityEngine;
using UnityEngine.InputSystem;
using static m039.Common.AnimationUtils;
using static m039.Common.CoroutineUtils;
using static m039.Common.EasingFunction;

namespace RalraNix
{

public class PauseMenuController : SingletonMonoBehaviour<PauseMenuController>
{
	/// <summary>
	/// Public because LevelCompleteScreen uses it for its own shadow fade and timeline delay.
	/// </summary>
	public const float ShadowFadeDuration = 1.2f;

	private const float FrameFadeDuration = 0.6f;

	private const Ease FrameFadeOutEase = Ease.EaseOutQuad;


	private const Ease FrameFadeInEase = Ease.EaseInQuad;


	private const float FrameTranslateOffset = 150f;

	[SerializeField]
	private MenuButton _BackButton;

	[SerializeField]
	private MenuButton _ReturnToMainMenuButton;

	[SerializeField]
	private MenuButton _QuitButton;

	[SerializeField]
	private RectTransform _Shadow;

	[SerializeField]
	private RectTransform _Frame;

	[SerializeField]
	private Canvas _Canvas;


	public bool IsVisible
	{
		get;
		set;
	}

	private bool _isFrameMoving;


	void Start()
	{
		Init();
	}

	private void Init()
	{
		_QuitButton.gameObject.SetActive(Config.ShowQuitButton);
		_QuitButton.Button.onClick.AddListener(OnQuitClicked);
		_BackButton.Button.onClick.AddListener(OnBackClicked);
		_ReturnToMainMenuButton.Button.onClick.AddListener(OnReturnToMainMenuClicked);
		
		_Shadow.gameObject.SetActive(false);
		_Shadow.GetComponent<CanvasGroup>().alpha = 0;
		
		_Frame.gameObject.SetActive(false);

		// Also sets Time.timeScale to 1 on startup.
		SetVisibility(false);
	}

	void Update()
	{
		var current = Keyboard.current;
		if (current == null)
		{
			return;
		}
		if (!current.escapeKey.wasPressedThisFrame)
		{
			return;
		}
		
		// These guards keep Escape from starting a new show or hide while a slide is running,
		// while the scene transition fades, or once the game is completed.
		if (_isFrameMoving)
		{
			return;
		}
		
		if (TransitionToMainMenu.Instance.InTransition)
		{
			return;
		}
		
		if (GameController.Instance.IsCompleted)
		{
			return;
		}
		
		if (IsVisible)
		{
			HideMenu();
		}
		else
		{
			ShowMenu();
		}	
	}

	void OnBackClicked()
	{
		if (_isFrameMoving)
		{
			return;
		}
		
		HideMenu();
	}

	void OnReturnToMainMenuClicked()
	{
		TransitionToMainMenu.Instance.Transit(); 
	}
	
	void OnQuitClicked()
	{
		Application.Quit();
	}

	public void ShowMenu()
	{
		// Stops a running hide so its callback can't later resume time and deactivate the menu
		// that is being shown.
		StopAllCoroutines();
		StartCoroutine(DoShowMenu());
	}

	private IEnumerator DoShowMenu()
	{
		_Shadow.gameObject.SetActive(true);
		_Frame.gameObject.SetActive(true);
		SetVisibility(true);
		
		var shadowCanvasGroup = _Shadow.GetComponent<CanvasGroup>();
		var frameCanvasGroup = _Frame.GetComponent<CanvasGroup>();

		// The shadow fades from its current alpha, so interrupting a hide continues from where it
		// stopped; the frame alpha always restarts from 0.
		yield return DoParallel(this,
			AnimateAlpha(shadowCanvasGroup, shadowCanvasGroup.alpha, 1, ShadowFadeDuration, EasingFunction.Ease.EaseOut, true),
			AnimateAlpha(frameCanvasGroup, 0, 1, FrameFadeDuration, FrameFadeOutEase, true),
			TranslateFrame(false));

		yield break;
	}

	public void HideMenu()
	{
		StopAllCoroutines();
		StartCoroutine(DoHideMenu());
	}

	private IEnumerator DoHideMenu()
	{
		var shadowCanvasGroup = _Shadow.GetComponent<CanvasGroup>();
		var frameCanvasGroup = _Frame.GetComponent<CanvasGroup>();
		yield return DoParallel(this,
			AnimateAlpha(shadowCanvasGroup, shadowCanvasGroup.alpha, 0, ShadowFadeDuration, EasingFunction.Ease.EaseOut, true),
			AnimateAlpha(frameCanvasGroup, 1, 0, FrameFadeDuration, FrameFadeInEase, true),
			TranslateFrame(true, () => SetVisibility(false)));
		
		// Runs only after the parallel yield completes, so the objects stay active for the whole
		// fade.
		_Shadow.gameObject.SetActive(false);
		_Frame.gameObject.SetActive(false);
		yield break;
	}

	private void SetVisibility(bool visibility)
	{
		IsVisible = visibility;

		if (visibility)
		{
			PauseTime();
		}
		else
		{
			ResumeTime();
		}
	}

	public void PauseTime()
	{
		Time.timeScale = 0;
	}
	
	public void ResumeTime()
	{
		Time.timeScale = 1;
	}

	private IEnumerator TranslateFrame(bool moveDown, System.Action onEndCallback = null)
	{
		// The offset scales with the canvas: with scaleFactor 2 the hidden position is 300 units
		// below the anchor. Showing slides from there to zero, and hiding swaps the ends.
		var startPosition = Vector2.down * _Canvas.scaleFactor * FrameTranslateOffset;
		var endPosition = Vector2.zero;
		var ease = FrameFadeOutEase;
		// swap start and end for down movement
		if (moveDown)
		{
			(endPosition, startPosition) = (startPosition, endPosition);
			ease = FrameFadeInEase;	
		}
		
		_isFrameMoving = true;
		yield return Animate(0, 1, FrameFadeDuration, delegate(float v)
		{
			_Frame.anchoredPosition = Vector2.Lerp(startPosition, endPosition, v);
		}, ease, true);
		onEndCallback?.Invoke();
		_isFrameMoving = false;
	}

	protected override bool ShouldCreateIfNotExist => false;
}
}
