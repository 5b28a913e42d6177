/// <summary>
/// Player unit ids by name, as GlobalArmyWindow counts them.
/// </summary>
public enum UnitName
{
	StarterCat = 1,
	StarterDog = 2,
	Bear = 5,
	Turtle = 6
}
