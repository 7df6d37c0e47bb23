/// <summary>
/// Holds one ball's identifiers, display text and physics tuning: a throw power range, tilt power
/// for each side, mass and throw height.
/// </summary>
public class BallInfo{
	public int id;
	public string assetId;
	public string codeName;
	public string name;
	public float throwPowerMin;
	public float throwPowerMax;
	public float tiltPowerLeft;
	public float tiltPowerRight;
	public float ballMass;
	public float throwHeight;
	public string description;
	
	private const string ballPath = "Ball/ball";
	private const string ballIconPath = "Ball/ballicon";
 
	/// <summary>
	/// Parameters run id, codeName, name, then assetId, unlike the field order, so callers must
	/// follow this order rather than the fields'.
	/// </summary>
	public BallInfo(int _id, string _codeName, string _name, string _assetId, float _throwPowerMin, float _throwPowerMax, float _tiltPowerLeft, float _tiltPowerRight, float _ballMass, float _throwHeight, string _description)
	{
		id = _id;
		assetId = _assetId;
		codeName = _codeName;
		name = _name;
		throwPowerMin = _throwPowerMin;
		throwPowerMax = _throwPowerMax;
		tiltPowerLeft = _tiltPowerLeft;
		tiltPowerRight = _tiltPowerRight;
		ballMass = _ballMass;
		throwHeight = _throwHeight;
		description = _description;
	}
}
