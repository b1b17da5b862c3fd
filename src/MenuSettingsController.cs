/*
 * Connects the settings panel's toggles, sliders and language buttons to stored audio preferences
 * and the active locale. Each preference lives in PlayerPrefs and is saved on every write. Awake
 * adds the listeners and loads the slider values. Start then sets the toggles, which runs their
 * handlers when the value differs, and finally fetches the FMOD Sounds and Music buses and applies
 * each stored volume and mute state.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace RalraNix
{
    public class MenuSettingsController : MonoBehaviour
    {
        /// <summary>
        /// Stored volumes are doubled before they reach the bus, so the default 0.75 becomes a bus
        /// volume of 1.5.
        /// </summary>
        const float ReferenceMusicVolume = 2f;
        const float ReferenceSoundVolume = 2f;

        [SerializeField] MenuToggle _SoundToggle;
        [SerializeField] MenuSlider _SoundSlider;
        [SerializeField] MenuToggle _MusicToggle;
        [SerializeField] MenuSlider _MusicSlider;
        [SerializeField] MenuButton _NextLanguage;
        [SerializeField] MenuButton _PreviousLanguage;

        /// <summary>
        /// These flags are true until the first toggle callback, so a callback fired by Start's
        /// assignment snaps the slider highlight instead of fading it; later toggles fade.
        /// </summary>
        bool _soundSliderHighlightImmediate;
        bool _musicSliderHighlightImmediate;

        Bus _soundsBus;
        Bus _musicBus;

        bool SoundsMute
        {
            // Mute flags are stored as 0 or 1 ints and default to 0, which means unmuted; the
            // volumes default to 0.75.
            get => PlayerPrefs.GetInt("SoundsMute", 0) == 1;
            set
            {
                PlayerPrefs.SetInt("SoundsMute", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        float SoundsVolume
        {
            get => PlayerPrefs.GetFloat("SoundsVolume", 0.75f);
            set
            {
                PlayerPrefs.SetFloat("SoundsVolume", value);
                PlayerPrefs.Save();
            }
        }

        bool MusicMute
        {
            get => PlayerPrefs.GetInt("MusicMute", 0) == 1;
            set
            {
                PlayerPrefs.SetInt("MusicMute", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        float MusicVolume
        {
            get => PlayerPrefs.GetFloat("MusicVolume", 0.75f);
            set
            {
                PlayerPrefs.SetFloat("MusicVolume", value);
                PlayerPrefs.Save();
            }
        }

        void Awake()
        {
            _SoundToggle.Toggle.onValueChanged.AddListener(OnSoundToggled);
            _MusicToggle.Toggle.onValueChanged.AddListener(OnMusicToggled);
            _NextLanguage.Button.onClick.AddListener(SelectNextLanguage);
            _PreviousLanguage.Button.onClick.AddListener(SelectNextLanguage);
            _MusicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
            // Assigning the slider value can fire the listener added just above it, which writes
            // the same value back to PlayerPrefs.
            _MusicSlider.value = MusicVolume;
            _SoundSlider.onValueChanged.AddListener(OnSoundVolumeChanged);
            _SoundSlider.value = SoundsVolume;
        }

        void Start()
        {
            // The flag is set before isOn so that a callback triggered by this assignment applies
            // the highlight immediately.
            _soundSliderHighlightImmediate = !SoundsMute;
            _SoundToggle.Toggle.isOn = !SoundsMute;
            _musicSliderHighlightImmediate = !MusicMute;
            _MusicToggle.Toggle.isOn = !MusicMute;
            InitVolume();
        }

        void InitVolume()
        {
            _soundsBus = RuntimeManager.GetBus("Bus:/Sounds");
            _musicBus = RuntimeManager.GetBus("Bus:/Music");

            _soundsBus.setVolume(ReferenceSoundVolume * SoundsVolume);
            _soundsBus.setMute(SoundsMute);
            _musicBus.setVolume(ReferenceMusicVolume * MusicVolume);
            _musicBus.setMute(MusicMute);
        }

        void OnSoundToggled(bool toggle)
        {
            _SoundSlider.SetHighlightedMode(toggle, _soundSliderHighlightImmediate);
            _soundSliderHighlightImmediate = false;
            // A toggle that is on means sound is enabled, so the stored mute flag is its inverse.
            SoundsMute = !toggle;
            _soundsBus.setMute(SoundsMute);
        }

        void OnSoundVolumeChanged(float volume)
        {
            SoundsVolume = volume;
            _soundsBus.setVolume(ReferenceSoundVolume * SoundsVolume);
        }

        void OnMusicToggled(bool toggle)
        {
            _MusicSlider.SetHighlightedMode(toggle, _musicSliderHighlightImmediate);
            _musicSliderHighlightImmediate = false;
            MusicMute = !toggle;
            _musicBus.setMute(MusicMute);
        }

        void OnMusicVolumeChanged(float volume)
        {
            MusicVolume = volume;
            _musicBus.setVolume(ReferenceMusicVolume * MusicVolume);
        }

        void SelectNextLanguage()
        {
            var currentLocale = LocalizationSettings.SelectedLocale;
            var index = LocalizationSettings.AvailableLocales.Locales.IndexOf(currentLocale);
            // IndexOf returns -1 when the current locale isn't in the available list; in that case
            // the locale stays unchanged.
            if (index == -1)
            {
                return;
            }

            // Wraps from the last locale back to the first. With three locales, index 2 goes to 0
            // and index 0 goes to 1.
            if (index >= LocalizationSettings.AvailableLocales.Locales.Count - 1)
            {
                index = 0;
            }
            else
            {
                index++;
            }
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
        }
    }

}
