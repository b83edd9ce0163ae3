/*
 * XML-serializable car name under root element "PlayerCarData".
 */
using System.Xml.Serialization;

[XmlRoot("PlayerCarData")]
public class PlayerCarData {
	
	public string Name;

	public PlayerCarData(){
		
	}

}
