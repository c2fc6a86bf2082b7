/// <summary>
/// Sound effects the game can play, from ButtonClick at zero to CommonCoin.
/// </summary>
public enum SoundType
{
	ButtonClick = 0,
	RecordGame = 1,
	RecordPopup = 2,
	Buy = 3,
	CommonJump = 4,
	CommonHole = 5,
	CommonLose = 6,
	CommonRecall = 7,
	CommonCoin = 8
}
