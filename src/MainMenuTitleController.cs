/*
 * Extends LocalizeStringEvent so that every string update also picks a title group. The Russian
 * group shows when the selected locale equals the assigned Russian locale, and the English group
 * shows otherwise. If any of the three references is unassigned, only the base update runs.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace RalraNix
{

    /// <summary>
    /// Used to change title used in the main menu.
    /// </summary>
    public class MainMenuTitleController : LocalizeStringEvent
    {

        [SerializeField] RectTransform _RussianTitleGroup;
        [SerializeField] RectTransform _EnglishTitleGroup;
        [SerializeField] Locale _RussianLocale;

        protected override void UpdateString(string value)
        {
            base.UpdateString(value);

            if (_RussianTitleGroup == null || _EnglishTitleGroup == null || _RussianLocale == null)
            {
                return;
            }

            if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale.Equals(_RussianLocale))
            {
                _RussianTitleGroup.gameObject.SetActive(true);
                _EnglishTitleGroup.gameObject.SetActive(false);
            }
            else
            {
                _RussianTitleGroup.gameObject.SetActive(false);
                _EnglishTitleGroup.gameObject.SetActive(true);
            }
        }
    }

}
