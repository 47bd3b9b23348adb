/// <summary>
/// How the model is viewed: none, through the AR player or the desktop (3D) player.
/// </summary>
public enum OperationMode
{
	NONE,
	ARPLAYER,
	DTPLAYER
}
