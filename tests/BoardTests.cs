/*
 * Plays the first level's board through scripted input steps and checks the deal, the opening and
 * closing of a pair with no rule, each combining rule tried here, level completion and the pause
 * menu. Tests after the first reach the dealt board with ToBoard, then drive it with Pair and Run
 * steps such as "pick", "wait", "key" and "click". Slot looks a card up by name, and At reads back
 * the name in a slot. Sound and music checks read the host's output lines through Output and
 * RuntimeManager.Playing.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace RalraNix.Tests
{
    public class BoardTests : GameTest
    {
        /// <summary>
        /// The sixteen names of the dealt cards as a multiset: the first test sorts both sides
        /// before comparing, so this fixes which cards appear and how often (three GroundWithGrass,
        /// two Lemon) but not where.
        /// </summary>
        private static readonly string[] Deal =
        {
            "Bush", "Chisel", "FlashlightMachine", "Guillotine", "GroundWithGrass", "GroundWithGrass", "GroundWithGrass", "Lemon",
            "Lemon", "MediumStone", "BigStoneWithCrack", "Scissors", "Seed", "Shovel", "WaterCanEmpty", "Well"
        };

        private static PauseMenuController Pause => PauseMenuController.Instance;

        [Fact]
        public void DealShufflesTheCardsIntoTheSlotsThenStartsTheMusic()
        {
            Run("click Play", "wait 4.2");
            Assert.Equal(Consts.FirstLevelSceneName, Engine.SceneName);
            Assert.True(GameController.Instance.IsShuffling);
            // Slot 0 is picked while the deal is still shuffling; the missing OpenCard sound below
            // shows that such a pick opens nothing.
            Run("wait 0.5", "pick 0", "wait 3.5");
            Assert.False(GameController.Instance.IsShuffling);
            Assert.Equal(Deal.OrderBy(n => n), Enumerable.Range(0, 16).Select(At).OrderBy(n => n));
            // Sixteen distinct card objects, so no card sits in two slots.
            Assert.Equal(16, Enumerable.Range(0, 16).Select(s => Card(s)).Distinct().Count());
            // Exact positions for slots 0 to 3 and 10 to 13; these hold only while the shuffle
            // gives the same order on every run.
            Assert.Equal(new[] { "Guillotine", "Shovel", "FlashlightMachine", "Well" }, Enumerable.Range(0, 4).Select(At));
            Assert.Equal(new[] { "WaterCanEmpty", "BigStoneWithCrack", "Seed", "Chisel" }, Enumerable.Range(10, 4).Select(At));
            var sounds = Output();
            // One ShuffleCard sound per dealt card, sixteen in all.
            Assert.Equal(16, Count(sounds, "sound: event:/ShuffleCard"));
            Assert.DoesNotContain("sound: event:/OpenCard", sounds);
            Assert.Equal(new[] { "event:/Music" }, RuntimeManager.Playing);
            Assert.Equal(1, Find("PauseButton").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void APairWithNoRuleOpensThenClosesAndBlocksInputMeanwhile()
        {
            ToBoard();
            var (guillotine, well, lemon) = (Slot("Guillotine"), Slot("Well"), Slot("Lemon"));
            // Puts the mouse over the guillotine's screen point, so the Selection child shows on
            // hover alone, before any pick.
            Mouse.current.position.Set(Camera.main.WorldToScreenPoint(Card(guillotine).transform.position));
            Run("wait 0.1");
            Assert.True(Card(guillotine).transform.Find("Selection").gameObject.activeSelf);

            Run($"pick {guillotine}", "wait 0.1");
            var shadow = Card(guillotine).transform.Find("Shadow");
            // Partway through opening, the shadow is still shrunk below 1; after a further 0.4 s
            // it is back at 1, checked to three decimal places.
            Assert.InRange(shadow.localScale.x, 0, 0.99f);
            // The Lemon is picked while Guillotine and Well are still open, and again at the next
            // step; after a second it is still closed, so picks made during an open pair are
            // dropped rather than queued.
            Run("wait 0.4", $"pick {well}", $"pick {lemon}", "wait 0.4");
            Assert.True(IsOpen(guillotine) && IsOpen(well));
            Assert.Equal(1, shadow.localScale.x, 3);

            Run($"pick {lemon}", "wait 1");
            Assert.False(IsOpen(lemon));
            Assert.False(IsOpen(guillotine) || IsOpen(well));
            // A pair with no rule closes and leaves both cards in their slots.
            Assert.Equal(("Guillotine", "Well"), (At(guillotine), At(well)));
            // Once the pair has closed, the same pick opens the Lemon.
            Run($"pick {lemon}", "wait 0.5");
            Assert.True(IsOpen(lemon));
        }

        [Fact]
        public void FixedRulesPutTheirOutputAndReplacementsInPlace()
        {
            ToBoard();
            var (can, well, seed, grass) = (Slot("WaterCanEmpty"), Slot("Well"), Slot("Seed"), Slot("GroundWithGrass"));
            // The output so far is read and dropped, so the Coincidence count below covers only
            // this pairing.
            Output();
            // Well and empty can make a full can, and the Well stays where it is.
            Pair(well, can);
            Assert.Equal(("WaterCanFull", "Well"), (At(can), At(well)));
            Assert.Equal(1, Count(Output(), "sound: event:/Coincidence"));

            Pair(Slot("Shovel"), grass);
            Pair(seed, grass);
            Assert.Equal(("Empty", "GroundWithSeedInHole"), (At(seed), At(grass)));
            // After digging, the shovel's slot holds ShovelDirty, so it is looked up under that
            // name.
            Pair(Slot("ShovelDirty"), grass);
            Assert.Equal("GroundPile", At(grass));
            // Watering the pile empties the can again and leaves a Sprout.
            Pair(grass, can);
            Assert.Equal(("WaterCanEmpty", "Sprout"), (At(can), At(grass)));
        }

        [Fact]
        public void ShovelDigsGrassIntoGroundAndTheThirdDigGivesACoin()
        {
            ToBoard();
            var shovel = Slot("Shovel");
            var grass = Enumerable.Range(0, 3).Select(i => Slot("GroundWithGrass", i)).ToArray();
            Pair(grass[0], shovel);
            Assert.Equal(("ShovelDirty", "Ground"), (At(shovel), At(grass[0])));
            // Shovel first or grass first gives the same result, so a pair's order does not matter
            // here.
            Pair(shovel, grass[1]);
            Assert.Equal(("ShovelDirty", "Ground"), (At(shovel), At(grass[1])));
            // The third dig gives a Coin in place of Ground, and DiggedGround counts all three.
            Pair(shovel, grass[2], 9);
            Assert.Equal(("ShovelDirty", "Coin"), (At(shovel), At(grass[2])));
            Assert.Equal(3, GameController.Instance.DiggedGround);
        }

        [Fact]
        public void AFullWaterCanEmptiesOnAListedCard()
        {
            ToBoard();
            var can = Slot("WaterCanEmpty");
            Pair(can, Slot("Well"));
            Pair(can, Slot("Bush"));
            // A Bush takes the water: the can goes back to WaterCanEmpty and the Bush stays.
            Assert.Equal(("WaterCanEmpty", "Bush"), (At(can), At(Slot("Bush"))));
        }

        [Fact]
        public void ScissorsChiselAndStonesMakeAWrenchASafeAndAnEmptySlot()
        {
            ToBoard();
            var (bush, scissors, chisel, bigStone, stone) =
                (Slot("Bush"), Slot("Scissors"), Slot("Chisel"), Slot("BigStoneWithCrack"), Slot("MediumStone"));
            Pair(scissors, bush);
            Pair(bigStone, chisel);
            Pair(chisel, stone);
            // Bush becomes Wrench, the cracked stone becomes Save, the medium stone leaves Empty,
            // and Scissors and Chisel stay.
            Assert.Equal(new[] { "Wrench", "Scissors", "Chisel", "Save", "Empty" }, new[] { bush, scissors, chisel, bigStone, stone }.Select(At));
        }

        [Fact]
        public void ACoinInTheMachineGivesAFlashlightAndTheMachineStays()
        {
            ToBoard();
            var (shovel, machine) = (Slot("Shovel"), Slot("FlashlightMachine"));
            // Three digs, as in the shovel test, to get the Coin.
            for (var i = 0; i < 3; i++) Pair(shovel, Slot("GroundWithGrass"), 9);
            var coin = Slot("Coin");
            Pair(coin, machine, 9);
            Assert.Equal(("Flashlight", "FlashlightMachine"), (At(coin), At(machine)));
        }

        [Fact]
        public void TheFirstLemonGivesAKeyAndTheNextOneAnEmptySlot()
        {
            ToBoard();
            var (guillotine, first, second) = (Slot("Guillotine"), Slot("Lemon"), Slot("Lemon", 1));
            Pair(guillotine, first, 10);
            Assert.Equal(("Key", "Guillotine"), (At(first), At(guillotine)));
            Pair(second, guillotine, 10);
            Assert.Equal("Empty", At(second));
            // The second Lemon still turns Empty but adds no key, so NumberOfKeys stays at 1.
            Assert.Equal(1, GameController.Instance.NumberOfKeys);
        }

        [Fact]
        public void AnEmptySlotSwapsWithAMovableCard()
        {
            ToBoard();
            var (stone, shovel, well) = (Slot("MediumStone"), Slot("Shovel"), Slot("Well"));
            // Breaking the stone leaves an Empty slot to swap with.
            Pair(Slot("Chisel"), stone);
            Pair(stone, shovel);
            Assert.Equal(("Shovel", "Empty"), (At(stone), At(shovel)));
            // The Well does not move into the Empty slot; both cards stay.
            Pair(shovel, well);
            Assert.Equal(("Empty", "Well"), (At(shovel), At(well)));
            // The Shovel, now in the stone's old slot, swaps back with the Empty slot.
            Pair(stone, shovel);
            Assert.Equal(("Empty", "Shovel"), (At(stone), At(shovel)));
        }

        [Fact]
        public void TheKeyOnTheSafeFindsTheFigAndEndsTheLevel()
        {
            ToBoard();
            // The cracked stone's slot becomes the safe, and the first Lemon's slot becomes the
            // key once the guillotine is used.
            var (safe, key) = (Slot("BigStoneWithCrack"), Slot("Lemon"));
            Pair(safe, Slot("Chisel"));
            Pair(Slot("Guillotine"), key, 10);
            Output();
            Pair(key, safe, 8);
            Assert.Equal(("Empty", "Fig"), (At(key), At(safe)));
            Assert.True(GameController.Instance.IsCompleted);
            // On completion, time stops, no music plays and the completion shade is fully shown.
            Assert.Equal(0, Time.timeScale);
            Assert.Empty(RuntimeManager.Playing);
            Assert.Equal(1, Find("LevelCompleteShadow").GetComponent<CanvasGroup>().alpha);
            Run("wait 4");
            var sounds = Output();
            // Victory and CardSlide each sound once during the four seconds after completion.
            Assert.Equal(1, Count(sounds, "sound: event:/Victory"));
            Assert.Equal(1, Count(sounds, "sound: event:/CardSlide"));

            // Any key then returns to the main menu and sets time back to normal.
            Run("key any", "wait 1.2");
            Assert.Equal(Consts.MainMenuSceneName, Engine.SceneName);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void EscapeOrThePauseButtonPausesAndEscapeOrBackResumes()
        {
            ToBoard();
            Run("key escape");
            Assert.True(Pause.IsVisible);
            Assert.Equal(0, Time.timeScale);
            // An escape right after opening leaves the menu up; only one after a second's wait
            // closes it.
            Run("key escape");
            Assert.True(Pause.IsVisible);
            Run("wait 1", "key escape", "wait 1");
            Assert.False(Pause.IsVisible);
            Assert.Equal(1, Time.timeScale);

            Run("click PauseButton", "wait 1");
            Assert.True(Pause.IsVisible);
            Run("click Back", "wait 1.5");
            Assert.False(Pause.IsVisible);
            // Once Back has closed the menu, Find no longer gives the pause frame.
            Assert.Null(Find("PauseFrame"));
        }

        [Fact]
        public void ThePauseMenuReturnsToTheMenuOrQuits()
        {
            ToBoard();
            // Leaving for the main menu from the pause menu sets time back to 1.
            Run("key escape", "wait 1", "click ReturnToMainMenu", "wait 1.2");
            Assert.Equal(Consts.MainMenuSceneName, Engine.SceneName);
            Assert.Equal(1, Time.timeScale);

            ToBoard();
            // Quit ends the host.
            Run("click PauseButton", "wait 1", "click Quit");
            Assert.True(Host.Ended);
        }
    }
}
