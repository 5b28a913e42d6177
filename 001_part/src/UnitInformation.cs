using UnityEngine;

//Unit information
//Information which units player has, and which buildings have produced and keep those.
[System.Serializable]
public class UnitInformation : System.IComparable {
	public int unitID = -1;
	public int buildingID = 0;
	public int unitAmount = 0;
	public int binaryVersion = 1;
	
	public UnitInformation() {
	}
	
	public UnitInformation(int unitID, int buildingID, int amount) {
		this.unitID = unitID;
		this.buildingID = buildingID;
		this.unitAmount = amount;
	}
	//IComparable
	public int CompareTo(object obj) {
		int retVal = 0;
		if(obj!=null && obj is UnitInformation) {
			UnitInformation otherUnit = (UnitInformation) obj;
			if(otherUnit.unitID<unitID) {
				retVal = 1;
			} else if(otherUnit.unitID>unitID) {
				retVal = -1;
			}
		}
		return retVal;
	}
}
