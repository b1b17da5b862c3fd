using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using static RalraNix.Example.Compose;

namespace RalraNix.Example
{
    /// <summary>
    /// The MainMenu scene as its file holds it (shared/LEVEL.md).
    /// </summary>
    public static class MainMenuScene
    {
        public static void Compose()
        {
            var camera = New("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            var canvasTransform = UI("Canvas");
            canvasTransform.sizeDelta = new Vector2(1920, 1080);
            var canvas = canvasTransform.gameObject.AddComponent<Canvas>();
            New("BackgroundMusic");

            var rayPrefab = UI("Ray");
            rayPrefab.gameObject.AddComponent<Image>().sprite = Sprite("Ray");
            var rays = UI("Rays", canvasTransform).Add<RaysController>(
                ("_RayHeight", 240f), ("_RayGrowSpeed", 600f), ("_RayGrouwUpAndDownSpeed", 40f),
                ("_RayPrefab", Engine.Prefab(rayPrefab).gameObject), ("_NumberOfRays", 12), ("_AngularSpeed", 0.05f), ("_Canvas", canvas));

            var boardObject = New("MenuBoard");
            var board = boardObject.Add<BoardEntity>(("_HorizontalSpacing", .15f), ("_VerticalSpacing", .15f), ("_CardsParent", boardObject.transform));
            var card = Object.Instantiate(CardPrefab());
            card.transform.SetParent(boardObject.transform, false);
            var menuBoard = boardObject.Add<MenuBoard>(("_Board", board), ("_Card", card));

            var menuGroup = UI("MenuGroup", canvasTransform);
            var controls = UI("AllControls", menuGroup);
            controls.gameObject.AddComponent<CanvasGroup>();
            var mainTitle = UI("MainTitle", controls);
            RectTransform TitleGroup(string name)
            {
                var group = UI(name, mainTitle);
                group.gameObject.AddComponent<Image>().sprite = Sprite(name);
                return group;
            }

            var english = TitleGroup("EnglishTitle");
            var russian = TitleGroup("RussianTitle");
            mainTitle.Add<MainMenuTitleController>(("_RussianTitleGroup", russian), ("_EnglishTitleGroup", english),
                ("_RussianLocale", LocalizationSettings.AvailableLocales.Locales.Find(l => l.Code == "ru")));
            var categoryTitle = UI("CategoryTitle", controls, false);
            var categoryLabel = Label("CategoryTitleText", categoryTitle, "", Fonts.Regular);
            categoryTitle.Add<LocalizeStringEvent>().OnUpdateString.AddListener(text => categoryLabel.text = text);

            var mainControls = UI("MainControls", controls);
            var aboutControls = UI("AboutControls", controls, false);
            Label("AboutText", aboutControls, "Pick two cards: some pairs make something new. Find what the safe keeps.", Fonts.Regular);
            var settingsControls = UI("SettingsControls", controls, false);
            Label("SoundLabel", settingsControls, "Sound", Fonts.Regular);
            var soundToggle = Toggle("SoundToggle", settingsControls);
            var soundSlider = Slider("SoundSlider", settingsControls);
            Label("MusicLabel", settingsControls, "Music", Fonts.Regular);
            var musicToggle = Toggle("MusicToggle", settingsControls);
            var musicSlider = Slider("MusicSlider", settingsControls);
            var previousLanguage = Button("PreviousLanguage", settingsControls);
            var nextLanguage = Button("NextLanguage", settingsControls);

            New("MainMenu").Add<MainMenuController>(
                ("_MiddleLineSeparator", UI("MiddleLineSeparator", controls)),
                ("_TopLineSeparator", UI("TopLineSeparator", controls, false)),
                ("_MainTitle", mainTitle),
                ("_CategoryTitle", categoryTitle),
                ("_MenuBoard", menuBoard),
                ("_Canvas", canvas),
                ("_RaysController", rays),
                ("_MenuGroup", menuGroup),
                ("_AllControlsGroup", controls.Add<m039.Common.CanvasGroupFader>()),
                ("_CategoryBackButton", Button("Back", controls, "Back")),
                ("_MainControls", mainControls),
                ("_AboutControls", aboutControls),
                ("_SettingsControls", settingsControls),
                ("_MainPlayButton", Button("Play", mainControls, "Play")),
                ("_MainSettingsButton", Button("Settings", mainControls, "Settings")),
                ("_MainAboutButton", Button("About", mainControls, "About")),
                ("_MainQuitButton", Button("Quit", mainControls, "Quit")),
                ("_AboutString", new LocalizedString(("en", "About"), ("ru", "Об игре"))),
                ("_SettingsString", new LocalizedString(("en", "Settings"), ("ru", "Настройки"))));

            New("MenuSettings").Add<MenuSettingsController>(
                ("_SoundToggle", soundToggle), ("_SoundSlider", soundSlider),
                ("_MusicToggle", musicToggle), ("_MusicSlider", musicSlider),
                ("_NextLanguage", nextLanguage), ("_PreviousLanguage", previousLanguage));
        }

        private static MenuToggle Toggle(string name, Transform parent)
        {
            var toggle = UI(name, parent);
            toggle.gameObject.AddComponent<Toggle>();
            var background = toggle.gameObject.AddComponent<Image>();
            background.sprite = Sprite("ToggleBackground");
            return toggle.Add<MenuToggle>(("_Background", background), ("_BackgroundHighlighted", Sprite("ToggleBackgroundHighlighted")),
                ("_HighlightedControl", toggle.gameObject.AddComponent<HighlightedControl>()));
        }

        private static MenuSlider Slider(string name, Transform parent)
        {
            var slider = UI(name, parent);
            RectTransform Part(string part)
            {
                var image = UI(name + part, slider);
                image.gameObject.AddComponent<Image>().sprite = Sprite("Slider" + part);
                return image;
            }

            var parameters = new (string, object)[]
            {
                ("handleBackgorund", Part("HandleBackground")), ("knobHighlighted", Part("KnobHighlighted")),
                ("backgroundHighlighted", Part("BackgroundHighlighted")), ("knobBackgroundHighlighted", Part("KnobBackgroundHighlighted")),
                ("highlightedControl", slider.gameObject.AddComponent<HighlightedControl>()),
            };
            return slider.Add<MenuSlider>(("_Parameters", parameters));
        }
    }
}
