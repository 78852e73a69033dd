using System.Collections.Generic;

/// <summary>
/// The table analysers by file extension, such as ".csv".
/// </summary>
public class AnalystdManager
{
    private static AnalystdManager instance;

    public static AnalystdManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AnalystdManager();
            }
            return instance;
        }
    }

    private Dictionary<string, ITableAnalystd> analystds = new Dictionary<string, ITableAnalystd>();

    /// <summary>
    /// A tag registered again gets the new analyser.
    /// </summary>
    public void RegistAnalystd(string tag, ITableAnalystd analystd)
    {
        analystds[tag] = analystd;
    }

    /// <summary>
    /// null for a tag nothing was registered under.
    /// </summary>
    public ITableAnalystd GetAnalystd(string tag)
    {
        ITableAnalystd analystd;
        analystds.TryGetValue(tag, out analystd);
        return analystd;
    }
}
