/*
 * Player name and coin count stored in "PlayerData.xml" with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

[XmlRoot("PlayerData")]
public class PlayerData {

	public string Name;

	public int Coins;
	
	public PlayerData()
	{}
	public void Save()
	{
		var serializer = new XmlSerializer(typeof(PlayerData));
		// FileMode.Create overwrites the previous save.
		using(var stream = new FileStream(Utility.FilePath("PlayerData.xml"), FileMode.Create))
		{
			serializer.Serialize(stream, this);
			stream.Close();
		}
	}
	
	/// <summary>
	/// Returns a new deserialized instance and leaves this one unchanged; FileMode.Open requires
	/// the file to exist.
	/// </summary>
	public PlayerData Load()
	{
		var serializer = new XmlSerializer(typeof(PlayerData));
		using(var stream = new FileStream(Utility.FilePath("PlayerData.xml"), FileMode.Open))
		{
			return serializer.Deserialize(stream) as PlayerData;
		}
	}
}
