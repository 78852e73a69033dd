/// <summary>
/// Plain data holder pairing an id string with its content text.
/// </summary>
public class TextInfo
{
    public string id;
    public string content;
}
