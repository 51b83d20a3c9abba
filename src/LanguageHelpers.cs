/*
 * Builds a language code from device info, mapping "in" to "id" and appending the region to "zh"
 * and "pt" with no separator.
 */
using UnityEngine;

// hack for handling wrongly chosen string codes
public static class LanguageHelpers
{
	public static string GetLocalizationCode ()
	{
		string lang = MelreDor.Facade.DeviceInfo()["Language"] as string;
		string region = MelreDor.Facade.DeviceInfo()["Region"] as string;
		
		if (lang == "in") 
		{
			lang = "id";
		}
				
		if(lang == "zh" || lang == "pt")
			return lang + region;
		
		return lang;
	}
}
