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
            Assert.Equal(0, Alpha("AllControls"));
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Code);
            Assert.NotNull(Find("EnglishTitle"));
            Assert.Null(Find("RussianTitle"));
            Assert.Equal(-10, Find("MenuBoard").transform.position.y);

            Run("wait 2");
            Assert.Equal(1, Alpha("AllControls"));
            Assert.NotEqual(0, Find("<< Rays Container >>").transform.rotation.eulerAngles.z);
            var rays = Object.FindObjectsOfType<Image>().Where(i => i.gameObject.name == "Ray(Clone)").ToList();
            Assert.Equal(12, rays.Count);
            Assert.Contains(rays, ray => ray.GetComponent<RectTransform>().sizeDelta.x > 0);
        }

        [Fact]
        public void PagesShowTheirTitleAndDropTheHoverHighlight()
        {
            Run("hover Settings");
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

            var slider = Find("MusicSlider").GetComponent<HighlightedControl>();
            slider.OnPointerEnter(new PointerEventData());
            slider.OnPointerDown(new PointerEventData());
            slider.OnPointerExit(new PointerEventData());
            Assert.True(Find("MusicSliderHandleBackground").activeSelf);
            Assert.Equal("ToggleBackground", Background("SoundToggle"));

            slider.OnPointerUp(new PointerEventData());
            Assert.Null(Find("MusicSliderHandleBackground"));
            Assert.Equal("ToggleBackgroundHighlighted", Background("SoundToggle"));
        }
    }
}
