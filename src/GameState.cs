/// <summary>
/// Phases of a round that GameFlow moves between; Invalid is the starting value.
/// </summary>
public enum GameState
{
	Invalid = 0,
	WAIT = 1,
	BUILD = 2,
	GAME = 3,
	DEAD = 4,
	SCORE = 5
}
