/*
 * Writes any object to an XML file and reads it back by type. The file name is the type's full
 * name plus ".xml" under Utility.FilePath, so SerializeObject(x) and DeserializeObject<T>() with T
 * the same type use the same file. TestCarData builds a sample car, saves it, loads it back and
 * logs every upgrade.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Text;

public class FileManager : MonoBehaviour {

	public static void SerializeObject(object value) {
		
		// The serializer is built from the runtime type, so a CarData value passed as object still
		// writes "CarData.xml".
		XmlSerializer serializer = new XmlSerializer(value.GetType());
		// FileMode.Create overwrites an existing file of the same name.
		using(StreamWriter writer = new StreamWriter(new FileStream(Utility.FilePath(value.GetType()+".xml"), FileMode.Create),Encoding.UTF8)) {
			
			serializer.Serialize(writer, value);
			writer.Close();
		}
	}
	
	public static T DeserializeObject<T>() {
		
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// FileMode.Open requires the file to exist; the stream is closed when the using block
		// ends, after deserializing.
		using(FileStream fs = new FileStream(Utility.FilePath(typeof(T)+".xml"), FileMode.Open)) {
			
			return (T)serializer.Deserialize(fs);
		}
	}
	
	/*
		 * Methods for testing
		 * */
	private void TestCarData(){
		var carData = new CarData();
		carData.Name = "Beetle";
		
		var upgrade = new CarUpgrade();
		upgrade.Name = "Health";
		upgrade.UpgradesData.Add(new CarUpgradeData(0,350));
		upgrade.UpgradesData.Add(new CarUpgradeData(100,400));
		upgrade.UpgradesData.Add(new CarUpgradeData(300,630));
		
		carData.CarUpgrades.Add(upgrade);
		
		upgrade = new CarUpgrade();
		upgrade.Name = "Wheels";
		
		upgrade.UpgradesData.Add(new CarUpgradeData(123,1.2f));
		upgrade.UpgradesData.Add(new CarUpgradeData(320,1.5f));
		upgrade.UpgradesData.Add(new CarUpgradeData(410,1.7f));
		upgrade.UpgradesData.Add(new CarUpgradeData(450,1.8f));
		carData.CarUpgrades.Add(upgrade);
		
		FileManager.SerializeObject(carData);		
		
		// Reads back the "CarData.xml" written by the call just above.
		CarData car = FileManager.DeserializeObject<CarData>();
		
		Debug.Log(car.Name);
		foreach(CarUpgrade carUp in car.CarUpgrades){
			Debug.Log(carUp.Name);
			foreach(CarUpgradeData carupgdata in carUp.UpgradesData)
			{
				Debug.Log(carupgdata.Price+":"+carupgdata.Value);
			}
		}
	}
	// Use this for initialization
	void Start () {
		
	}
}
