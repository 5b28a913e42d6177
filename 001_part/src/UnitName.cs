/// <summary>
/// Player unit ids by name, as GlobalArmyWindow counts them.
/// </summary>
public enum UnitName
{
	StarterCat = 1,
	StarterDog = 2,
	Gorilla = 5,
	Turtle = 6
}
