/*
 * Checks the table loaders. ChartManager gives texts by ID from the shipped table, and
 * TableFileReader turns CSV rows into objects of the classes declared here, including nested lists
 * and objects. SheetData looks rows up by column header. Item, Point and Broken only give the
 * reader field names and types to fill.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

/// <summary>
/// Fields are filled from the columns with matching names, as the Sword row shows. Lists, nested
/// lists and Point show the reader building collections and objects from one cell.
/// </summary>
public class Item
{
    public int id;
    public string name;
    public string note;
    public List<int> tags;
    public Point pos;
    public List<Point> path;
    public List<List<int>> grid;
    public float weight;
}

public class Point
{
    public int x;
    public int y;
}

/// <summary>
/// Read from a table with a malformed row, where only the row before it is returned.
/// </summary>
public class Broken
{
    public int id;
    public string name;
}

public class TableTests
{
    [Fact]
    public void ShippedTextTableGivesTheGameOverAndVideoTexts()
    {
        ChartManager.Instance.InitTables();

        Assert.Equal("Game over! Tap OK to play again.", ChartManager.Instance.GetTextByID("10017"));
        Assert.Equal("The video could not be shown - please try again later.", ChartManager.Instance.GetTextByID("10011"));
        // An unknown ID gives an empty string rather than null.
        Assert.Equal(string.Empty, ChartManager.Instance.GetTextByID("99999"));
    }

    [Fact]
    public void CsvRowsBecomeBeansWithNestedListsAndObjects()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal separator, so reading 1.5 under it checks
        // that weight is parsed independently of the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        List<Item> items = TableFileReader.Instance.LoadToBean<Item>();
        CultureInfo.CurrentCulture = culture;

        Assert.Equal(3, items.Count);
        Item sword = items[0];
        Assert.Equal(1, sword.id);
        Assert.Equal("Sword", sword.name);
        Assert.Equal(new[] { 1, 2 }, sword.tags);
        Assert.Equal(3, sword.pos.x);
        Assert.Equal(4, sword.pos.y);
        Assert.Equal(new[] { 5, 7 }, sword.path.ConvertAll(p => p.x));
        Assert.Equal(new[] { 6, 8 }, sword.path.ConvertAll(p => p.y));
        Assert.Equal(new[] { 2, 3 }, sword.grid[1]);
        // A braced value in a string field is kept as written, not split.
        Assert.Equal("{hard,heavy}", items[1].note);
        Assert.Empty(items[1].tags);
        Assert.Empty(items[1].path);
        Assert.Equal("light", items[2].note);
        Assert.Equal(4, items[2].grid[0][0]);
        Assert.Equal(1.5f, sword.weight);
    }

    [Fact]
    public void AMalformedRowEndsTheTableAndAMissingTableGivesNull()
    {
        List<Broken> rows = TableFileReader.Instance.LoadToBean<Broken>();
        Assert.Single(rows);
        Assert.Equal("a", rows[0].name);
        // A table name with no file gives null rather than an empty list.
        Assert.Null(TableFileReader.Instance.LoadToBean<Broken>("Missing"));
    }

    [Fact]
    public void SheetDataFindsRowsByHeader()
    {
        SheetData sheet = TableFileReader.Instance.LoadToSheetData("Item");

        Assert.Equal(3, sheet.Count);
        Assert.Equal("Sword", sheet.GetData(0, "name"));
        // Find returns the whole row, whose second cell is the name, or null when no row matches.
        Assert.Equal("Shield", sheet.Find("id", "2")[1]);
        Assert.Equal(2, sheet.IndexOf("name", "Bow"));
        Assert.Single(sheet.FindAll("note", "light"));
        Assert.Null(sheet.Find("id", "9"));
        // Matching is by exact, case-sensitive value: "bow" does not find "Bow".
        Assert.Equal(-1, sheet.IndexOf("name", "bow"));
    }
}
