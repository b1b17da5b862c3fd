/*
 * A clickable card sprite. Each frame it raycasts under the mouse, highlights itself when hovered
 * while closed and idle, and raises OnCardPicked when the left button is released. Open and Close
 * only start animator states. The animator's state-exit behaviour later calls
 * NotifyOnTransitionFinished, which clears the transition flag, records the new closed state and
 * raises OnStateChanged. The static BlockInput flag is shared by all cards, so one write stops
 * hovering and picking across the whole board. Two coroutines swap the shown sprite by fading
 * between the main renderer and a second one that is hidden the rest of the time.
 */
using System;
using System.Collections;
using m039.Common;
using UnityEngine;
using UnityEngine.InputSystem;

namespace RalraNix
{
    public class CardEntity : MonoBehaviour
    {
        private const string AnimatorStateOpen = "CardOpen";
        private const string AnimatorStateClose = "CardClose";

        [SerializeField]
        private Transform[] _Selections;
        [SerializeField]
        private Animator _Animator;
        [SerializeField]
        private SpriteRenderer _Item, _SecondItem;
        [SerializeField]
        private Transform _Shadow;

        /// <summary>
        /// Static, so every card reads the same value; while it is true, Update clears the
        /// selection and no card can be picked.
        /// </summary>
        public static bool BlockInput;

        public delegate void OnCardPickedDelegate(CardEntity self);
        public OnCardPickedDelegate OnCardPicked;

        public delegate void OnStateChangedDelegate(CardEntity self, bool closed);
        public OnStateChangedDelegate OnStateChanged;

        /// <summary>
        /// _inTransition is set when an animator state is started and cleared only in
        /// NotifyOnTransitionFinished. While it is set, Open, Close and hover selection are all
        /// ignored.
        /// </summary>
        private bool _selected, _inTransition;
        /// <summary>
        /// Cards start face-down, so the first accepted call is Open.
        /// </summary>
        private bool _closed = true;
        private CardData _data;

        public static CardEntity Create(CardEntity prefab, CardData data)
        {
            var entity = Instantiate(prefab);
            entity.SetData(data);

            return entity;
        }

        public CardData Data => _data;

        public bool ShadowVisibility
        {
            get => _Shadow.gameObject.activeSelf;
            set => _Shadow.gameObject.SetActive(value);
        }

        private void Awake()
        {
            SetSelected(false);
            // The second renderer stays hidden until one of the sprite animations needs it.
            _SecondItem.gameObject.SetActive(false);
            
            ShadowVisibility = true;
        }

        public void SetData(CardData data)
        {
            // A null data leaves the current sprite in place but is still stored as Data.
            if (data != null)
            {
                _Item.sprite = data.sprite;
            }

            _data = data;
        }

        private void SetSelected(bool selected)
        {
            _selected = selected;
            _Selections.ForEach(s =>
            {
                s.gameObject.SetActive(selected);
            });
        }

        private void Update()
        {
            var pauseMenuController = PauseMenuController.Instance;
            if (pauseMenuController != null && pauseMenuController.IsVisible) return;
            if (GameController.Instance == null) return;
            // Hover and picking stop while the pause menu is visible, before the game controller
            // exists, during the deal and after completion.
            if (GameController.Instance.IsShuffling || GameController.Instance.IsCompleted) return;

            var mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());
            // A zero-direction cast returns the collider under the mouse point, if any.
            var hit = Physics2D.Raycast(mousePosition, Vector2.zero);

            if (hit.collider != null && !_inTransition && _closed && !BlockInput)
            {
                // Only the card whose own collider was hit becomes selected, and only while it is
                // closed, not animating and input is unblocked. An open card or one mid-flip never
                // highlights.
                SetSelected(hit.transform == transform);
            }
            else
            {
                SetSelected(false);
            }

            // A pick needs the card to be hovered on the frame the button is released.
            if (_selected && Mouse.current.leftButton.wasReleasedThisFrame)
            {
                OnCardPicked?.Invoke(this);
            }
        }

        public void Open()
        {
            // Ignored if the card is already open or still animating, so a second call does
            // nothing until the animator reports the end of the transition.
            if (_closed && !_inTransition)
            {
                _Animator.Play(AnimatorStateOpen);
                _inTransition = true;
            }
        }

