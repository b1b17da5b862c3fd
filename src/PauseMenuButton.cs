/*
 * At Start, fades the CanvasGroup alpha from 0 to 1 over 1.2 seconds unless DebugConfig skips the
 * shuffle animation. A click opens the pause menu through PauseMenuController.Instance.
 */
using m039.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RalraNix
{

    public class PauseMenuButton : MonoBehaviour
    {

        private const float FadeOutDuration = 1.2f;

        void Start()
        {
            if (!DebugConfig.Instance.SkipShuffleAnimation)
            {
                StartCoroutine(AnimationUtils.AnimateAlpha(GetComponent<CanvasGroup>(), 0f, 1f, FadeOutDuration, EasingFunction.Ease.Linear, true));
            }
            GetComponent<Button>().onClick.AddListener(OnButtonClicked);
        }

        void OnButtonClicked()
        {
            PauseMenuController.Instance.ShowMenu();
        }
    }

}
