/*
 * Named upgrade holding its ordered list of price/value levels.
 */
using System.Collections.Generic;

public class CarUpgrade
{
	public string Name;
	public List<CarUpgradeData> UpgradesData = new List<CarUpgradeData>();

	public CarUpgrade()
	{
	}
}
