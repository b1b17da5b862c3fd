/*
 * Drives the main menu. It switches which titles, separators and control panels are visible for
 * the Main, About and Settings categories, routes the menu buttons to those switches, and runs the
 * transition into the first level. Start shows Main and adds the click listeners. In the editor,
 * OnValidate reapplies the layout from the Inspector selection. SetCategory keeps the current
 * category in a nullable field and raises OnCategoryChanged only when moving from one known
 * category to another. Pressing Play slides the menu group off the top of the canvas, stops the
 * rays, pans the camera to the menu board and then loads the first level scene.
 */
using m039.Common;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using System.Collections;

namespace RalraNix
{

    /// <summary>
    /// Running in edit mode lets Start and OnValidate preview the layout in the editor; the
    /// Application.isPlaying checks below keep play-only steps out of edit mode.
    /// </summary>
    [ExecuteInEditMode]
    public class MainMenuController : MonoBehaviour
    {
        public enum Category
        {
            Main,
            About,
            Settings
        }

        /// <summary>
        /// Only OnValidate reads this Inspector selection; Start always begins at Main.
        /// </summary>
        [SerializeField] Category _SelectCategory;
        [SerializeField] RectTransform _MiddleLineSeparator;
        [SerializeField] RectTransform _TopLineSeparator;
        [SerializeField] RectTransform _MainTitle;
        [SerializeField] RectTransform _CategoryTitle;
        [SerializeField] MenuBoard _MenuBoard;
        [SerializeField] Canvas _Canvas;
        [SerializeField] RaysController _RaysController;

        [Header("Controls")]
        [SerializeField] RectTransform _MenuGroup;
        [SerializeField] CanvasGroupFader _AllControlsGroup;
        [SerializeField] MenuButton _CategoryBackButton;
        [SerializeField] RectTransform _MainControls;
        [SerializeField] RectTransform _AboutControls;
        [SerializeField] RectTransform _SettingsControls;
        [SerializeField] MenuButton _MainPlayButton;
        [SerializeField] MenuButton _MainSettingsButton;
        [SerializeField] MenuButton _MainAboutButton;
        [SerializeField] MenuButton _MainQuitButton;

        [Header("Localization")]
        [SerializeField] LocalizedString _AboutString;
        [SerializeField] LocalizedString _SettingsString;

        /// <summary>
        /// SetCategory raises this after a real change of category; each MenuButton subscribes here
        /// to clear its highlight input.
        /// </summary>
        public System.Action OnCategoryChanged { get; internal set; }
        
        /// <summary>
        /// Null until the first SetCategory call, so that first call always applies the layout and
        /// raises no event.
        /// </summary>
        Category? _selectedCategory = null;

        /// <summary>
        /// Transition options.
        /// </summary>
        [SerializeField] private float _TransitionToPlaySpeed = 5f;

        //
        // Unity events.
        //

        void Start()
        {
            var category = Category.Main;
            // Any unassigned reference throws NullReferenceException, which is swallowed here; the
            // steps after the failing one in this block are then skipped.
            try
            {
                SetCategory(category);

                _MainPlayButton.Button.onClick.AddListener(OnPlayClicked);
                _MainSettingsButton.Button.onClick.AddListener(OnSettingsClicked);
                _MainAboutButton.Button.onClick.AddListener(OnAboutClicked);
                _MainQuitButton.Button.onClick.AddListener(OnQuitClicked);
                _CategoryBackButton.Button.onClick.AddListener(OnBackClicked);

                _MainQuitButton.gameObject.SetActive(Config.ShowQuitButton);
            }
            catch (System.NullReferenceException) { }

            // The intro animation runs only in play mode and only when the fader is assigned.
            if (Application.isPlaying && _AllControlsGroup != null)
            {
                StartCoroutine(InitAnimation());
            }
        }

        void OnValidate()
        {
            // OnValidate runs whenever Inspector values change. The swallowed exception lets a
            // partly configured object still be edited.
            try
            {
                SetCategory(_SelectCategory);
            }
            catch (System.NullReferenceException) { }
        }

        //
        // Implementation.
        //

