/*
 * Startup locale selector that returns no locale, so the localization settings consult their other
 * selectors.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace RalraNix
{

[System.Serializable]
public class WebLocaleSelector : IStartupLocaleSelector
{
	public Locale GetStartupLocale(ILocalesProvider availableLocales)
	{
		return null;
	}
}
}
