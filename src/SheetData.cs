/*
 * Wraps parsed header names and rows and looks rows up by column name, resolving the column
 * through heads on every call. An unknown column name gives index -1, and indexing a row with it
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SheetData
{
    protected string[] heads;

    protected List<string[]> tables = new List<string[]>();

    int count;

    /// <summary>
    /// Keeps both references as given.
    /// </summary>
    public SheetData(string[] heads,List<string[]> tables)
    {
        this.heads = heads;
        this.tables = tables;
    }

    public int Count
    {
        get
        {

            return tables.Count;
        }

    }

    public string GetData(int row,string key)
    {

        return tables[row][heads.ToList().IndexOf(key)];

    }

    /// <summary>
    /// Cells are compared with ==, so matching is exact and case-sensitive; no match gives an empty
    /// list.
    /// </summary>
    public List<string[]> FindAll(string key,string value)
    {
        return tables.FindAll((row) =>
        {
            return row[heads.ToList().IndexOf(key)] == value;
        });
    }

    /// <summary>
    /// Returns the first matching row, or null when none matches.
    /// </summary>
    public string[] Find(string key, string value)
    {
        return tables.Find((row) =>
        {
            return row[heads.ToList().IndexOf(key)] == value;
        });
    }

    public string[] Find(int index)
    {

        return tables[index];
    }


    /// <summary>
    /// Returns -1 when no row matches.
    /// </summary>
    public int IndexOf(string key, string value)
    {
        return tables.FindIndex((row) =>
        {
            return row[heads.ToList().IndexOf(key)] == value;
        });
    }

    /// <summary>
    /// The same strip as the readers use: U+FEFF and '\r' are removed.
    /// </summary>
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
}
