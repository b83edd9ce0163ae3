/*
 * Localizes the help panel's four labels on start and closes help through the scene's
 * InterfaceContainer, which is found on first use and cached.
 */
using UnityEngine;

public class HelpView : MonoBehaviour
{
	InterfaceContainer _cont;
	public InterfaceContainer interfaceContainer
	{
		get
		{
			if(_cont==null)
				_cont=(InterfaceContainer)FindObjectOfType(typeof(InterfaceContainer));
			return _cont;
		}
	}
	[SerializeField]private UILabel controlsLabel;
	[SerializeField]private UILabel tutboLabel;
	[SerializeField]private UILabel rightLabel;
	[SerializeField]private UILabel leftLabel;
	
	void Localize()
	{
		controlsLabel.text = Managers.Language.GetTextValue("Help.Controls");
		tutboLabel.text= Managers.Language.GetTextValue("Help.TurboAcceleration");
		rightLabel.text= Managers.Language.GetTextValue("Help.BalanceRight");
		leftLabel.text=Managers.Language.GetTextValue("Help.BalanceLeft");
	}
	void Start()
	{
		Localize();
	}
	public void Update ()
	{
	}
	void UpdateInput()
    {
		if (Input.GetKeyDown(KeyCode.Escape)) 
			HideHelp();
	}
	
	void UpdateTestInput()
	{
		if (Input.GetKeyDown(KeyCode.Space)) 
			HideHelp();
	}
	void HideHelp()
	{
		interfaceContainer.HideHelp();
	}
	
	void Hide()
	{
		gameObject.SetActive(false);
	}
}
