using System;
using System.Globalization;
using System.Linq;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RalraNix.Example
{
    /// <summary>
    /// The engine player's part: the scenes in the build, the locales and startup selectors, frames
    /// at 60 a second, and the player's commands turned into input. Prints what the screen shows.
    /// </summary>
    public class Game
    {
        public const float FrameStep = 1f / 60;

        private static bool _printsSceneLoads;

        public bool Ended { get; private set; }

        /// <summary>
        /// A clean engine with MainMenu loaded; a seed makes the deal repeatable.
        /// </summary>
        public void Boot(int? seed = null)
        {
            Engine.Reset();
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            if (!_printsSceneLoads)
            {
                _printsSceneLoads = true;
                SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene: " + scene.name);
            }

            Resources.Add("DebugConfig", ScriptableObject.CreateInstance<DebugConfig>());
            LocalizationSettings.AvailableLocales.Locales.AddRange(new[] { Locale.CreateLocale("en"), Locale.CreateLocale("ru") });
            LocalizationSettings.StartupLocaleSelectors.Add(new WebLocaleSelector());
            LocalizationSettings.StartupLocaleSelectors.Add(new EnglishLocaleSelector());
            Engine.AddScene(Consts.MainMenuSceneName, MainMenuScene.Compose);
            Engine.AddScene(Consts.FirstLevelSceneName, GameFieldScene.Compose);
            Engine.Load(Consts.MainMenuSceneName);
            Engine.Frame(FrameStep);
        }

        public void Wait(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameStep) && !Engine.QuitRequested; i++) Engine.Frame(FrameStep);
        }

        /// <summary>
        /// Runs one command; false when it is not known or names nothing there.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            var argument = words.Length > 1 ? words[1] : null;
            var known = words[0] switch
            {
                "show" => Show(),
                "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) => Do(() => Wait(seconds)),
                "click" => Control<Button>(argument, button => button.onClick.Invoke()),
                "hover" => Control<IPointerEnterHandler>(argument, handler => handler.OnPointerEnter(new PointerEventData())),
                "leave" => Control<IPointerExitHandler>(argument, handler => handler.OnPointerExit(new PointerEventData())),
                "toggle" => Control<Toggle>(argument, toggle => toggle.isOn = !toggle.isOn),
                "slide" when words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) =>
                    Slide(argument, value),
                "pick" when int.TryParse(argument, out var slot) && slot >= 0 && slot < 16 && Board != null => Pick(slot),
                "key" when argument == "escape" || argument == "any" => Press(argument == "escape" ? Keyboard.current.escapeKey : Keyboard.current.anyKey),
                "mouse" => Press(Mouse.current.leftButton),
                "quit" => Do(() => Ended = true),
                _ => Say("unknown command: " + line)
            };
            if (Engine.QuitRequested && !Ended)
            {
                Ended = true;
                Console.WriteLine("quit");
            }

            return known;
        }

        private static bool Do(Action action)
        {
            action();
            return true;
        }

        private static bool Say(string text)
        {
            Console.WriteLine(text);
            return false;
        }

        /// <summary>
        /// Acts on each T of the active GameObject so named, then lets a frame run.
        /// </summary>
        private bool Control<T>(string name, Action<T> act)
        {
            var controls = GameObject.Find(name ?? "")?.GetComponents<T>() ?? new T[0];
            if (controls.Length == 0) return Say("no such control here: " + name);
            foreach (var control in controls) act(control);
            Wait(FrameStep);
            return true;
        }

        private bool Slide(string name, float value) =>
            Control<Slider>(name, slider =>
            {
                var gameObject = slider.gameObject;
                foreach (var handler in gameObject.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
                slider.value = value;
                foreach (var handler in gameObject.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
            });

        private static BoardEntity Board => Engine.SceneName == Consts.FirstLevelSceneName ? UnityEngine.Object.FindObjectOfType<BoardEntity>() : null;

        private static Vector3 SlotPosition(int slot)
        {
            var (x, y) = Board.GetCardCoordinates(slot);
            return Board.CalcCardPosition(x, y);
        }

        /// <summary>
        /// The card in a board slot, found as the pointer would find it.
        /// </summary>
        public static CardEntity CardAt(int slot) =>
            Physics2D.Raycast(SlotPosition(slot), Vector2.zero).collider?.GetComponent<CardEntity>();

        private bool Pick(int slot)
        {
            Mouse.current.position.Set(Camera.main.WorldToScreenPoint(SlotPosition(slot)));
            return Press(Mouse.current.leftButton);
        }

        private bool Press(ButtonControl button)
        {
            button.Press();
            button.Release();
            if (button == Keyboard.current.escapeKey) Keyboard.current.anyKey.Press();
            Wait(FrameStep);
            return true;
        }

        public bool Show()
        {
            Console.WriteLine($"== {Engine.SceneName} ==");
            if (Board != null)
            {
                for (var row = 0; row < 4; row++)
                {
                    Console.WriteLine(string.Concat(Enumerable.Range(row * 4, 4).Select(slot => CardAt(slot) is { } card
                        ? (card.transform.rotation.eulerAngles.y > 90 ? card.Data.name : "##").PadRight(22)
                        : "..".PadRight(22))));
                }

                if (PauseMenuController.Instance.IsVisible) Console.WriteLine("pause menu: Back, ReturnToMainMenu, Quit");
                if (GameObject.Find("LevelCompleteShadow") != null) Console.WriteLine("level complete");
            }
            else
            {
                var page = new[] { "Main", "About", "Settings" }.FirstOrDefault(p => GameObject.Find(p + "Controls") != null);
                Console.WriteLine($"page: {page}   controls shown: {GameObject.Find("AllControls")?.GetComponent<CanvasGroup>().alpha:0%}");
                Console.WriteLine(GameObject.Find("MainTitle") != null
                    ? "title: " + (GameObject.Find("RussianTitle") != null ? "RussianTitle" : "EnglishTitle")
                    : "title: " + GameObject.Find("CategoryTitleText")?.GetComponent<TextMeshProUGUI>().text);
                foreach (var name in new[] { "Sound", "Music" }.Where(n => GameObject.Find(n + "Toggle") != null))
                {
                    Console.WriteLine($"{name}: {(GameObject.Find(name + "Toggle").GetComponent<Toggle>().isOn ? "on" : "off")}, " +
                        $"slider {GameObject.Find(name + "Slider").GetComponent<Slider>().value:0.00}");
                }

                var hovered = UnityEngine.Object.FindObjectsOfType<Image>()
                    .Where(i => i.sprite?.name is "ButtonBackgroundHovered" or "ToggleBackgroundHighlighted" or "SliderHandleBackground")
                    .Select(i => i.gameObject.name.Replace("HandleBackground", ""));
                Console.WriteLine("highlighted: " + string.Join(", ", hovered));
                Console.WriteLine("locale: " + LocalizationSettings.SelectedLocale?.Code);
            }

            foreach (var bus in new[] { "Sounds", "Music" })
            {
                var handle = RuntimeManager.GetBus("Bus:/" + bus);
                handle.getVolume(out var volume);
                handle.getMute(out var mute);
                Console.Write($"bus {bus}: volume {volume:0.00}{(mute ? " muted" : "")}   ");
            }

            Console.WriteLine("\nplaying: " + string.Join(", ", RuntimeManager.Playing));
            return true;
        }

        /// <summary>
        /// The startup selector after WebLocaleSelector: English.
        /// </summary>
        private class EnglishLocaleSelector : IStartupLocaleSelector
        {
            public Locale GetStartupLocale(ILocalesProvider availableLocales) => availableLocales.Locales.Find(l => l.Code == "en");
        }
    }
}
