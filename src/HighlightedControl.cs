/*
 * Tracks pointer hover and press on a UI element and raises onHighlightChanged whenever the
 * computed highlight flips. A lazily created shared lock lets a control that stays highlighted on
 * press suppress hover highlighting on every other enabled control until release. Each control
 * recomputes its state when the lock changes, and a scene load clears the lock.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RalraNix
{

public class HighlightedControl : MonoBehaviour,
	IPointerEnterHandler,
	IPointerExitHandler,
	IPointerDownHandler,
	IPointerUpHandler
{

	private class GlobalState
	{
		private static  GlobalState _sInstance;
		/// <summary>
		/// Created on first access and never destroyed, so its sceneLoaded subscription lasts for
		/// the whole run.
		/// </summary>
		public static GlobalState Instance
		{
			get
			{
				if (_sInstance == null)
					_sInstance = new GlobalState();
				return _sInstance;
			}
		}
		
		public event Action<bool> onStateChanged;

		public bool IsLocked;
		
		private GlobalState()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}
		
		public void Lock()
		{
			// The event fires only on a real transition, so a second Lock while already locked
			// notifies nobody.
			var isStateChanged = !IsLocked;
			IsLocked = true;
			if (isStateChanged)
			{
				onStateChanged?.Invoke(IsLocked);
			}
		}

		public void Release()
		{
			var isStateChanged = IsLocked;
			IsLocked = false;
			if (isStateChanged)
			{
				onStateChanged?.Invoke(IsLocked);
			}
		}
		
		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			Release();
		}
	}
	
	public bool StayHighlightedOnPointerDown { get; set; } = false;
	
	public event Action<bool> onHighlightChanged;
	
    /// <summary>
    /// Nullable so the first SetHighlighted call always differs from the stored value and fires,
    /// even when that first value is false.
    /// </summary>
    private bool? _highlighted;
    
    private bool _isPointerEntered;
    private bool _isPointerDown;
    
	void Start()
	{
		ClearUserInput();
	}

	public void ClearUserInput()
	{
		_isPointerEntered = false;
		_isPointerDown = false;
		UpdateState();
	}

	void OnEnable()
	{
		GlobalState.Instance.onStateChanged += OnGlobalStateChanged;
	}
	
	void OnDisable()
	{
		GlobalState.Instance.onStateChanged -= OnGlobalStateChanged;
	}
	
	#region Events
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		_isPointerEntered = true;
		UpdateState();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_isPointerEntered = false;
		UpdateState();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_isPointerDown = true;
		if (StayHighlightedOnPointerDown)
		{
			GlobalState.Instance.Lock();
		}
		UpdateState();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_isPointerDown = false;
		if (StayHighlightedOnPointerDown)
		{
			GlobalState.Instance.Release();
		}
		UpdateState();
	}
	
	#endregion
    
    private void OnGlobalStateChanged(bool isLocked)
    {
	    UpdateState();
    }

    private void UpdateState()
    {
	    // && binds tighter than ||. Example: while control A is pressed with
	    // StayHighlightedOnPointerDown, the lock is set, so a hovered control B turns false, while
	    // A stays true through its pressed clause.
	    if (_isPointerEntered && !GlobalState.Instance.IsLocked
	        || _isPointerDown && StayHighlightedOnPointerDown)
	    {
		    SetHighlighted(true);
	    }
	    else
	    {
		    SetHighlighted(false);
	    }
    }
    
    private void SetHighlighted(bool highlighted)
    {
        if (_highlighted == highlighted)
        {
            return;
        }

        _highlighted = highlighted;
        this.onHighlightChanged?.Invoke(highlighted);
    }
}
}
