/// <summary>
/// Holds the app's title and a cheat-mode flag that is fixed at false.
/// </summary>
public class PBProjectProperties
{
	public static readonly string AppTitle = "Rat Maze";
	public static readonly bool CheatMode = false;
}
