using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static RalraNix.CardInterconnectionsData.Interconnection;
using static RalraNix.Example.Compose;

namespace RalraNix.Example
{
    /// <summary>
    /// The GameField scene as its file holds it (shared/LEVEL.md): the board, the cards, the rules,
    /// the pause menu, the level-complete screen and the transition back to the menu.
    /// </summary>
    public static class GameFieldScene
    {
        private static readonly string[] Cards =
        {
            "Shovel", "ShovelDirty", "Ground", "GroundWithGrass", "Seed", "GroundWithSeedInHole", "GroundPile", "Sprout",
            "WaterCanFull", "WaterCanEmpty", "Well", "Coin", "FlashlightMachine", "Flashlight", "Chisel", "MediumStone",
            "BigStoneWithCrack", "Save", "Scissors", "Bush", "Wrench", "Guillotine", "Lemon", "Key", "Fig", "Empty"
        };

        private static readonly string[] Movable =
        {
            "Shovel", "ShovelDirty", "Seed", "WaterCanFull", "WaterCanEmpty", "Coin", "Flashlight", "Chisel", "Scissors", "Wrench", "Lemon", "Key"
        };

        private static readonly string[] Deal =
        {
            "Shovel", "GroundWithGrass", "GroundWithGrass", "GroundWithGrass", "Seed", "WaterCanEmpty", "Well", "FlashlightMachine",
            "Chisel", "MediumStone", "BigStoneWithCrack", "Scissors", "Bush", "Guillotine", "Lemon", "Lemon"
        };

