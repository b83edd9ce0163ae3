/*
 * Empty class that serializes under root element "LevelContainer".
 */
using System.Xml.Serialization;

[XmlRoot("LevelContainer")]
public class LevelContainer {

	public  LevelContainer ()
	{
	
	}
}
