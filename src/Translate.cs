/*
 * Looks up localized text for a key and can format it with up to four parameters, each translated
 * first. Keys whose lookup throws are recorded, duplicates included, and GetMissingTranslations
 * joins them with commas.
 */
using System.Collections.Generic;
using UnityEngine;

public class Translate
{
	private static List<string> stringsNotTranslated = new List<string>();
	internal static string Get(string stringOrStringKey, string dynamicParamString = null, string dynamicParamString2 = null, string dynamicParamString3 = null, string dynamicParamString4 = null)
	{
		if(stringOrStringKey == "" || stringOrStringKey == null)
		{
			// Null and empty input come back unchanged, with no lookup.
			return stringOrStringKey;
		}
		string returnString = stringOrStringKey;
		try
		{
			returnString = LocalizationManager.instance.GetLocalizedValue(returnString);
		}
		catch
		{
			// On failure the key itself is returned, and the formatting below still applies to it.
			stringsNotTranslated.Add(returnString);
		}
		

		// Only a text given parameters is formatted, so a parameter's own braces stay as they are.
		if (dynamicParamString != null)
			returnString = string.Format(returnString,
			Get(dynamicParamString) ?? "{0}", Get(dynamicParamString2) ?? "{1}",
			Get(dynamicParamString3) ?? "{2}",
			Get(dynamicParamString4) ?? "{3}");
		
		
		return returnString;
	}

	public static string GetMissingTranslations()
	{
		return string.Join(", ", stringsNotTranslated);
	}
}
