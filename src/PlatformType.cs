/// <summary>
/// Normal and Boom platforms differ in the guide they trigger; from a Delay platform the player
/// is turned toward the dash.
/// </summary>
public enum PlatformType
{
    Normal, Boom, Delay
}
