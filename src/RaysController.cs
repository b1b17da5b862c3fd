/*
 * Builds a ring of ray images around a central hole and animates them. In edit mode any inspector
 * change triggers a rebuild on the next Update, showing full-size rays as a preview. In play mode
 * Start builds them once at zero length and transparent. Each frame then grows every ray after its
 * own start delay, optionally fades it in, swings it between two lengths, and spins the shared
 * container.
 */
using System.Collections.Generic;
using m039.Common;
using UnityEngine;
using UnityEngine.UI;
using static m039.Common.MathUtils;
using static m039.Common.UnityEngineExt;

namespace RalraNix
{

[ExecuteInEditMode]
public class RaysController : MonoBehaviour
{
	private const string RaysContainerName = "<< Rays Container >>";

	private const float RayHeightMin = 0.6f;

	private const float RaySecondHeightGap = 0.22f;

	private const float RayGrowSpeedMin = 0.6f;

	[SerializeField]
	private float _HoleRadius = 100;
	
	[SerializeField]
	private float _RayWidth = 10;

	[SerializeField]
	private float _RayHeight = 10;

	[SerializeField]
	private float _RayGrowSpeed = 5;

	[SerializeField]
	private float _RayGrouwUpAndDownSpeed = 5;

	[SerializeField]
	private bool _RaysGrowSequently = true;

	[SerializeField]
	private bool _RaysGrowUpAndDown = true;

	[SerializeField]
	private bool _RaysChangeAlphaWhileGrowing = true;

	[SerializeField]
	private float _RayAlphaSpeed = 1;

	[SerializeField]
	private GameObject _RayPrefab;

	[SerializeField]
	private int _NumberOfRays;

	[SerializeField]
	private float _AngularSpeed;

	[SerializeField]
	private Canvas _Canvas;

	public bool IsAnimating { get; set; } = true;


	private readonly List<RayData> _raysData = new List<RayData>();
	/// <summary>
	/// Set by OnValidate and consumed in the next edit-mode Update, so the rebuild happens in
	/// Update rather than inside validation.
	/// </summary>
	private bool _updateRays;

	private void OnValidate()
	{
		_updateRays = true;
	}

	void Start()
	{
		if (Application.isPlaying)
			CreateRays(_raysData);
	}

	void Update()
	{
		if (_updateRays)
		{
			if (!Application.isPlaying)
			{
				CreateRays(null);
				_updateRays = false;
			}
		}
		if (Application.isPlaying)
		{
			if (IsAnimating)
			{
				AnimateRays(_raysData);
				RotateRays();
			}
		}
	}

	private void CreateRays(List<RayData> raysData)
	{
		var container = transform.Find(RaysContainerName) as RectTransform;
		if (container != null)
		{
			// DestroyImmediate works in edit mode as well as play mode and removes the old rays
			// before new ones are made.
			DestroyImmediate(container.gameObject);
		}
		container = new GameObject(RaysContainerName).AddComponent<RectTransform>();
		container.SetParent(transform);
		container.anchoredPosition = new Vector2(0,0);
		
		if (_RayPrefab == null
		    || _Canvas == null)
		{
			return;
		}
		
		if (_raysData != null)
		{
			_raysData.Clear();
		}

		var startDelay = 0f;
		for (var i = 0; i < _NumberOfRays; i++)
		{
			var ray = Instantiate(_RayPrefab);
			ray.transform.SetParent(container);
			var rayRect = ray.GetComponent<RectTransform>();
			// Rays are spread evenly: with 4 rays the angles are 0, 90, 180 and 270 degrees, each
			// placed _HoleRadius (scaled by the canvas) out from the centre along its rotated left
			// direction.
			var rot = Quaternion.Euler(0, 0, 360.0f * i / _NumberOfRays);
			rayRect.anchoredPosition = (Vector3.zero + rot * Vector3.left * _HoleRadius * _Canvas.scaleFactor);
			// Width along x is the ray's length, so x is the axis grown by AnimateRays; y is its
			// thickness.
			rayRect.sizeDelta = new Vector2(_RayHeight * _Canvas.scaleFactor, _RayWidth * _Canvas.scaleFactor);
			rayRect.rotation = rot;
			if (Application.isPlaying)
			{
				var size = rayRect.sizeDelta;
				size.x = 0;
				rayRect.sizeDelta = size;
				if (_RaysChangeAlphaWhileGrowing)
				{
					var rayImage = rayRect.GetComponent<Image>();
					rayImage.color = rayImage.color.WithAlpha(0);
				}
			}

			if (_raysData != null)
			{
				var rayData = new RayData
				{
					ray = rayRect,
					height = Random.Range(RayHeightMin, 1) * _RayHeight * _Canvas.scaleFactor,
					growSpeed = Random.Range(RayGrowSpeedMin, 1) * _RayGrowSpeed * _Canvas.scaleFactor,
					growUpAndDownSpeed = Random.Range(RayGrowSpeedMin, 1) * _RayGrouwUpAndDownSpeed *
					                     _Canvas.scaleFactor,
					startDelay = startDelay,
				};
				// Example: _RayHeight 10, scale 1 and a random factor 0.8 give height 8 and
				// secondHeight 8 − 2.2 = 5.8, the range the ray later swings between.
				rayData.secondHeight = rayData.height - RaySecondHeightGap * _RayHeight * _Canvas.scaleFactor;
				_raysData.Add(rayData);

				if (_RaysGrowSequently)
				{
					// Each next ray waits for the previous ray's growth time; for example, height
					// 8 at speed 4 adds 2 seconds.
					startDelay += rayData.height / rayData.growSpeed;
				}
			}

		}

	}