        public void Close()
        {
            if (!_closed && !_inTransition)
            {
                _Animator.Play(AnimatorStateClose);
                _inTransition = true;
            }
        }

        /// <summary>
        /// The old sprite stays fully opaque on the second renderer while the main renderer, now
        /// showing the new sprite, fades in from alpha 0 over the duration. At the end the second
        /// renderer is cleared and hidden.
        /// </summary>
        public IEnumerator ReplaceAnimation(Sprite firstSprite, Sprite secondSprite, float duration, EasingFunction.Ease firstEase = EasingFunction.Ease.ELASTIC_OUT)
        {
            var iterationTime = 0f;
            var firstItemColor = _Item.color;
            var firstItemEasingFunction = EasingFunction.GetEasingFunction(firstEase);

            var secondItemColor = _SecondItem.color;

            _SecondItem.sprite = firstSprite;
            _SecondItem.color = secondItemColor.WithAlpha(1);
            _SecondItem.gameObject.SetActive(true);

            _Item.sprite = secondSprite;
            _Item.color = firstItemColor.WithAlpha(0);
            
            while (iterationTime < duration)
            {
                iterationTime += Time.deltaTime;

                // On the last frame mix can go past 1 (duration 1.2 with elapsed 1.21 gives about
                // 1.008). The alpha is set to exactly 1 after the loop.
                var mix = iterationTime / duration;

                _Item.color = firstItemColor.WithAlpha(firstItemEasingFunction(0, 1, mix));

                yield return null;
            }

            _Item.color = firstItemColor.WithAlpha(1);
            _SecondItem.sprite = null;
            _SecondItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// The main renderer fades the first sprite from 1 to 0 while the second renderer fades the
        /// second sprite in from 0 to 1. Afterwards the main renderer takes the second sprite at
        /// full alpha and the second renderer is hidden. This is the same end state that
        /// ReplaceAnimation leaves.
        /// </summary>
        public IEnumerator CrossfadeAnimation(
            Sprite firstSprite, 
            Sprite secondSprite, 
            float duration,
            EasingFunction.Ease firstEase = EasingFunction.Ease.ELASTIC_OUT,
            EasingFunction.Ease secondEase = EasingFunction.Ease.ELASTIC_OUT
        )
        {
            var iterationTime = 0f;

            var firstItemColor = _Item.color;
            var firstItemEasingFunction = EasingFunction.GetEasingFunction(firstEase);
            
            var secondItemColor = _SecondItem.color;
            var secondItemEasingFunction = EasingFunction.GetEasingFunction(secondEase);

            _Item.sprite = firstSprite;
            _Item.color = firstItemColor.WithAlpha(1);

            _SecondItem.sprite = secondSprite;
            _SecondItem.color = secondItemColor.WithAlpha(0);
            _SecondItem.gameObject.SetActive(true);

            while (iterationTime < duration)
            {
                iterationTime += Time.deltaTime;

                var mix = iterationTime / duration;

                _Item.color = firstItemColor.WithAlpha(firstItemEasingFunction(1, 0, mix));
                _SecondItem.color = secondItemColor.WithAlpha(secondItemEasingFunction(0, 1, mix));

                yield return null;
            }

            _Item.sprite = secondSprite;
            _Item.color = firstItemColor.WithAlpha(1);
            _SecondItem.sprite = null;
            _SecondItem.gameObject.SetActive(false);
        }

        public void NotifyOnTransitionFinished(CardOpenCloseSMB.Type type)
        {
            var previousState = _closed;
            // Every type other than Close counts as opened.
            var newState = type == CardOpenCloseSMB.Type.Close;
            _closed = newState;

            _inTransition = false;

            // Raised only on a real change, so a repeated notification of the same state fires
            // nothing.
            if (OnStateChanged != null && previousState != newState)
            {
                OnStateChanged(this, _closed);
            }
        }

        public override bool Equals(object other)
        {
            if (other is CardData cardData)
            {
                // Comparing an entity with a CardData throws, so a call that passes a card where
                // its Data was meant fails at once rather than returning false.
                throw new Exception("Invalid comparision with " + cardData.name + " (data) in " + _data.name + " (entity)");
            }

            return base.Equals(other);
        }
    }
}
