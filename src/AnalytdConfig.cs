using System.Collections.Generic;

/// <summary>
/// Where the tables live, under StreamingAssets, and which analyser reads each file type.
/// </summary>
public class AnalytdConfig
{
    public static bool Debug = false;

    public static string Path = "Table";

    public static List<Dictionary<string, string>> Analytd = new List<Dictionary<string, string>>
    {
        new Dictionary<string, string> { { "Tag", ".csv" }, { "Class", "CSVTableAnalystd" } }
    };
}
