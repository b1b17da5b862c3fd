/*
 * Drives the main menu with the host's text commands (wait, click, hover, leave, toggle, slide)
 * and reads the results back from scene objects and their components. GameObject.Find returns only
 * active objects, so a null result means a page, title or highlight is hidden. Timed checks depend
 * on the waits before them: the fade, the ray rotation, the menu slide and the scene load each
 * finish within the waits that precede their checks. The settings test calls Host.Boot again
 * without clearing preferences, so anything it still sees came back from PlayerPrefs.
 */
using System.Linq;
using RalraNix.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace RalraNix.Tests
{
    public class MenuTests : GameTest
    {
        private static float Alpha(string name) => Find(name).GetComponent<CanvasGroup>().alpha;

        private static string Background(string name) => Find(name).GetComponent<Image>().sprite.name;

        private static string Title => Find("CategoryTitleText").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void MenuOpensInTheStartupLocaleAndFadesIn()
        {
            // No wait has run yet, so the controls are still fully transparent and the menu board
            // is still at its start height of -10.
            Assert.Equal(0, Alpha("AllControls"));
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Code);
            Assert.NotNull(Find("EnglishTitle"));
            Assert.Null(Find("RussianTitle"));
            Assert.Equal(-10, Find("MenuBoard").transform.position.y);

            // Two seconds is enough for the fade to reach full alpha and for the ray container to
            // have turned away from zero.
            Run("wait 2");
            Assert.Equal(1, Alpha("AllControls"));
            Assert.NotEqual(0, Find("<< Rays Container >>").transform.rotation.eulerAngles.z);
            // Each ray is a cloned image, and twelve are expected; at least one must already have
            // a nonzero width.
            var rays = Object.FindObjectsOfType<Image>().Where(i => i.gameObject.name == "Ray(Clone)").ToList();
            Assert.Equal(12, rays.Count);
            Assert.Contains(rays, ray => ray.GetComponent<RectTransform>().sizeDelta.x > 0);
        }

        [Fact]
        public void PagesShowTheirTitleAndDropTheHoverHighlight()
        {
            Run("hover Settings");
            // The Image is kept from before the page change, so after the click the test can still
            // check that this button's hover sprite was reset.
            var settings = Find("Settings").GetComponent<Image>();
            Assert.Equal("ButtonBackgroundHovered", settings.sprite.name);

            Run("click Settings");
            Assert.NotNull(Find("SettingsControls"));
            Assert.Null(Find("MainControls"));
            Assert.Equal("Settings", Title);
            Assert.Equal("ButtonBackground", settings.sprite.name);

            Run("click Back", "click About");
            Assert.NotNull(Find("AboutControls"));
            Assert.Equal("About", Title);
            Run("click Back");
            Assert.NotNull(Find("MainControls"));
            Assert.NotNull(Find("MainTitle"));
        }

        [Fact]
        public void HoverSwapsFontAndBackgroundAndAPressedSliderKeepsTheHighlight()
        {
            Run("hover Play");
            Assert.Equal("ButtonBackgroundHovered", Background("Play"));
            Assert.Equal("Hovered", Find("PlayLabel").GetComponent<TextMeshProUGUI>().font.name);
            Run("leave Play");
            Assert.Equal("ButtonBackground", Background("Play"));
            Assert.Equal("Regular", Find("PlayLabel").GetComponent<TextMeshProUGUI>().font.name);

            Run("click Settings", "hover SoundToggle");
            Assert.Equal("ToggleBackgroundHighlighted", Background("SoundToggle"));

            // The pointer handlers are called directly because the enter, down, exit, up order
            // cannot be built from the text commands alone.
            var slider = Find("MusicSlider").GetComponent<HighlightedControl>();
            slider.OnPointerEnter(new PointerEventData());
            slider.OnPointerDown(new PointerEventData());
            slider.OnPointerExit(new PointerEventData());
            // While the slider is pressed, leaving it keeps its handle background, and the toggle
            // that was hovered earlier loses its highlight.
            Assert.True(Find("MusicSliderHandleBackground").activeSelf);
            Assert.Equal("ToggleBackground", Background("SoundToggle"));

            // Releasing the slider hides the handle background, and the toggle gets its highlight
            // back.
            slider.OnPointerUp(new PointerEventData());
            Assert.Null(Find("MusicSliderHandleBackground"));
            Assert.Equal("ToggleBackgroundHighlighted", Background("SoundToggle"));
        }
    
        private static (float volume, bool mute) Bus(string name)
        {
            // The bus path is "Bus:/" plus the name, so Bus("Music") reads "Bus:/Music".
            var bus = FMODUnity.RuntimeManager.GetBus("Bus:/" + name);
            bus.getVolume(out var volume);
            bus.getMute(out var mute);
            return (volume, mute);
        }

        [Fact]
        public void SoundAndMusicSettingsSetTheBusesAndOutliveARestart()
        {
            // After toggling, the sound knob highlight is mid-fade, with an alpha strictly between
            // 0.01 and 0.99.
            Assert.Equal((1.5f, false), Bus("Sounds"));
            Run("click Settings", "toggle SoundToggle");
            Assert.InRange(Find("SoundSliderKnobHighlighted").GetComponent<Image>().color.a, 0.01f, 0.99f);
            Run("slide MusicSlider 0.3", "wait 0.5");
            // Muting leaves the volume at 1.5. A music slider value of 0.3 gives a bus volume of
            // 0.6, to four decimal places, while the preference keeps the raw 0.3.
            Assert.Equal((1.5f, true), Bus("Sounds"));
            Assert.Equal(0.6f, Bus("Music").volume, 4);
            Assert.Equal(1, PlayerPrefs.GetInt("SoundsMute"));
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.Null(Find("SoundSliderKnobHighlighted"));
            Assert.Equal(1, Find("MusicSliderKnobHighlighted").GetComponent<Image>().color.a);

            // Rebooting without clearing preferences checks that the buses and the settings
            // controls are restored from the saved values.
            Host.Boot();
            Assert.Equal((1.5f, true), Bus("Sounds"));
            Assert.Equal(0.6f, Bus("Music").volume, 4);
            Run("click Settings");
            Assert.False(Find("SoundToggle").GetComponent<Toggle>().isOn);
            Assert.Equal(0.3f, Find("MusicSlider").GetComponent<Slider>().value);
        }

        [Fact]
        public void LanguageArrowsCycleTheLocalesAndTheTitlesFollow()
        {
            Run("click Settings", "click NextLanguage");
            Assert.Equal("ru", LocalizationSettings.SelectedLocale.Code);
            Assert.Equal("Настройки", Title);
            Run("click Back");
            Assert.NotNull(Find("RussianTitle"));
            Assert.Null(Find("EnglishTitle"));

            Run("click Settings", "click PreviousLanguage", "click Back");
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Code);
            Assert.NotNull(Find("EnglishTitle"));
        }

        [Fact]
        public void PlaySlidesTheMenuAwayPansTheCameraAndLoadsTheBoard()
        {
            // The background music object is gone at the moment of the click. After 2.1 seconds
            // the menu group sits at y 1080.
            Run("wait 1", "click Play");
            Assert.Null(Find("BackgroundMusic"));
            Run("wait 2.1");
            Assert.Equal(1080, Find("MenuGroup").GetComponent<RectTransform>().anchoredPosition.y);
            var rays = Find("<< Rays Container >>").transform.rotation.eulerAngles.z;
            // The ray angle does not change over this extra second, so the rays have stopped
            // rotating. The camera has panned below y -5.
            Run("wait 1");
            Assert.Equal(rays, Find("<< Rays Container >>").transform.rotation.eulerAngles.z);
            Assert.True(Camera.main.transform.position.y < -5);
            Run("wait 1.5");
            Assert.Equal(Consts.FirstLevelSceneName, Engine.SceneName);
        }

        [Fact]
        public void QuitLeavesTheGame()
        {
            // Quit sets Host.Ended and prints a line containing "quit", which Output reads back
            // from the captured console.
            Run("click Quit");
            Assert.True(Host.Ended);
            Assert.Contains("quit", Output());
        }
    }
}
