using Xunit;

public class TableTests
{
    [Fact]
    public void ShippedTextTableGivesTheGameOverAndVideoTexts()
    {
        ChartManager.Instance.InitTables();

        Assert.Equal("Game over! Tap OK to play again.", ChartManager.Instance.GetTextByID("10017"));
        Assert.Equal("The video could not be shown - please try again later.", ChartManager.Instance.GetTextByID("10011"));
        Assert.Equal(string.Empty, ChartManager.Instance.GetTextByID("99999"));
    }
}
