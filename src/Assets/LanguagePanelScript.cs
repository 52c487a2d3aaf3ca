/*
 * Marks the current I2 Localization language in a list of entries. Each child of content has a
 * Text at child index 1 that acts as a check mark. The entry at position i is matched to the i-th
 * active language. The marks are gathered on the first enable, and every enable shows only the
 * current language's mark.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguagePanelScript : MonoBehaviour {

	public Transform content;

	private List<string> languages;
	private List<UnityEngine.UI.Text> CheckBoxes;
	// Use this for initialization

	void Awake()
	{
		CheckBoxes = new List<UnityEngine.UI.Text>();
		// Returns only the active languages in the languages dropdown logic	
		languages = I2.Loc.LocalizationManager.GetAllLanguages(true);
	}

	void OnEnable () {
		if(CheckBoxes.Count == 0)
		{
			for(int i = 0; i< content.childCount; i++)
			{
				
				// Each child needs at least two children, and the second must carry a Text.
				if(!CheckBoxes.Contains(content.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Text>()))
				{
					CheckBoxes.Add(content.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Text>());
				}
				
			}
			
		}
		EnableCheckBox();
	}




	public void EnableCheckBox()
	{
		// Marks are indexed by language position, so content needs at least as many entries as
		// there are active languages.
		for(int i = 0; i < languages.Count ; i ++)
		{
			
			if(languages[i] == I2.Loc.LocalizationManager.CurrentLanguage)
			{
				CheckBoxes[i].enabled = true;

			}
			else
			{
				CheckBoxes[i].enabled = false;
			}
		}
	}

}
