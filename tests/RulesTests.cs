/*
 * Checks card-pairing rules on the dealt board. Reflection reaches the controller's private rules
 * asset and swaps its private interconnection array for hand-built entries. Each entry's output is
 * a new CardData with a telling name, so the name read back from a slot shows which rule fired.
 * The rest of the checks pick pairs with fixed waits and read slot names, the dig counter or
 * pause-menu visibility.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Interconnection = RalraNix.CardInterconnectionsData.Interconnection;

namespace RalraNix.Tests
{
    public class RulesTests : GameTest
    {
        private static GameController Controller => GameController.Instance;

        private static CardInterconnectionsData Rules => (CardInterconnectionsData)Field(typeof(GameController), "_CardInterconnectionsData").GetValue(Controller);

        /// <summary>
        /// Only instance, non-public fields are searched. A wrong name returns null, and the later
        /// GetValue or SetValue call then throws NullReferenceException.
        /// </summary>
        private static FieldInfo Field(System.Type type, string name) => type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// A bare null binds to the array parameter itself, so SetList(null) sets the list to null
        /// instead of to a one-element array.
        /// </summary>
        private static void SetList(params Interconnection[] list) => Field(typeof(CardInterconnectionsData), "_Interconnections").SetValue(Rules, list);

        private static CardData NewCard(string name)
        {
            var card = ScriptableObject.CreateInstance<CardData>();
            card.name = name;
            return card;
        }

        [Fact]
        public void HelpersComeFirstThenTheFirstListEntryInEitherOrderElseNothing()
        {
            ToBoard();
            var (shovel, grass, can, well, guillotine) =
                (Card(Slot("Shovel")), Card(Slot("GroundWithGrass")), Card(Slot("WaterCanEmpty")), Card(Slot("Well")), Card(Slot("Guillotine")));
            // Can with well fills the can in either order, and both orders return the same entry;
            // guillotine with well has no rule.
            var fill = Rules.ChooseInterconnection(Controller, can, well);
            Assert.Equal("WaterCanFull", fill.output.name);
            Assert.Same(fill, Rules.ChooseInterconnection(Controller, well, can));
            Assert.Null(Rules.ChooseInterconnection(Controller, guillotine, well));

            var first = new Interconnection { input1 = guillotine.Data, input2 = well.Data, output = NewCard("First") };
            var second = new Interconnection { input1 = well.Data, input2 = guillotine.Data, output = NewCard("Second") };
            SetList(new Interconnection { input1 = shovel.Data, input2 = grass.Data, output = NewCard("Listed") }, first, second);
            // Both listed entries match well and guillotine, each in the opposite order to the
            // other, and the first entry wins.
            Assert.Same(first, Rules.ChooseInterconnection(Controller, well, guillotine));
            // Grass with shovel still yields "Ground" even though the list's first entry, which
            // names those two cards, would give "Listed".
            Assert.Equal("Ground", Rules.ChooseInterconnection(Controller, grass, shovel).output.name);

            SetList(null);
            Assert.Null(Rules.ChooseInterconnection(Controller, shovel, grass));
        }

        [Fact]
        public void OutputGoesOnTheLastPickAndReplacementsFollowInTurnOrTogether()
        {
            ToBoard();
            var (guillotine, well, chisel, scissors) = (Slot("Guillotine"), Slot("Well"), Slot("Chisel"), Slot("Scissors"));
            SetList(
                new Interconnection { input1 = Card(guillotine).Data, replaceInput1WithCard = NewCard("Replaced"), input2 = Card(well).Data, output = NewCard("Output") },
                new Interconnection
                {
                    input1 = Card(chisel).Data, replaceInput1WithCard = NewCard("ReplacedTogether"), input2 = Card(scissors).Data,
                    output = NewCard("OutputTogether"), executeAnimationsParallel = true
                });

            // At 1.8 seconds only the last pick shows the output. The first pick changes 1.2
            // seconds later, so the steps run one after another.
            Run($"pick {guillotine}", "wait 0.5", $"pick {well}", "wait 1.8");
            Assert.Equal(("Guillotine", "Output"), (At(guillotine), At(well)));
            Run("wait 1.2");
            Assert.Equal("Replaced", At(guillotine));

            // The 3-second wait lets the first pair finish. With executeAnimationsParallel set,
            // both cards have changed by 1.8 seconds.
            Run("wait 3", $"pick {chisel}", "wait 0.5", $"pick {scissors}", "wait 1.8");
            Assert.Equal(("ReplacedTogether", "OutputTogether"), (At(chisel), At(scissors)));
        }

        [Fact]
        public void OnlyGrassDigsCountTowardsTheCoinAndBareGroundStays()
        {
            ToBoard();
            var shovel = Slot("Shovel");
            var grass = new[] { Slot("GroundWithGrass"), Slot("GroundWithGrass", 1), Slot("GroundWithGrass", 2) };
            Pair(shovel, grass[0]);
            Pair(Slot("Seed"), grass[0]);
            Pair(shovel, grass[0]);
            Assert.Equal("GroundPile", At(grass[0]));
            Pair(grass[1], shovel);
            Pair(shovel, grass[1]);
            // Shovel meets grass[0] twice and grass[1] twice. The counter reads 2 and the re-dug
            // grass[1] stays Ground, so only grass digs were counted.
            Assert.Equal(("Ground", 2), (At(grass[1]), Controller.DiggedGround));
            // The third grass dig turns into a coin, and it gets a longer wait before the check.
            Pair(shovel, grass[2], 9);
            Assert.Equal("Coin", At(grass[2]));
        }

        [Fact]
        public void AFullWaterCanOnAnUnlistedCardStaysFull()
        {
            ToBoard();
            var (can, well) = (Slot("WaterCanEmpty"), Slot("Well"));
            Pair(can, well);
            // Pairing the already full can with the well again leaves both cards unchanged.
            Pair(can, well);
            Assert.Equal(("WaterCanFull", "Well"), (At(can), At(well)));
        }

        [Fact]
        public void SplitCardsNeedsTwoCardsWhenBothRolesAreTheSameAsset()
        {
            ToBoard();
            var (first, second) = (Card(Slot("Lemon")), Card(Slot("Lemon", 1)));
            var helper = ScriptableObject.CreateInstance<BushInteractionHelper>();
            // Both helper roles are set to the first lemon's asset before the two lemon cards are
            // offered.
            foreach (var role in new[] { "_Bush", "_Scissors" }) Field(typeof(BushInteractionHelper), role).SetValue(helper, first.Data);
            Assert.Null(helper.ChooseInterconnection(Controller, first, second));
        }

        [Fact]
        public void EscapeIsIgnoredDuringTheTransitionAndAfterCompletion()
        {
            ToBoard();
            // Escape pressed during the return-to-menu transition is ignored, and the pause menu
            // stays visible.
            Run("key escape", "wait 1", "click ReturnToMainMenu", "key escape", "wait 0.6");
            Assert.True(PauseMenuController.Instance.IsVisible);

            Run("wait 1");
            ToBoard();
            // Marking the game completed makes escape leave the pause menu closed.
            Controller.IsCompleted = true;
            Run("key escape", "wait 0.1");
            Assert.False(PauseMenuController.Instance.IsVisible);
        }

        [Fact]
        public void OnlyASliderTakesTheHighlightLockAndASceneLoadReleasesIt()
        {
            Run("click Settings", "hover NextLanguage");
            // Pressing a non-slider control leaves the hover highlight on NextLanguage.
            Find("PreviousLanguage").GetComponent<HighlightedControl>().OnPointerDown(new PointerEventData());
            Assert.Equal("ButtonBackgroundHovered", Find("NextLanguage").GetComponent<Image>().sprite.name);

            // Pressing the slider takes the lock and drops the other highlight. No release
            // follows, so the hover check after the scene load shows the load cleared the lock.
            Find("SoundSlider").GetComponent<HighlightedControl>().OnPointerDown(new PointerEventData());
            Assert.Equal("ButtonBackground", Find("NextLanguage").GetComponent<Image>().sprite.name);

            Run("click Back", "click Play", "wait 5", "click PauseButton", "wait 1", "hover Back");
            Assert.Equal("ButtonBackgroundHovered", Find("Back").GetComponent<Image>().sprite.name);
        }
    }
}
