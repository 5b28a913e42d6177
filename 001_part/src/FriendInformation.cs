/// <summary>
/// Record holding a friend's account number and an online value, stored as XML by Friends.
/// </summary>
public class FriendInformation
{
	public long account;

	public int online;
}
