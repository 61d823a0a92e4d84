/// <summary>
/// Names audio cues; BUTTON_1 and MenuButton alias CLICK, sharing its value zero.
/// </summary>
public enum eAudioSounds
{
	CLICK,
	BUILD,
	GAME,
	GAME_OVER,
	BUTTON_1 = CLICK,
	MenuButton = CLICK
}
