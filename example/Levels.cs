// The player host: does the engine's part (levels as a scene would hold them) and no more.
// Levels: every level builder the host knows.
public static class Levels
{
	public static void RegisterAll()
	{
		MenuLevels.Register();
		TrackLevel.Register();
		WebLevels.Register();
	}
}