        public static void Compose()
        {
            var cards = Cards.ToDictionary(name => name, name => Asset<CardData>(name, ("_Sprite", Sprite(name)), ("_Movable", Movable.Contains(name))));
            CardData Card(string name) => cards[name];
            CardData[] List(params string[] names) => names.Select(Card).ToArray();

            var camera = New("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            var board = New("Board").Add<BoardEntity>(("_HorizontalSpacing", .15f), ("_VerticalSpacing", .15f),
                ("_CardPrefab", CardPrefab()), ("_CardsParent", New("Cards").transform));

            var rules = Asset<CardInterconnectionsData>("CardInterconnections",
                ("_Interconnections", new[]
                {
                    new CardInterconnectionsData.Interconnection
                    {
                        input1 = Card("WaterCanEmpty"), input2 = Card("Well"), output = Card("WaterCanFull"),
                        outputLocation = OutputLocation.OnInput1, outputAnimation = AnimationType.Replace
                    },
                    new CardInterconnectionsData.Interconnection
                    {
                        input1 = Card("Seed"), replaceInput1WithCard = Card("Empty"), input2 = Card("Ground"),
                        output = Card("GroundWithSeedInHole"), outputLocation = OutputLocation.OnInput2, executeAnimationsParallel = true
                    },
                    new CardInterconnectionsData.Interconnection
                    {
                        input1 = Card("WaterCanFull"), replaceInput1WithCard = Card("WaterCanEmpty"), replaceInput1WithAnimation = AnimationType.Replace,
                        input2 = Card("GroundPile"), output = Card("Sprout"), outputLocation = OutputLocation.OnInput2
                    },
                }),
                ("_InterconnectionHelpers", new BaseInterconnectionHelper[]
                {
                    Asset<ShovelAndCoinInterconnectionHelper>("ShovelAndCoin",
                        ("_Shovel", Card("Shovel")), ("_ShovelDirty", Card("ShovelDirty")), ("_Ground", Card("Ground")),
                        ("_TurnsIntoGround", List("GroundWithGrass")), ("_UseReplaceAnimationOnThisCards", List("GroundWithGrass")),
                        ("_GroundWithSeedInHole", Card("GroundWithSeedInHole")), ("_GroundPile", Card("GroundPile")),
                        ("_GroundWithGrass", Card("GroundWithGrass")), ("_Coin", Card("Coin")), ("_CoinInGround", Sprite("CoinInGround"))),
                    Asset<WaterCanFullInteractionHelper>("WaterCanFull",
                        ("_WaterCanFull", Card("WaterCanFull")), ("_WaterCanEmpty", Card("WaterCanEmpty")),
                        ("_CardsThatTurnWaterCanEmpty", List("GroundWithGrass", "Ground", "Bush"))),
                    Asset<BushInteractionHelper>("Bush",
                        ("_Bush", Card("Bush")), ("_BushWithWrench", Sprite("BushWithWrench")), ("_Scissors", Card("Scissors")), ("_Wrench", Card("Wrench"))),
                    Asset<BigStoneWithCrackInteractionHelper>("BigStoneWithCrack",
                        ("_BigStoneWithCrack", Card("BigStoneWithCrack")), ("_BigStoneInHalves", Sprite("BigStoneInHalves")),
                        ("_Chisel", Card("Chisel")), ("_Save", Card("Save"))),
                    Asset<MediumStoneInteractionHelper>("MediumStone",
                        ("_MediumStone", Card("MediumStone")), ("_Chisel", Card("Chisel")),
                        ("_MediumStoneInHalves", Sprite("MediumStoneInHalves")), ("_Empty", Card("Empty"))),
                    Asset<FlashlightInterconnectionHelper>("Flashlight",
                        ("_Coin", Card("Coin")), ("_Flashlight", Card("Flashlight")), ("_FlashlightMachine", Card("FlashlightMachine")),
                        ("_FlashlightMachineWithFlashlight", Sprite("FlashlightMachineWithFlashlight")), ("_Empty", Card("Empty"))),
                    Asset<LemonAndKeyInteractionHelper>("LemonAndKey",
                        ("_Guillotine", Card("Guillotine")), ("_Lemon", Card("Lemon")), ("_Key", Card("Key")), ("_Empty", Card("Empty")),
                        ("_LemonWithKey", Sprite("LemonWithKey")), ("_LemonInHalvesNoKey", Sprite("LemonInHalvesNoKey")),
                        ("_GuillotinePulledDown", Sprite("GuillotinePulledDown"))),
                    Asset<SaveAndKeyInteractionHelper>("SaveAndKey",
                        ("_Key", Card("Key")), ("_Save", Card("Save")), ("_Fig", Card("Fig")), ("_Empty", Card("Empty")),
                        ("_SaveWithKey", Sprite("SaveWithKey")), ("_SaveWithFig", Sprite("SaveWithFig"))),
                    Asset<EmptyInterconnectionHelper>("Empty", ("_Empty", Card("Empty"))),
                }));

            New("GameController").Add<GameController>(
                ("_Board", board),
                ("_CardsData", List(Deal)),
                ("_CardsDataDebug", new CardData[0]),
                ("_CardInterconnectionsData", rules),
                ("_ShuffleCardEvent", "event:/ShuffleCard"),
                ("_BackgroundMusicEvent", "event:/Music"),
                ("_CoincidenceEvent", "event:/Coincidence"),
                ("_OpenCardEvent", "event:/OpenCard"),
                ("_CloseCardEvent", "event:/CloseCard"));

            var canvasTransform = UI("Canvas");
            canvasTransform.sizeDelta = new Vector2(1920, 1080);
            var canvas = canvasTransform.gameObject.AddComponent<Canvas>();
            var ui = UI("UI", canvasTransform);
            var pauseButton = UI("PauseButton", ui);
            pauseButton.gameObject.AddComponent<Button>();
            pauseButton.gameObject.AddComponent<Image>().sprite = Sprite("PauseButton");
            pauseButton.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            pauseButton.Add<PauseMenuButton>();

            var pauseMenu = UI("PauseMenu", canvasTransform);
            var shadow = UI("PauseShadow", pauseMenu);
            shadow.gameObject.AddComponent<CanvasGroup>();
            var frame = UI("PauseFrame", pauseMenu);
            frame.gameObject.AddComponent<CanvasGroup>();
            pauseMenu.Add<PauseMenuController>(
                ("_BackButton", Button("Back", frame, "Back")),
                ("_ReturnToMainMenuButton", Button("ReturnToMainMenu", frame, "Main menu")),
                ("_QuitButton", Button("Quit", frame, "Quit")),
                ("_Shadow", shadow), ("_Frame", frame), ("_Canvas", canvas));

            var levelComplete = UI("LevelComplete", canvasTransform);
            var levelCompleteShadow = UI("LevelCompleteShadow", levelComplete, false).gameObject.AddComponent<CanvasGroup>();
            levelCompleteShadow.alpha = 0;
            var artwork = UI("LevelCompleteArtwork", levelComplete);
            artwork.gameObject.AddComponent<Image>().sprite = Sprite("LevelCompleteArtwork");
            var artworkGroup = artwork.gameObject.AddComponent<CanvasGroup>();
            var director = levelComplete.gameObject.AddComponent<PlayableDirector>();
            var screen = levelComplete.Add<LevelCompleteScreen>(
                ("_VictorySoundEvent", "event:/Victory"), ("_CardSlideSoundEvent", "event:/CardSlide"),
                ("_Playable", director), ("_Shadow", levelCompleteShadow));
            director.duration = 3;
            director.timeUpdateMode = DirectorUpdateMode.UnscaledGameTime;
            director.markers.Add((0.1, screen.PlayVictorySound));
            director.markers.Add((1.5, screen.PlaySlideCardSound));
            director.markers.Add((3.0, screen.ReadyForInput));
            director.tracks.Add(time =>
            {
                // The artwork slides up into view around the middle of the timeline.
                var progress = Mathf.Clamp01((float)(time - 1.2) / 0.6f);
                artworkGroup.alpha = progress;
                artwork.anchoredPosition = Vector2.Lerp(new Vector2(0, -1080), Vector2.zero, progress);
            });

            var greenFader = UI("GreenFader", canvasTransform).gameObject.AddComponent<CanvasGroup>();
            greenFader.alpha = 0;
            New("TransitionToMainMenu").Add<TransitionToMainMenu>(
                ("_UICanvasGroup", ui.gameObject.AddComponent<CanvasGroup>()), ("_GreenFaderCanvasGroup", greenFader));
        }
    }
}
