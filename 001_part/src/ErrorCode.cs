/// <summary>
/// Named integer result codes: 0 is success, 1 to 6 are general session, version and network
/// failures, and 11 upward are refusals of a specific action such as cost, building state or combat
/// units.
/// </summary>
public class ErrorCode
{
	/// <summary>
	/// These are static fields, not const, so they can be reassigned and cannot serve as switch
	/// case labels; compare them with ==.
	/// </summary>
	public static int SUCCESS = 0;
	public static int SESSION_NOT_VALID = 1;
	public static int ACCOUNT_IS_BANNED = 2;
	public static int XML_IS_NOT_VALID = 3;
	public static int APPLICATION_VERSION_OUT_OF_DATE = 4;
	public static int ACTION_NOT_POSSIBLE = 5;
	public static int NETWORK_PROBLEM = 6;
	
	public static int NOT_ENOUGH_CURRENCY = 11;
	public static int NOT_ENOUGH_PREMIUM_CURRENCY = 12;
	public static int STATE_IN_CONSTRUCTION = 13;
	public static int SEAT_IS_TAKEN = 14;
	public static int BUILDING_IS_NOT_AVAILABLE = 15;
	public static int REQUIREMENT_NOT_MET = 16;
	public static int STATE_IN_CYCLE = 17;
	public static int GLOBAL_ARMY_IS_EMPTY = 18;
	public static int FRIEND_IS_NOT_A_FRIEND = 19;
	
	//RESOURCE ERRORS
	public static int NOT_ENOUGH_RESOURCES = 20;
	
	//COMBAT ERRORS
	public static int NOT_ENOUGH_UNITS = 21;
	public static int NOT_ENOUGH_ABILITIES = 22;
	
    // Area
    public static int AREA_IS_NOT_AVAILABLE = 23;
}