        void SetCategory(Category category)
        {
            // Asking for the current category returns before anything is toggled, so no visibility
            // changes and no event occur.
            if (_selectedCategory.HasValue && category == _selectedCategory.Value)
            {
                return;
            }

            // Main shows the main title and the middle separator and hides both panels. Any other
            // category shows the category title, the top separator and the back button, and the
            // branches below pick which panel shows.
            if (category == Category.Main)
            {
                _TopLineSeparator.gameObject.SetActive(false);
                _MiddleLineSeparator.gameObject.SetActive(true);
                _MainTitle.gameObject.SetActive(true);
                _CategoryTitle.gameObject.SetActive(false);
                _MainControls.gameObject.SetActive(true);
                _CategoryBackButton.gameObject.SetActive(false);
                _SettingsControls.gameObject.SetActive(false);
                _AboutControls.gameObject.SetActive(false);
            }
            else
            {
                _TopLineSeparator.gameObject.SetActive(true);
                _MiddleLineSeparator.gameObject.SetActive(false);
                _MainTitle.gameObject.SetActive(false);
                _CategoryTitle.gameObject.SetActive(true);
                _MainControls.gameObject.SetActive(false);
                _CategoryBackButton.gameObject.SetActive(true);
            }

            // The category title's LocalizeStringEvent is given the About or Settings string only
            // while playing; in edit mode only visibility changes.
            var localizeEvent = _CategoryTitle.GetComponent<LocalizeStringEvent>();
            if (category == Category.About)
            {
                _SettingsControls.gameObject.SetActive(false);
                _AboutControls.gameObject.SetActive(true);

                if (Application.isPlaying)
                {
                    localizeEvent.StringReference = _AboutString;
                }
            }
            else if (category == Category.Settings)
            {
                _SettingsControls.gameObject.SetActive(true);
                _AboutControls.gameObject.SetActive(false);

                if (Application.isPlaying)
                {
                    localizeEvent.StringReference = _SettingsString;
                }
            }

            // The subscribers are captured before the field is updated but invoked after it. For
            // example, going from Main to Settings stores Settings first and then runs the
            // handlers. The first call from Start has no previous value and raises nothing.
            System.Action action = null;
            if (_selectedCategory.HasValue && category != _selectedCategory.Value)
            {
                action += OnCategoryChanged;
            }
            _selectedCategory = category;
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Play animation.
        /// </summary>
        IEnumerator InitAnimation()
        {
            // The controls start fully transparent and the rays stay still until localization
            // finishes initializing. Then the rays start and the coroutine waits on the fader's
            // FadeOut(0f).
            _AllControlsGroup.CanvasGroup.gameObject.SetActive(true);
            _AllControlsGroup.CanvasGroup.alpha = 0f;
            _RaysController.IsAnimating = false;
            yield return UnityEngine.Localization.Settings.LocalizationSettings.InitializationOperation;
            _RaysController.IsAnimating = true;
            yield return _AllControlsGroup.FadeOut(0f);
        }

        /// <summary>
        /// Press play.
        /// </summary>
        void OnPlayClicked()
        {
            // Play starts the transition once; a click while it runs would start a second one.
            _MainPlayButton.Button.onClick.RemoveListener(OnPlayClicked);

            if (Application.isPlaying)
            {
                Destroy(GameObject.Find("BackgroundMusic"));
            }

            StartCoroutine(DoPlayTransition());
        }

        /// <summary>
        /// Transition to play.
        /// </summary>
        IEnumerator DoPlayTransition()
        {
            // These steps run strictly in sequence: the controls leave, the rays stop, there is a
            // 0.05 s pause, the camera pans, and only then does the scene load.
            yield return DoControlsTransition();

            _RaysController.IsAnimating = false;

            yield return new WaitForSeconds(0.05f);

            yield return DoCameraTransition();

            SceneManager.LoadScene(Consts.FirstLevelSceneName);
        }

        /// <summary>
        /// Menu control transition.
        /// </summary>
        IEnumerator DoControlsTransition()
        {
            var canvasRectTransform = _Canvas.GetComponent<RectTransform>();

            var startPosition = _MenuGroup.anchoredPosition;
            // The destination is one full canvas height above the start. For a canvas 1080 units
            // tall, the group rises 1080 units and leaves the view.
            var destination = _MenuGroup.anchoredPosition + Vector2.up * canvasRectTransform.sizeDelta.y;
            // The duration is the camera's full view height divided by the speed. For example,
            // orthographic size 5 at speed 5 gives 10 / 5 = 2 seconds, whatever the canvas units
            // are.
            var time = Camera.main.orthographicSize * 2f / _TransitionToPlaySpeed;
            var easingFunction = EasingFunction.GetEasingFunction(EasingFunction.Ease.EaseInCubic);
            // Time advances by each frame's delta, so the last loop frame stays below full
            // progress; the assignment after the loop snaps the group exactly to the destination.
            for (var t = 0f; t < time; t += Time.deltaTime)
            {
                var progress = easingFunction(0f, 1f, t / time);
                _MenuGroup.anchoredPosition = Vector2.Lerp(startPosition, destination, progress);
                yield return null;
            }
            _MenuGroup.anchoredPosition = destination;
        }

        /// <summary>
        /// Camera transition.
        /// </summary>
        IEnumerator DoCameraTransition()
        {
            var camera = Camera.main;
            // Z is zeroed so the camera keeps its depth and only pans in X and Y. The duration is
            // the distance divided by the speed: a board 10 units below the camera at speed 5
            // takes 2 seconds.
            var distance = (_MenuBoard.transform.position - camera.transform.position).WithZ(0f);
            var time = distance.magnitude / _TransitionToPlaySpeed;

            var startPosition = camera.transform.position;
            var destination = camera.transform.position + distance;

            var easingFunction = EasingFunction.GetEasingFunction(EasingFunction.Ease.EaseOutCubic);
            for (var t = 0f; t < time; t += Time.deltaTime)
            {
                var progress = t / time;
                camera.transform.position = Vector3.Lerp(startPosition, destination, easingFunction(0f, 1f, progress));
                yield return null;
            }

            // Snaps to the exact destination, because the loop ends just short of full progress.
            camera.transform.position = destination;
        }

        // Main menu buttons response.

        void OnSettingsClicked()
        {
            SetCategory(Category.Settings);
        }

        void OnAboutClicked()
        {
            SetCategory(Category.About);
        }

        void OnQuitClicked()
        {
            Application.Quit();
        }

        void OnBackClicked()
        {
            SetCategory(Category.Main);
        }
    }

}
