/*
 * Runs one round of the card board. On Start it copies the deck and deals up to 16 cards from the
 * board's shuffle spot into slots in a spiral order. Once every deal animation has finished, it
 * clears IsShuffling and starts the background music. Picking is a handshake with the cards: a
 * pick opens the card and blocks input, and the open notification either stores the first card or
 * resolves the pair through CardInterconnectionsData. A matched rule either runs its own coroutine
 * or animates an output onto one card and replacements onto the others. On every path both cards
 * are then closed. Cards read IsShuffling and IsCompleted to stop taking input, and NotifyFigFound
 * ends the round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using m039.Common;
using static m039.Common.EasingFunction;

namespace RalraNix
{
    public class GameController : SingletonMonoBehaviour<GameController>, IGameController
    {
        /// <summary>
        /// Matches the 4 by 4 board and the length of ShuffleAnimationOrder; no more than this many
        /// cards are dealt, even if _CardsData holds more.
        /// </summary>
        private const int NumberOfCards = 16;
        private const float ShufflePreDelay = .05f;

        public const float CardAnimationDuration = 1.2f;
        public const float CardAnimationSmallDuration = .3f;

        public const float CardAfterRevealDelay = .8f;
        private const float CardAfterWrongPickDelay = .5f;

        /// <summary>
        /// Stagger divisor for the deal: card i waits _ShuffleAnimationTime * i / 3. With 0.4 s,
        /// starts are about 0.133 s apart and the sixteenth card (i = 15) waits 2 s.
        /// </summary>
        private const float ShuffleAnimationDelayCoeff = 3f;

        [SerializeField]
        private Ease _ShuffleAnimationEase = Ease.ELASTIC_START;
        [SerializeField]
        private float _ShuffleAnimationTime = .4f;

        [SerializeField]
        private BoardEntity _Board;

        [SerializeField]
        private CardData[] _CardsData;
        [SerializeField]
        private bool _UseCardsDataDebug;
        [SerializeField]
        private CardData[] _CardsDataDebug;

        [SerializeField]
        private CardInterconnectionsData _CardInterconnectionsData;

        [Header("Sounds")]
        [SerializeField, EventRef]
        private string _ShuffleCardEvent = "";
        [SerializeField, EventRef]
        private string _BackgroundMusicEvent = "";
        [SerializeField, EventRef]
        private string _CoincidenceEvent = "";
        [SerializeField, EventRef]
        private string _OpenCardEvent = "";
        [SerializeField, EventRef]
        private string _CloseCardEvent = "";

        private readonly IList<CardEntity> _cards = new List<CardEntity>();

        private CardEntity _firstPickedCard;

        public bool IsShuffling { get; set; }
        public int DiggedGround { get; set; }
        public int NumberOfKeys { get; set; }
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Slot indices in dealing order. The top row goes left to right, then the deal runs
        /// clockwise round the outer ring (right column down, bottom row leftward, left column up),
        /// then through the inner four. The result is a spiral.
        /// </summary>
        private static readonly int[] ShuffleAnimationOrder = new int[]
        {
            0, 1, 2, 3,
            7, 11, 15, 14, 13, 12, 8, 4,
            5, 6, 10, 9
        };

        private FMOD.Studio.EventInstance _backgroundMusicState;

        private void Start()
        {
            InitializeGameField();
            // Static state outlives this object, so it is reset here for the new round.
            CardEntity.BlockInput = false;

            // Only created here; StartPlayingMusic starts it once the deal finishes.
            _backgroundMusicState = RuntimeManager.CreateInstance(_BackgroundMusicEvent);
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();
            // Fades the music out and releases the instance when the controller is destroyed.
            StopPlayingMusic();
        }

#region Controller

        private void InitializeGameField()
        {
            // Works on a copy, so shuffling, reversing and removing entries never touch the
            // serialized array.
            var cardsData = new List<CardData>(_CardsData);

            if (DebugConfig.Instance.ShuffleCards)
            {
                cardsData.Shuffle();
            }
            else
            {
                // Cards are taken from the end of the list. Reversing first means they are dealt
                // in array order, so entry 0 lands in the first spiral slot.
                cardsData.Reverse();
            }

            StartCoroutine(Shuffle());

            IEnumerator Shuffle()
            {
                IsShuffling = true;

                var animationCompletionHandlers = new List<IEnumerator>();

                // Stops after 16 cards or when the data runs out; with fewer entries the remaining
                // slots stay empty.
                for (int i = 0; i < NumberOfCards && cardsData.Count > 0; i++)
                {
                    var data = cardsData[cardsData.Count - 1];

                    var card = _Board.CreateCard(data);
                    // Maps the dealing step to a grid slot. For example, step 4 is slot 7, which
                    // is (3, 1).
                    var (x, y) = _Board.GetCardCoordinates(ShuffleAnimationOrder[i]);

                    // These local functions capture this iteration's card, x and y. They are
                    // declared inside the loop, so each card animates to its own slot.
                    Vector3 CalcCardPosition() => _Board.CalcCardPosition(x, y);
                    IEnumerator ShuffleAnimation(float delay)
                    {
                        if (!DebugConfig.Instance.SkipShuffleAnimation)
                        {
                            yield return new WaitForSeconds(delay);
                        }

                        var destinationPosition = CalcCardPosition();
                        var iterationTime = 0f;
                        var fun = GetEasingFunction(_ShuffleAnimationEase);

                        // The shadow is turned on when this card starts to move. Until then, only
                        // the card created last at the spawn spot shows one (see below).
                        card.ShadowVisibility = true;
                        if (!DebugConfig.Instance.SkipShuffleAnimation)
                        {
                            yield return null;
                            PlayShuffleSound();
                            while (iterationTime < _ShuffleAnimationTime)
                            {
                                iterationTime += Time.deltaTime;

                                // Vector3.Lerp clamps the eased value to 0..1, so the card never
                                // moves past its slot or back beyond the spawn point.
                                var nextPosition = Vector3.Lerp(_Board.ShufflePosition, destinationPosition, fun(0f, 1f, iterationTime / _ShuffleAnimationTime));

                                card.transform.position = nextPosition;

                                yield return null;
                            }
                        }
                        else
                        {
                            card.transform.position = destinationPosition;
                        }
                    }

                    // Only creates the enumerator. It first runs when a CompletionHandler yields
                    // it, so the stagger delay counts from that moment.
                    animationCompletionHandlers.Add(ShuffleAnimation(_ShuffleAnimationTime * i / ShuffleAnimationDelayCoeff));

                    cardsData.RemoveAt(cardsData.Count - 1);

                    card.OnCardPicked += OnCardPicked;
                    card.OnStateChanged += OnCardChangedState;
                    // Among the cards piled at the spawn point, only the sixteenth shows a shadow.
                    card.ShadowVisibility = i == NumberOfCards - 1;

                    _cards.Add(card);
                }

                if (!DebugConfig.Instance.SkipShuffleAnimation)
                {
                    yield return new WaitForSeconds(ShufflePreDelay);
                }
                    
                // One counter shared by every handler closure. The last animation to finish clears
                // IsShuffling and starts the music. With no card data the list is empty, no
                // handler runs and IsShuffling stays true.
                var allCompleted = animationCompletionHandlers.Count;
                foreach (var animation in animationCompletionHandlers)
                {
                    // Each deal animation gets its own coroutine, so all of them run at once and
                    // only their delays separate them.
                    StartCoroutine(CompletionHandler());

                    IEnumerator CompletionHandler()
                    {
                        yield return animation;
                        if (--allCompleted <= 0)
                        {
                            IsShuffling = false;
                            StartPlayingMusic();
                        }
                    }
                }
            }
        }

        private void PlayShuffleSound()
        {
            RuntimeManager.PlayOneShot(_ShuffleCardEvent);
        }

        private void PlayCloseCardSound()
        {
            RuntimeManager.PlayOneShot(_CloseCardEvent);
        }

        private void PlayOpenCardSound()
        {
            RuntimeManager.PlayOneShot(_OpenCardEvent);
        }

        public void PlayCoincidenceSound()
        {
            RuntimeManager.PlayOneShot(_CoincidenceEvent);
        }

        private void StartPlayingMusic()
        {
            _backgroundMusicState.start();
        }

        private void StopPlayingMusic()
        {
            _backgroundMusicState.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _backgroundMusicState.release();
        }

        public void OnCardPicked(CardEntity card)
        {
            PlayOpenCardSound();
            // Input is blocked straight after a pick, so no other card can be picked until the
            // open notification decides what comes next.
            card.Open();

            CardEntity.BlockInput = true;
        }

        public void OnCardChangedState(CardEntity card, bool closed)
        {
            if (!closed) // opened
            {
                // A stored first card means this is the second open card, so the pair is resolved
                // and input stays blocked until the cards close again.
                if (_firstPickedCard != null)
                {
                    StartCoroutine(OnCardsPicked(_firstPickedCard, card));
                    _firstPickedCard = null;

                    CardEntity.BlockInput = true;
                }
                else
                {
                    _firstPickedCard = card;

                    // First card is open; input is unblocked so the player can pick a second.
                    CardEntity.BlockInput = false;
                }
            }
            else // closed
            {
                // Each close unblocks input. When a pair closes, the first close already frees the
                // board.
                CardEntity.BlockInput = false;
            }
        }

        private IEnumerator OnCardsPicked(CardEntity firstCard, CardEntity secondCard)
        {
            // A null result means the pair has no rule and takes the wrong-pick path.
            if (_CardInterconnectionsData.ChooseInterconnection(this, firstCard, secondCard) is { } interconnection)
            {
                // A rule with its own coroutine replaces the whole built-in path, including the
                // reveal delay; only the final closing still runs.
                if (interconnection.outputCoroutine is not null)
                {
                    yield return interconnection.outputCoroutine;
                }
                else                
                {
                    CardEntity destinationCard = null;
                    var removeCards = new List<CardEntity>();
                    var animations = new List<IEnumerator>();

                    // OnLastSelected always targets the second card. OnInput1 and OnInput2 target
                    // whichever card holds that input's data; if neither does, the destination
                    // stays null.
                    switch (interconnection.outputLocation)
                    {
                        case CardInterconnectionsData.Interconnection.OutputLocation.OnLastSelected:
                            destinationCard = secondCard;
                            break;
                        case CardInterconnectionsData.Interconnection.OutputLocation.OnInput1:
                            if (interconnection.input1.Equals(firstCard.Data))
                            {
                                destinationCard = firstCard;
                            }
                            else if (interconnection.input1.Equals(secondCard.Data))
                            {
                                destinationCard = secondCard;
                            }
                            break;
                        case CardInterconnectionsData.Interconnection.OutputLocation.OnInput2:
                            if (interconnection.input2.Equals(firstCard.Data))
                            {
                                destinationCard = firstCard;
                            }
                            else if (interconnection.input2.Equals(secondCard.Data))
                            {
                                destinationCard = secondCard;
                            }
                            break;
                    }

                    if (destinationCard != null)
                    {
                        // SetData runs in the callback after the animation, so the card's Data
                        // changes only once its sprite swap has finished.
                        animations.Add(GetCardAnimation(destinationCard, interconnection.outputAnimation, destinationCard.Data.sprite, interconnection.output.sprite, () =>
                        {
                            destinationCard.SetData(interconnection.output);
                        }));

                        // The card that does not receive the output becomes a candidate for
                        // replacement. With no destination, both cards are candidates.
                        if (destinationCard == firstCard)
                        {
                            removeCards.Add(secondCard);
                        }
                        else
                        {
                            removeCards.Add(firstCard);
                        }
                    }
                    else
                    {
                        removeCards.Add(firstCard);
                        removeCards.Add(secondCard);
                    }

                    foreach (var restCard in removeCards)
                    {
                        CardData replaceWith = null;
                        var animationType = CardInterconnectionsData.Interconnection.AnimationType.Crossfade;
                        // A candidate is replaced only if its data equals an input that has a
                        // replacement card, with input1's rule checked first; otherwise it stays
                        // as it is.
                        if (restCard.Data.Equals(interconnection.input1) && interconnection.replaceInput1WithCard != null)
                        {
                            replaceWith = interconnection.replaceInput1WithCard;
                            animationType = interconnection.replaceInput1WithAnimation;
                        }
                        else if (restCard.Data.Equals(interconnection.input2) && interconnection.replaceInput2WithCard != null)
                        {
                            replaceWith = interconnection.replaceInput2WithCard;
                            animationType = interconnection.replaceInput2WithAnimation;
                        }

                        if (replaceWith != null)
                        {
                            animations.Add(GetCardAnimation(restCard, animationType, restCard.Data.sprite, replaceWith.sprite, () =>
                            {
                                restCard.SetData(replaceWith);
                            }));
                        }
                    }

                    // The coincidence sound plays only when at least one card will animate.
                    if (animations.Count > 0)
                    {
                        PlayCoincidenceSound();
                    }

                    // In parallel mode every animation is started first and then each coroutine is
                    // awaited in turn, so the wait ends when the slowest has finished. Otherwise
                    // the animations run one after another as nested enumerators.
                    if (interconnection.executeAnimationsParallel)
                    {
                        var coroutines = new List<Coroutine>();
                        foreach (var animation in animations)
                        {
                            coroutines.Add(StartCoroutine(animation));
                        }

                        foreach (var coroutine in coroutines)
                        {
                            yield return coroutine;
                        }
                    }   
                    else
                    {
                        foreach (var animation in animations)
                        {
                            yield return animation;
                        }
                    }          

                    // Keeps the result on screen for 0.8 s before the cards close.
                    yield return new WaitForSeconds(CardAfterRevealDelay);
                }
            }
            else
            {
                // no interconnection found
                yield return new WaitForSeconds(CardAfterWrongPickDelay);
            }

            // Reached on every path, including a custom coroutine and a wrong pick. Close does
            // nothing for a card that is not open or is still animating.
            firstCard.Close();
            secondCard.Close();

            // No close sound once the round is complete.
            if (!IsCompleted)
            {
                PlayCloseCardSound();
            }
        }

        /// <summary>
        /// A Replace type uses ReplaceAnimation and every other type falls back to crossfade, both
        /// over CardAnimationDuration. The callback runs only after the animation ends, which
        /// callers use to commit the new CardData.
        /// </summary>
        private IEnumerator GetCardAnimation(
            CardEntity card, 
            CardInterconnectionsData.Interconnection.AnimationType animationType, 
            Sprite firstSprite, 
            Sprite secondSprite,
            Action onEndCallback
        )
        {
            switch (animationType)
            {
                case CardInterconnectionsData.Interconnection.AnimationType.Replace:
                    yield return card.ReplaceAnimation(firstSprite, secondSprite, CardAnimationDuration, Ease.ELASTIC_OUT);

                    break;
                default:
                    yield return card.CrossfadeAnimation(firstSprite, secondSprite, CardAnimationDuration, Ease.ELASTIC_OUT, Ease.ELASTIC_OUT);

                    break;
            }

            onEndCallback?.Invoke();
        }

        public void NotifyFigFound()
        {
            // Set first: every card's Update checks it and stops taking input.
            IsCompleted = true;
            PauseMenuController.Instance.PauseTime();
            LevelCompleteScreen.Instance.Show();
            StopPlayingMusic();
        }

        protected override bool ShouldCreateIfNotExist => false;

        /// <summary>
        /// An explicit implementation, so code that holds this only as IGameController
        /// (ChooseInterconnection is passed this) can start coroutines on this object.
        /// </summary>
        Coroutine IGameController.StartCoroutine(IEnumerator enumerator)
        {
            return StartCoroutine(enumerator);
        }

        #endregion
    }
}
