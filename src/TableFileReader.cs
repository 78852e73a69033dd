/*
 * Loads every table file under AnalytdConfig.Path at construction and turns tables into lists of
 * objects by reflection. Init registers one analyser per configured Tag and Class, keeps each
 * file's raw text under its full name, and parses it with the ".csv" analyser into a SheetData
 * stored in the static sheetDatas under the name before its first '.'. LoadToBean re-parses the
 * raw text with the analyser for the file's extension and sets T's public fields by header name,
 * choosing Convert2Base, Convert2List or Convert2Object by field type. Instance creates one reader
 * lazily on first use.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class TableFileReader
{
    /// <summary>
    /// Full file name, e.g. "Item.csv", mapped to its unparsed text.
    /// </summary>
    private Dictionary<string, string> tables = new Dictionary<string, string>();
    private FileIO fio;

    /// <summary>
    /// The analyser used by the last LoadToBean, returned by GetCurrentAnalystd.
    /// </summary>
    private ITableAnalystd currentAnalystd;

    private static TableFileReader instance;

    public static TableFileReader Instance {
        get {
            if (instance == null)
            {
                instance = new TableFileReader();
            }

            return instance;
        }
    }

    /// <summary>
    /// Public, so more readers can exist; each one's Init clears the static sheetDatas that all of
    /// them share.
    /// </summary>
    public TableFileReader()
    {
        fio = new FileIO(AssetPath.streamingpath);
        Init();
    }

    

    public void Init()
    {
        this.tables.Clear();

        sheetDatas.Clear();

        string[] tables = fio.ReadDirectoryFileNames(AnalytdConfig.Path);

        Debug.Log(AnalytdConfig.Path+"-------------------"+ tables[0]);

        for (int i = 0; i < AnalytdConfig.Analytd.Count; i++)
        {
            // Each configured entry names a class by type name, which is created with its
            // parameterless constructor and cast to ITableAnalystd.
            AnalystdManager.Instance.RegistAnalystd(AnalytdConfig.Analytd[i]["Tag"], (ITableAnalystd)System.Activator.CreateInstance(System.Type.GetType(AnalytdConfig.Analytd[i]["Class"])));
        }

        for (int i = 0; i < tables.Length; i++)
        {
            string data = fio.ReadFileContent(AnalytdConfig.Path+"/"+tables[i]);

            this.tables.Add(tables[i], data);

            // Key is the name before the first '.', e.g. "Item" for "Item.csv". Two files with the
            // same base name make Add throw, and a name without '.' makes Remove throw.
            sheetDatas.Add(tables[i].Remove(tables[i].IndexOf('.')), LoadToSheetData(tables[i], data));

            TableAnalytd.Print("Load Table Data->  tablename: \n"+tables[i]+"\n"+data);
        }
    }

    /// <summary>
    /// tableName is matched against the file name up to its first '.', so "Item" matches "Item.csv".
    /// If several files match, the last one enumerated wins. A file name without '.' makes Remove
    /// throw. Returns null when nothing matches.
    /// </summary>
    public List<T> LoadToBean<T>(string tableName)
    {

        List<T> temps = new List<T>();



        System.Type type = typeof(T);

        string targetKey = string.Empty;
        string format = string.Empty;

        foreach (string item in this.tables.Keys)
        {
            if (item.Remove(item.IndexOf('.'), item.Length - item.IndexOf('.')) == tableName)
            {
                targetKey = item;
            }
        }


        if (targetKey == string.Empty)
        {
            Debug.LogError("没有找到" + tableName + "表格");
            return null;
        }

        TableAnalytd.Print("targetkey->" + targetKey);

        // The extension with its dot, from the first '.' on, e.g. ".csv"; it is the key passed to
        // GetAnalystd.
        format = targetKey.Remove(0, targetKey.IndexOf('.'));

        TableAnalytd.Print("format->" + format);

        ITableAnalystd analystd = AnalystdManager.Instance.GetAnalystd(format);

        currentAnalystd = analystd;

        // Re-parses on every call, replacing the analyser's previous rows.
        analystd.InitTable(this.tables[targetKey]);

        string[] heads=analystd.GetTableTitle();

        List<string[]> tables = analystd.GetTableContent();

        foreach (string[] item in tables)
        {

            object table = System.Activator.CreateInstance(type);

            for (int i = 0; i < item.Length; i++)
            {
                // Cell i maps to the field named by heads[i]; GetIField returns null when no field
                // matches, and the FieldType access below then throws.
                FieldInfo finfo=GetIField(type, heads[i]);

                if (TableAnalytd.TypeofBaseType(finfo.FieldType))
                {
                    // An empty cell gives null from Convert2Base.
                    finfo.SetValue(table,TableAnalytd.Convert2Base( finfo.FieldType, ConvertStr(item[i])));
                }
                else if (finfo.FieldType.IsGenericType &&finfo.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    finfo.SetValue(table, analystd.Convert2List( finfo.FieldType, ConvertStr(item[i])));
                }
                else
                {
                    finfo.SetValue(table, analystd.Convert2Object( finfo.FieldType, ConvertStr(item[i])));
                }
            }

            temps.Add((T)table);

        }
        return temps;
    }

    public static Dictionary<string, SheetData> sheetDatas=new Dictionary<string, SheetData>();

    public List<T> LoadToBean<T>()
    {

        // Uses the class name of T as the table name.
        return LoadToBean<T>(typeof(T).Name);
    }

    private SheetData LoadToSheetData(string sheetName,string data)
    {

        // Sheets always use the ".csv" analyser, whatever the file's extension.
        ITableAnalystd analystd = AnalystdManager.Instance.GetAnalystd(".csv");

        analystd.InitTable(data);

        string[] head = new string[analystd.GetTableTitle().Length];
        for (int i = 0; i < head.Length; i++)
        {
            head[i] = ConvertStr(analystd.GetTableTitle()[i]);
        }

        // CSVTableAnalystd hands out its own rows list and clears it on the next InitTable, so the
        // sheet keeps a copy; the row arrays themselves stay shared.
        List<string[]> tables = CopyList(analystd.GetTableContent());

        SheetData sheetdata = new SheetData(head, tables);



        return sheetdata;
    }

    /// <summary>
    /// Shallow copy: the elements are not cloned.
    /// </summary>
    private List<T> CopyList<T>(List<T> list)
    {

        List<T> temps=new List<T>();
        for (int i = 0; i < list.Count; i++)
        {
            temps.Add(list[i]);
        }
        return temps;
    }

    public SheetData LoadToSheetData(string sheetName)
    {

        // Throws KeyNotFoundException for an unknown name; keys carry no extension.
        return sheetDatas[sheetName];
        
    }

    /// <summary>
    /// Cleans the header name before matching: spaces, NUL chars, U+FEFF and '\r' are removed, and
    /// the rest must equal a public field name exactly. Example: the header " item Id\r" matches a
    /// field named itemId.
    /// </summary>
    private FieldInfo GetIField(System.Type type,string name)
    {
        string field = name.Replace(" ", string.Empty);
        field = field.Replace("\0", string.Empty);

        string tname = ConvertStr(field);

        FieldInfo[] fInfos = type.GetFields();
        FieldInfo fInfo = null;
        for (int j = 0; j < fInfos.Length; j++)
        {
            if (fInfos[j].Name == tname)
            {
                fInfo = fInfos[j];
                break;
            }
        }
        return fInfo;
    }

    public string ConvertStr(string str)
    {
        string content = string.Empty;
        char[] chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] != ((char)65279) && chars[i] != '\r')
            {

                content += chars[i];
            }
        }

        return content;
    }

    public bool EqualStr(string str0, string str1)
    {
        return str0 == str1;
    }

    public ITableAnalystd GetCurrentAnalystd()
    {
        return currentAnalystd;
    }

}
