/// <summary>
/// Normal rounds build the mode's default map and end with a dialog that starts the next round.
/// Revive rounds open on the fixed first level and offer one revive after a rewarded video.
/// </summary>
public enum GameStatus
{
    Normal, Revive
}
