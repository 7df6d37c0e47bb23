/// <summary>
/// Data record for a pin: id, code name, display name, description and asset id, with assetId
/// passed last.
/// </summary>
public class PinInfo
{
	public int id;
	public string assetId;
	public string codeName;
	public string name;
	public string description;
	
	public PinInfo(int _id, string _codeName, string _name, string _description, string _assetId)
	{
		id = _id;
		assetId = _assetId;
		codeName = _codeName;
		name = _name;
		description = _description;
	}
}
