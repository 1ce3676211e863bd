/*
 * Converts between language codes and Unity's SystemLanguage values in both directions.
 * GetSystemLanguageFromCode reads a code in any letter case. GetTwoLetterNamesCount tells how many
 * codes a language has, and GetTwoLetterISOCodeFromLanguage returns one of them by variant index,
 * lowercased. Because the first method uppercases its input, each code written for a language
 * named in the switches reads back to that same language.
 */
using System;
using UnityEngine;

public class LanguageHelper
{
	public static SystemLanguage GetSystemLanguageFromCode(string code)
	{
		SystemLanguage result;
		// ToUpper makes the lookup case-insensitive, so "pt-br" and "PT-BR" both match; a null
		// code throws before the switch is reached.
		switch (code.ToUpper())
		{
			case "AF":
				result = SystemLanguage.Afrikaans;
				break;
			case "AR":
				result = SystemLanguage.Arabic;
				break;
			case "EU":
				result = SystemLanguage.Basque;
				break;
			case "BY":
				result = SystemLanguage.Belarusian;
				break;
			case "BG":
				result = SystemLanguage.Bulgarian;
				break;
			case "CA":
				result = SystemLanguage.Catalan;
				break;
			case "ZH":
				result = SystemLanguage.Chinese;
				break;
			case "CS":
				result = SystemLanguage.Czech;
				break;
			case "DA":
				result = SystemLanguage.Danish;
				break;
			case "NL":
				result = SystemLanguage.Dutch;
				break;
			case "EN":
				result = SystemLanguage.English;
				break;
			case "ET":
				result = SystemLanguage.Estonian;
				break;
			case "FO":
				result = SystemLanguage.Faroese;
				break;
			case "FI":
				result = SystemLanguage.Finnish;
				break;
			case "FR":
				result = SystemLanguage.French;
				break;
			case "DE":
				result = SystemLanguage.German;
				break;
			case "EL":
				result = SystemLanguage.Greek;
				break;
			case "IW":
				result = SystemLanguage.Hebrew;
				break;
			case "HU":
				result = SystemLanguage.Hungarian;
				break;
			case "IS":
				result = SystemLanguage.Icelandic;
				break;
			case "IN":
				result = SystemLanguage.Indonesian;
				break;
			case "IT":
				result = SystemLanguage.Italian;
				break;
			case "JA":
				result = SystemLanguage.Japanese;
				break;
			case "KO":
				result = SystemLanguage.Korean;
				break;
			case "LV":
				result = SystemLanguage.Latvian;
				break;
			case "LT":
				result = SystemLanguage.Lithuanian;
				break;
			case "NO":
				result = SystemLanguage.Norwegian;
				break;
			case "PL":
				result = SystemLanguage.Polish;
				break;
			case "PT":
			// Both Portuguese codes give the same value, so the variant is lost when reading a
			// code in.
			case "PT-BR":
				result = SystemLanguage.Portuguese;
				break;
			case "RO":
				result = SystemLanguage.Romanian;
				break;
			case "RU":
				result = SystemLanguage.Russian;
				break;
			case "SH":
				result = SystemLanguage.SerboCroatian;
				break;
			case "SK":
				result = SystemLanguage.Slovak;
				break;
			case "SL":
				result = SystemLanguage.Slovenian;
				break;
			case "ES":
				result = SystemLanguage.Spanish;
				break;
			case "SV":
				result = SystemLanguage.Swedish;
				break;
			case "TH":
				result = SystemLanguage.Thai;
				break;
			case "TR":
				result = SystemLanguage.Turkish;
				break;
			case "UK":
				result = SystemLanguage.Ukrainian;
				break;
			case "VI":
				result = SystemLanguage.Vietnamese;
				break;
			// Any unlisted code yields SystemLanguage.Unknown rather than throwing.
			default:
				result = SystemLanguage.Unknown;
				break;
		}
		return result;
	}

