/*
 * Parses CSV-like text into a header row and string rows, and turns bracketed cell text into typed
 * lists and objects through reflection. InitTable fills heads and tables. GetTableTitle and
 * GetTableContent hand back those same instances, so a later InitTable clears the list that
 * earlier callers hold. Rows containing brackets or braces go through a character scan that keeps
 * commas inside quotes or balanced square brackets; other rows are split on every comma.
 * Convert2List and Convert2Object strip one outer bracket pair, split the body with SplitTables,
 * and recurse per element or public field, using Convert2Base for int, string, bool and float.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSVTableAnalystd : TableAnalytd, ITableAnalystd
{

    /// <summary>
    /// Input after ConvertStr; each InitTable call overwrites it.
    /// </summary>
    protected string tableContent;
    protected string[] heads;
    /// <summary>
    /// One array per accepted data row, each with heads.Length cells; cleared at the start of every
    /// InitTable.
    /// </summary>
    protected List<string[]> tables = new List<string[]>();

    /// <summary>
    /// Builds a copy without U+FEFF byte order marks and '\r' chars, so CRLF line ends split as
    /// plain '\n' and the first header name carries no mark.
    /// </summary>
    public string ConvertStr(string str)
    {
        string content = string.Empty;
        char[] chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] != ((char)65279) && chars[i]!='\r')
            {

                content += chars[i];
            }
        }
        return content;
    }

    public void InitTable(string content)
    {
        tables.Clear();

        tableContent = ConvertStr(content);

        // The first '\n' ends the header line; text with no '\n' gives -1, and Substring then
        // throws.
        int headsIndex = tableContent.IndexOf('\n');

        string headsContent = tableContent.Substring(0, headsIndex);

        // The body starts at the '\n' itself, so splitting it yields an empty first element, which
        // is why the row loop starts at 1.
        string datasContent = tableContent.Substring(headsIndex, tableContent.Length - headsIndex);

        heads = headsContent.Split(',');


        string[] datas = datasContent.Split('\n');

        Print(datas.Length+"---");

        // Ends at the first row whose cell count differs from heads.Length: an error is logged and
        // the rows added so far stay in tables.
        for (int i = 1; i < datas.Length; i++)
        {


            // Verify is true when the row holds any of [ ] { }; only such rows take the scan
            // below, which can keep commas that sit inside a cell.
            if (Verify(datas[i]))
            {
                string data = datas[i].Replace("\n", string.Empty);

                string str = string.Empty;
                // Stays 0, because each pass cuts the consumed cell off the front of data, so the
                // next cell again starts at 0.
                int startIndex = 0;
                List<string> temp = new List<string>();

                while (data.Length > 0)
                {
                    int index = data.IndexOf(',');

                    // No comma left means the rest of the row is its last cell.
                    if (index == -1)
                    {
                        str = data;
                        temp.Add(str);
                        Print("提取项->"+str);
                        break;
                    }

                    // The text before the first comma decides the kind of cell: a bracket or brace
                    // there starts a quoted or bracketed cell, otherwise it is a plain one.
                    string content_str = data.Substring(startIndex, index);
                    Print("str:" + content_str);
                    if (Verify(content_str))
                    {
                        // Quoted cell: the first quote mark is removed and the cell runs to the
                        // next one. Example: the data "[1,2]",x, with its own quote marks, loses
                        // its first quote, finds the closing one at 5, gives the cell [1,2], and
                        // after six chars and the leading comma are removed leaves x.
                        if (content_str.Contains("\""))
                        {
                            data = data.Remove(data.IndexOf('"'), 1);

                            index = data.IndexOf("\"");

                            str = data.Substring(startIndex, index);

                            data = data.Remove(startIndex, index + 1);

                            if (data.Length > 0 && data.ToCharArray()[0] == ',')
                            {
                                data = data.Remove(0, 1);
                            }

                            Print("剩余：" + data);
                        }
                        else
                        {

                            // Bracket cell: '[' and ']' are counted from the start of data and the
                            // cell ends where the counts first match after at least one '['.
                            // Example: [1,[2,3]],5 balances at j = 8, so str is [1,[2,3]] and ten
                            // chars go, leaving 5.
                            int startCount = 0;
                            int endCount = 0;

                            char[] cha_array = data.ToCharArray();
                            for (int j = 0; j < cha_array.Length; j++)
                            {
                                if (cha_array[j] == '[')
                                {
                                    startCount++;
                                }
                                if (cha_array[j] == ']')
                                {
                                    endCount++;
                                }
                                if (startCount != 0 && startCount == endCount)
                                {
                                    index = j;
                                    break;
                                }
                            }

                            str = data.Substring(startIndex, index + 1);

                            // The comma after the cell goes with it, as in the quoted case.
                            data = data.Remove(startIndex, data.Length > index + 1 ? index + 2 : index + 1);

                            Print("剩余：" + data);
                        }

                    }
                    else
                    {
                        // Plain cell before a comma: the cell and its comma are removed. If that
                        // comma was the last char, data becomes empty and no empty trailing cell
                        // is added.
                        str = data.Substring(startIndex, index);

                        data = data.Remove(startIndex, index + 1);

                        Print("剩余：" + data);
                    }

                    Print("提取项->" + str);

                    temp.Add(str);
                }

                // The count must equal the header count exactly; a bracketed cell counts as one
                // cell however many commas it holds.
                if (heads.Length == temp.Count)
                {
                    tables.Add(temp.ToArray());
                }
                else
                {

                    PrintError("解析异常，请检查这行数据：" + datas[i]);
                    return;
                }

            }
            else
            {
                // Plain rows split on every comma, so no cell of such a row can hold a comma.
                string[] tableDatas = datas[i].Split(',');

                // Empty lines, such as the one a trailing newline leaves after the split, are
                // skipped rather than reported.
                if(string.IsNullOrEmpty(datas[i]))
                {
                    continue;
                }

                if (tableDatas.Length == heads.Length)
                {
                    tables.Add(tableDatas);

                    Print("添加数据：" + datas[i]);
                }
                else
                {
                    PrintError("解析异常，请检查这行数据：" + datas[i]);
                    return;
                }

            }

        }
        


    }

    /// <summary>
    /// Same cell scan as in InitTable, run on the body of a list or object after its outer brackets
    /// are removed. Here a quoted or bracketed cell also takes its following comma (index + 2), or
    /// only index + 1 chars when it is the last cell, so Remove stays in range.
    /// </summary>
    private string[] SplitTables(string content)
    {
        Print("正在拆解->" + content);
        // Newlines are dropped so that a value spread over several lines scans as one.
        string data = content.Replace("\n", string.Empty);

        string str = string.Empty;
        int startIndex = 0;
        List<string> temp = new List<string>();

        while (data.Length > 0)
        {
            int index = data.IndexOf(',');

            if (index == -1)
            {
                str = data;
                temp.Add(str);
                Print("提取项->" + str);
                break;
            }

            string content_str = data.Substring(startIndex, index);
            Print("str:" + content_str);
            if (Verify(content_str))
            {
                if (content_str.Contains("\""))
                {
                    data = data.Remove(data.IndexOf('"'), 1);

                    index = data.IndexOf("\"");

                    str = data.Substring(startIndex, index);

                    data = data.Remove(startIndex, data.Length > index + 1 ? index + 2 : index + 1);

                    Print("剩余：" + data);
                }
                else
                {
                    int startCount = 0;
                    int endCount = 0;

                    char[] cha_array = data.ToCharArray();
                    for (int j = 0; j < cha_array.Length; j++)
                    {
                        if (cha_array[j] == '[')
                        {
                            startCount++;
                        }
                        if (cha_array[j] == ']')
                        {
                            endCount++;
                        }
                        if (startCount != 0 && startCount == endCount)
                        {
                            index = j;
                            break;
                        }
                    }

                    str = data.Substring(startIndex, index + 1);

                    data = data.Remove(startIndex, data.Length > index+1 ? index + 2: index+1);

                    Print("剩余：" + data);
                }

            }
            else
            {
                str = data.Substring(startIndex, index);

                data = data.Remove(startIndex, index + 1);

                Print("剩余：" + data);
            }

            Print("提取项->" + str);

            temp.Add(str);
        }


        // An empty body gives an empty array, since the loop never runs.
        return temp.ToArray();

    }

    public string[] GetTableTitle()
    {
        return heads;
    }

    public List<string[]> GetTableContent()
    {
        return tables;
    }

    /// <summary>
    /// type must be a List&lt;&gt; with a parameterless constructor. The empty list is built first,
    /// so content without any bracket or brace comes back empty.
    /// </summary>
    public object Convert2List(System.Type type, string content)
    {
        IList list = (IList)System.Activator.CreateInstance(type);
        Print("开始解析List，目标内容：" + content);
        if (Verify(content))
        {
            //去外层[]
            content = TrimStartEnd(content);

            // Element type of the list, e.g. int for List<int>.
            System.Type temp_type = type.GetGenericArguments()[0];

            Print("去括号->" + content+"类型"+temp_type.Name);

            if (TableAnalytd.TypeofBaseType(temp_type))
            {
                Print("base----------------------------");
                // Base elements split on every comma. Empty pieces are skipped with a logged error
                // for float, int and bool, but kept as "" for string. Example: [1,,3] as List<int>
                // gives [1, 3].
                string[] temps = content.Split(',');
                for (int i = 0; i < temps.Length; i++)
                {
                    if (temp_type == typeof(float) && temps[i]!=string.Empty)
                        list.Add(float.Parse(temps[i], System.Globalization.CultureInfo.InvariantCulture));
                    else if(temp_type == typeof(int) && temps[i] != string.Empty)
                        list.Add(int.Parse(temps[i]));
                    else if (temp_type == typeof(bool) && temps[i] != string.Empty)
                        list.Add(bool.Parse(temps[i]));
                    else if (temp_type == typeof(string))
                    {
                        list.Add(temps[i]);

                        Print("添加string成功！");
                    }
                    else
                    {
                        PrintError("添加该数据失败！" + temps[i]);
                    }
                    
                }
            }
            else if (temp_type.IsGenericType && temp_type.GetGenericTypeDefinition() == typeof(List<>))
            {

                Print("list----------------------------");
                string[] temps = SplitTables(content);
                for (int i = 0; i < temps.Length; i++)
                {
                    // Each piece is parsed as the inner list type and has its own outer brackets
                    // stripped in the recursive call.
                    list.Add(Convert2List(type.GetGenericArguments()[0], temps[i]));
                }
            }
            else
            {
                Print("object----------------------------");
                string[] temps = SplitTables(content);
                for (int i = 0; i < temps.Length; i++)
                {
                    // Each piece is one object, whose own outer brackets are stripped in
                    // Convert2Object.
                    list.Add(Convert2Object(temp_type, temps[i]));
                }
            }
        }

        Print("list的长度：" + list.Count);


        return list;
    }

    /// <summary>
    /// Fills the public fields of a new instance from cells by position, in the order GetFields
    /// returns them. There must be at least as many cells as fields; extra cells are ignored, and
    /// empty content gives null. Example: {1,[2,3]} into fields int a then List&lt;int&gt; b splits
    /// into 1 and [2,3], giving a = 1 and b = [2, 3].
    /// </summary>
    public object Convert2Object(System.Type type, string content)
    {
        if(content== string.Empty)
        {
            return null;
        }

        // Removes the first and last chars, whatever they are.
        content = TrimStartEnd(content);

        string[] temps = SplitTables(content);

        object data = System.Activator.CreateInstance(type);

        System.Reflection.FieldInfo[] finfos = data.GetType().GetFields();

        for (int j = 0; j < finfos.Length; j++)
        {

            System.Type temp_type = finfos[j].FieldType;

            if (TableAnalytd.TypeofBaseType(temp_type))
            {
                finfos[j].SetValue(data, Convert2Base(temp_type, temps[j]));
            }
            else if (temp_type.IsGenericType && temp_type.GetGenericTypeDefinition() == typeof(List<>))
            {

                finfos[j].SetValue(data, Convert2List(temp_type, temps[j]));
            }
            else
            {
                finfos[j].SetValue(data, Convert2Object(temp_type, temps[j]));
            }

        }

        return data;
    }

    /// <summary>
    /// After the first Remove, str.Length - 2 is the last index of the shortened text. Example:
    /// [a,b] becomes a,b] and then a,b. Input shorter than two chars throws.
    /// </summary>
    private string TrimStartEnd(string str)
    {
        return str.Remove(0, 1).Remove(str.Length-2, 1);
    }

    public T[] Convert2Array<T>(string content)
    {
        T[] list = null;

        if(Verify(content))
        {
        }
            

        return list;
    }
}
