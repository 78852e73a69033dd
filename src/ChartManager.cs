using System.Collections.Generic;

/// <summary>
/// The game's tables; today the TextInfo texts, read through TableFileReader.
/// </summary>
public class ChartManager
{
    private static ChartManager instance;

    public static ChartManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChartManager();
            }
            return instance;
        }
    }

    private List<TextInfo> textInfos = new List<TextInfo>();

    public void InitTables()
    {
        textInfos = TableFileReader.Instance.LoadToBean<TextInfo>();
    }

    /// <summary>
    /// string.Empty for an id the table does not hold.
    /// </summary>
    public string GetTextByID(string id)
    {
        TextInfo info = textInfos.Find(t => t.id == id);
        return info == null ? string.Empty : info.content;
    }
}
