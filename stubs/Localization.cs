// Stand-in for the engine's Localization package: locales, strings with their text per locale
// (in place of a string table), the selected locale, the startup selectors, and the component
// that hands a string's text on to a label.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        public string Code { get; private set; }

        public static Locale CreateLocale(string code)
        {
            var locale = CreateInstance<Locale>();
            locale.name = locale.Code = code;
            return locale;
        }
    }

    [Serializable]
    public class LocalizedString
    {
        private readonly Dictionary<string, string> _texts;

        public LocalizedString(params (string localeCode, string text)[] texts) =>
            _texts = texts.ToDictionary(t => t.localeCode, t => t.text);

        /// <summary>
        /// The text in the selected locale, or null when it has none.
        /// </summary>
        public string GetLocalizedString()
        {
            var locale = LocalizationSettings.SelectedLocale;
            return locale != null && _texts.TryGetValue(locale.Code, out var text) ? text : null;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
    }

    public interface IStartupLocaleSelector
    {
        /// <summary>
        /// Null lets the next selector decide.
        /// </summary>
        Locale GetStartupLocale(ILocalesProvider availableLocales);
    }

    /// <summary>
    /// Can be yielded on; when it has run, the startup locale is chosen.
    /// </summary>
    public class InitializationHandle : IEnumerator
    {
        public object Current => null;

        public bool MoveNext()
        {
            LocalizationSettings.Initialize();
            return false;
        }

        public void Reset()
        {
        }
    }

    public static class LocalizationSettings
    {
        private class LocalesProvider : ILocalesProvider
        {
            public List<Locale> Locales { get; } = new List<Locale>();
        }

        private static Locale _selectedLocale;
        private static bool _initialized;

        public static event Action<Locale> SelectedLocaleChanged;

        public static ILocalesProvider AvailableLocales { get; private set; } = new LocalesProvider();

        /// <summary>
        /// Asked in order, once, until one gives a locale.
        /// </summary>
        public static List<IStartupLocaleSelector> StartupLocaleSelectors { get; private set; } = new List<IStartupLocaleSelector>();

        public static InitializationHandle InitializationOperation { get; private set; } = new InitializationHandle();

        public static Locale SelectedLocale
        {
            get
            {
                Initialize();
                return _selectedLocale;
            }
            set
            {
                _initialized = true;
                if (_selectedLocale == value) return;
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        internal static void Initialize()
        {
            if (_initialized) return;
            _initialized = true;
            _selectedLocale = StartupLocaleSelectors.Select(s => s.GetStartupLocale(AvailableLocales)).FirstOrDefault(l => l != null);
        }

        internal static void Reset()
        {
            _selectedLocale = null;
            _initialized = false;
            SelectedLocaleChanged = null;
            AvailableLocales = new LocalesProvider();
            StartupLocaleSelectors = new List<IStartupLocaleSelector>();
            InitializationOperation = new InitializationHandle();
        }
    }
}

namespace UnityEngine.Localization.Components
{
    /// <summary>
    /// Hands its string's text to OnUpdateString (the label the scene wires to it) when enabled,
    /// when the string is set and when the locale changes.
    /// </summary>
    public class LocalizeStringEvent : MonoBehaviour
    {
        private LocalizedString _stringReference;

        public UnityEvent<string> OnUpdateString { get; } = new UnityEvent<string>();

        public LocalizedString StringReference
        {
            get => _stringReference;
            set
            {
                _stringReference = value;
                if (gameObject.activeInHierarchy) RefreshString();
            }
        }

        protected virtual void OnEnable()
        {
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            RefreshString();
        }

        protected virtual void OnDisable() => LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;

        private void OnLocaleChanged(Locale locale) => RefreshString();

        private void RefreshString() => UpdateString(_stringReference?.GetLocalizedString());

        protected virtual void UpdateString(string value) => OnUpdateString.Invoke(value);
    }
}
