using System;
using System.Collections.Generic;

/// <summary>
/// Reads one table format: a header row, rows of cells, and cells that hold lists or objects.
/// </summary>
public interface ITableAnalystd
{
    void InitTable(string content);
    string[] GetTableTitle();
    List<string[]> GetTableContent();
    object Convert2List(Type type, string content);
    object Convert2Object(Type type, string content);
}
