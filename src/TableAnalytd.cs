using System;
using UnityEngine;

/// <summary>
/// Base for table analysers. It holds logging that only runs when AnalytdConfig.Debug is set, and
/// the text-to-value conversion for single values.
/// </summary>
public class TableAnalytd

{
    protected string format;
    public TableAnalytd()
    {
        Init();
    }

    public static void InitData()
    {
    }

    public static void Print(string msg)
    {
        if (AnalytdConfig.Debug)
            Debug.Log(msg);
    }
    public static void PrintError(string msg)
    {
        if (AnalytdConfig.Debug)
            Debug.LogError(msg);
    }


    public virtual void Init()
    {
    }

    /// <summary>
    /// Any bracket or brace marks text as nested data. Quotes alone do not.
    /// </summary>
    protected bool Verify(string str)
    {
        return str.Contains("[") || str.Contains("]") || str.Contains("{") || str.Contains("}");
    }


    /// <summary>
    /// Empty text, or a type other than int, string, bool or float, gives null. Text that fails to
    /// parse throws FormatException. Int parses with the current culture, and float with the
    /// invariant one, since tables write decimals with a dot.
    /// </summary>
    public static object Convert2Base(Type type, string content)
    {
        object result = null;
        if (type == typeof(int) && content != string.Empty)
        {
            result = int.Parse(content);
        }
        else if (type == typeof(string) && content != string.Empty)
        {
            result = content;
        }
        else if (type == typeof(bool) && content != string.Empty)
        {
            result = bool.Parse(content);
        }
        else if(type ==typeof(float) && content != string.Empty)
        {
            result = float.Parse(content, System.Globalization.CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// Must list the same four types that Convert2Base converts, because callers send only these to
    /// Convert2Base.
    /// </summary>
    public static bool TypeofBaseType(Type type)
    {
        bool same = true;

        if (type == typeof(string))
        {
        }
        else if (type == typeof(int))
        {
        }
        else if (type == typeof(bool))
        {
        }
        else if (type == typeof(float))
        {
        }
        else
        {
            same = false;
        }

        return same;
    }

}
