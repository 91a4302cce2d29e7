using Xunit;

// The board's rules that play rests on, each on a shipped level that has that kind of cell.
public class RuleTests : GameTest
{
    [Fact]
    public void ArrowCellStopsAndTurnsTheShaman()
    {
        OpenLevel(11);
        Play(7, "l");
        Assert.Equal("......oo....o...##o.....o.....S....#", Board());
    }

    [Fact]
    public void CrossingLetsHimThroughOnceEachWay()
    {
        OpenLevel(20);
        Play(16, "dr");
        // After one crossing, cell 34 reads '-'; the move back left must still get through it.
        Assert.Equal('-', Board()[34]);
        Move("l");
        // On the 36-cell board, Substring(30) is the last six cells.
        Assert.Equal("Soooxo", Board().Substring(30));
    }

    [Fact]
    public void PortalTakesHimToTheOtherPortal()
    {
        OpenLevel(27);
        Play(19, "r");
        Assert.Equal("#oo...", Board().Substring(18, 6));
        Assert.Equal("....oS", Board().Substring(30));
    }
}
