/// <summary>
/// One upgrade level: a price and a value, XML-serializable.
/// </summary>
public class CarUpgradeData
{
	public float Price;
	public float Value;

	public CarUpgradeData() {}

	public CarUpgradeData(float price, float value)
	{
		Price = price;
		Value = value;
	}
}
