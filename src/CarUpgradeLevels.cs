/// <summary>
/// Plain holder of four integer upgrade levels, one per field.
/// </summary>
public class CarUpgradeLevels {

	public int heatlh;
	public int turbo;
	public int wheels;
	public int jump;

	public CarUpgradeLevels(){

	}
}
