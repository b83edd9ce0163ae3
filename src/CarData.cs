/*
 * XML-serializable car with named upgrades.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class CarData
{
    public string Name;

    public List<CarUpgrade> CarUpgrades = new List<CarUpgrade>();
		
		public CarData()
		{
		}
		
		/// <summary>
		/// Linear search returning the first upgrade whose name matches exactly; null when the list
		/// is null, empty or has no match.
		/// </summary>
		public CarUpgrade GetUpgrade(string upgName)
		{
			if (CarUpgrades == null || CarUpgrades.Count == 0) return null;
			foreach(CarUpgrade carUpgrade in CarUpgrades)
			{
				if (carUpgrade.Name == upgName) return carUpgrade;
			}
			return null;
		}
}