	/// <summary>
	/// Returns how many codes GetTwoLetterISOCodeFromLanguage can give for a language: 2 for
	/// Portuguese (PT and PT-BR) and 1 for every other language. Valid variant indexes therefore
	/// run from 0 to this count minus one.
	/// </summary>
	public static int GetTwoLetterNamesCount(SystemLanguage language)
	{
		int result;
		if (language == SystemLanguage.Portuguese)
		{
			result = 2;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	public static string GetTwoLetterISOCodeFromLanguage(SystemLanguage language, int variant)
	{
		// Starting from EN means a language with no case below, such as SystemLanguage.Unknown,
		// comes back as "en" and reads back as English.
		string code = "EN";
		switch (language)
		{
			case SystemLanguage.Afrikaans:
				code = "AF";
				break;
			case SystemLanguage.Arabic:
				code = "AR";
				break;
			case SystemLanguage.Basque:
				code = "EU";
				break;
			case SystemLanguage.Belarusian:
				code = "BY";
				break;
			case SystemLanguage.Bulgarian:
				code = "BG";
				break;
			case SystemLanguage.Catalan:
				code = "CA";
				break;
			case SystemLanguage.Chinese:
				code = "ZH";
				break;
			case SystemLanguage.Czech:
				code = "CS";
				break;
			case SystemLanguage.Danish:
				code = "DA";
				break;
			case SystemLanguage.Dutch:
				code = "NL";
				break;
			case SystemLanguage.English:
				code = "EN";
				break;
			case SystemLanguage.Estonian:
				code = "ET";
				break;
			case SystemLanguage.Faroese:
				code = "FO";
				break;
			case SystemLanguage.Finnish:
				code = "FI";
				break;
			case SystemLanguage.French:
				code = "FR";
				break;
			case SystemLanguage.German:
				code = "DE";
				break;
			case SystemLanguage.Greek:
				code = "EL";
				break;
			case SystemLanguage.Hebrew:
				code = "IW";
				break;
			case SystemLanguage.Hungarian:
				code = "HU";
				break;
			case SystemLanguage.Icelandic:
				code = "IS";
				break;
			case SystemLanguage.Indonesian:
				code = "IN";
				break;
			case SystemLanguage.Italian:
				code = "IT";
				break;
			case SystemLanguage.Japanese:
				code = "JA";
				break;
			case SystemLanguage.Korean:
				code = "KO";
				break;
			case SystemLanguage.Latvian:
				code = "LV";
				break;
			case SystemLanguage.Lithuanian:
				code = "LT";
				break;
			case SystemLanguage.Norwegian:
				code = "NO";
				break;
			case SystemLanguage.Polish:
				code = "PL";
				break;
			case SystemLanguage.Portuguese:
			{
				// Variant 0 gives PT; any other number, not only 1, gives PT-BR.
				if (variant == 0)
				{
					code = "PT";
				}
				else
				{
					code = "PT-BR";
				}
				break;
			}
			case SystemLanguage.Romanian:
				code = "RO";
				break;
			case SystemLanguage.Russian:
				code = "RU";
				break;
			case SystemLanguage.SerboCroatian:
				code = "SH";
				break;
			case SystemLanguage.Slovak:
				code = "SK";
				break;
			case SystemLanguage.Slovenian:
				code = "SL";
				break;
			case SystemLanguage.Spanish:
				code = "ES";
				break;
			case SystemLanguage.Swedish:
				code = "SV";
				break;
			case SystemLanguage.Thai:
				code = "TH";
				break;
			case SystemLanguage.Turkish:
				code = "TR";
				break;
			case SystemLanguage.Ukrainian:
				code = "UK";
				break;
			case SystemLanguage.Vietnamese:
				code = "VI";
				break;
		}
		// Lowercasing gives, for example, "pt-br" for Portuguese variant 1; every other language
		// ignores the variant argument.
		return code.ToLower();
	}
}
