/*
 * Holds one hurdle record: an id, a hurdle id, a pin id and count, and a save flag.
 */
using UnityEngine;

public class HurdleInfo 
{
	public int id;
	public int hurdleId;
	public int pinId;
	public int pinCount;
	public bool isSave;
	
	public HurdleInfo(int _id, int _hurdleId, int _pinId, int _pinCount, bool _isSave)
	{
		id = _id;
		hurdleId = _hurdleId;
		pinId = _pinId;
		pinCount = _pinCount;
		isSave = _isSave;
	}
}
