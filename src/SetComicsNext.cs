using UnityEngine;

public class SetComicsNext : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// The system language applies only until the "LanguageFirstChange" key exists; it must be
		// set before the text is read.
		if(!PlayerPrefs.HasKey("LanguageFirstChange"))
			Managers.Language.ChangeLanguage(Managers.Language.GetSystemLanguage());
		gameObject.GetComponent<UILabel>().text=Managers.Language.GetTextValue("Comics.Next");
	}

	// Update is called once per frame
	void Update () 
	{
		// Escape goes back to the menu.
		if(Input.GetKeyDown(KeyCode.Escape))
			Managers.Game.LoadLevel("Menu");
	}
}