	private void AnimateRays(List<RayData> raysData)
	{
		// Iterates backwards so RemoveAt doesn't shift rays still to be visited.
		for (var it = raysData.Count - 1; it >= 0; it--)
		{
			var rayData = raysData[it];
			var size = rayData.ray.sizeDelta;
			var rayImage = rayData.ray.GetComponent<Image>();

			// The first animated frame only resets length and alpha, repeating the play-mode setup
			// from CreateRays.
			if (!rayData.initialized)
			{
				size.x = 0;
				rayData.ray.sizeDelta = size;
				rayData.initialized = true;
				if (_RaysChangeAlphaWhileGrowing)
				{
					rayImage.color = rayImage.color.WithAlpha(0);
				}

				continue;
			}

			var speed = rayData.useGrowUpAndDownSpeed ? rayData.growUpAndDownSpeed : rayData.growSpeed;
			size.x += speed * Time.deltaTime * rayData.direction;
			rayData.startDelay -= Time.deltaTime;
			// While the delay runs, the size change above is discarded, because sizeDelta is
			// written only further down.
			if (rayData.startDelay > 0)
			{
				continue;
			}
			
			if (_RaysChangeAlphaWhileGrowing)
			{
				var color = rayImage.color;
				color.a += Time.deltaTime * _RayAlphaSpeed;
				if (color.a > 1)
				{
					color.a = 1;
				}
				rayImage.color = color;
			}
			
			var removeRay = false;
			var changeSpeed = false;
			if (size.x > rayData.height && rayData.direction == 1)
			{
				size.x = rayData.height;
				changeSpeed = true;
				rayData.useGrowUpAndDownSpeed = true;
				// Without up-and-down mode the ray is dropped from the list at full length and no
				// longer animates.
				if (!_RaysGrowUpAndDown)
				{
					removeRay = true;
				}
			}
			else if (size.x < rayData.secondHeight && rayData.direction == -1)
			{
				size.x = rayData.secondHeight;
				changeSpeed = true;
			}

			if (changeSpeed)
			{
				rayData.direction = rayData.direction == 1
					? -1
					: 1;
			}
			
			rayData.ray.sizeDelta = size;

			if (removeRay)
			{
				raysData.RemoveAt(it);
			}
		}
	}

	private void RotateRays()
	{
		var container = transform.Find(RaysContainerName) as RectTransform;
		if (container == null)
		{
			return;
		}
		
		// Rotation is _AngularSpeed degrees per frame and is not scaled by deltaTime.
		container.Rotate(0, 0, _AngularSpeed);
	}
	
	class RayData
	{
		public RectTransform ray;
		public float height;
		public float secondHeight;
		public float growSpeed;
		public float growUpAndDownSpeed;
		public float startDelay;
		public bool initialized;
		public bool useGrowUpAndDownSpeed;
		public int direction  = 1;
	};
}
}
