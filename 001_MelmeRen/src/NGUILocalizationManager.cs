using UnityEngine;

/// <summary>
/// The languages the game offers and the switch between them. A language whose text file is not
/// shipped shows the English texts.
/// </summary>
public class NGUILocalizationManager
{
	/// <summary>
	/// The languages of the design data and tool tip tables.
	/// </summary>
	private static readonly string[] languages = { "English", "Korean", "Japanese", "French", "German", "Russian", "Spanish", "Italian", "Portuguese", "Turkish" };

	private static NGUILocalizationManager s_instance = null;
	public static NGUILocalizationManager instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new NGUILocalizationManager();
			}

			return s_instance;
		}
	}

	public string[] GetLanguageList()
	{
		return languages;
	}

	/// <summary>
	/// Loads the language's texts; the choice is kept for the next start.
	/// </summary>
	public void OnLocalize(string language)
	{
		Localization.instance.currentLanguage = language;
	}
}
