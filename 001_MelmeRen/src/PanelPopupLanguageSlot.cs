/*
 * One row of the language picker, with a flag, a label, selected and unselected backgrounds and an
 * in-use mark. Play stores the language and the panel, loads a flag from a country code, names the
 * object after the language and clears both marks. Clicks go to the panel's SelectSlot, which
 * calls SetSelected; the panel's UseSlot calls SetUse.
 */
using UnityEngine;

public class PanelPopupLanguageSlot : MonoBehaviour
{
	public UITexture texFlag;
	public UILabel labelLanguage;
	public GameObject goBGSelected;
	public GameObject goBGNotSelectd;
	public GameObject goUse;
    public GameObject btnSlot;
	
	
	private PanelPopupLanguage m_panelLanguage;
	
	private string m_language;
	private bool m_isSelected;
	private bool m_isUsed;
	
	
	
	
	//============================================================
	//MonoBehaviour class function
	//============================================================
	
	void Awake()
	{
        // Wired in Awake; the panel reference used by the handler is set later, in Play.
        UIEventListener.Get(btnSlot).onClick = OnClickFunction;
	}
	
	
	
	//============================================================
	//UIEvent function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if(go == btnSlot){
			m_panelLanguage.SelectSlot(this);
		}
	}
	
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	public void Play(string language, PanelPopupLanguage panelLanguage)
	{
		m_panelLanguage = panelLanguage;
		
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture( ConvertLanguageToCountryCode(language) );
		// The label and the stored language get the same string, which the panel's SelectSlot
		// compares.
		labelLanguage.text = m_language = language;
		
		SetSelected(false);
		SetUse(false);

		// The panel's grid is sorted, so this name sets the order of the rows.
		name = language;
	}
	
	
	public void SetSelected(bool sel)
	{
		// The two backgrounds are toggled opposite to each other, so exactly one of them shows.
		m_isSelected = sel;
		goBGSelected.SetActive(m_isSelected);
		goBGNotSelectd.SetActive(!m_isSelected);
	}
	
	
	public void SetUse(bool use)
	{
		m_isUsed = use;
		goUse.SetActive(m_isUsed);
	}
	
	
	public string GetLanguage()
	{
		return m_language;
	}
	
	
	
	/// <summary>
	/// Maps a language name to a two-letter code for the flag texture; for example "Korean" gives
	/// "kr", and any name not listed falls back to "us".
	/// </summary>
	private string ConvertLanguageToCountryCode(string lang)
	{
		switch(lang)
		{
		case "English":	return "us";	
		case "Korean":	return "kr";
		case "Japanese":	return "jp";
		case "Spanish":	return "es";
		case "Russian":	return "ru";
		case "French":	return "fr";
		case "Italian":	return "it";
		case "German":	return "de";
		case "Portuguese":	return "pt";
		case "Chinese":	return "cn";
		case "Turkish":	return "tr";				
		default: return "us";
		}
	}
}
