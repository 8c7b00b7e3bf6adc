using System.Collections.Generic;
using Xunit;

// Rules of the members that issue 10 filled and that the battle and the board's result rest on.
public class RuleTests
{
    // A skill's action-event and VFX columns are id lists: CombatActor reads them through GetInts.
    [Fact]
    public void IdListsParseToTheirInts()
    {
        Assert.Equal(new List<int> { 3, 5, 8 }, "3, 5,8".GetInts(','));
        Assert.Empty("".GetInts(','));
    }

    // The board's result reads the dungeon's grade: a known grade is its rank, anything else NONE.
    [Fact]
    public void AGradeReadsAsItsDungeonRank()
    {
        Assert.Equal(SimulationDungeon.RANK_TYPE.S, "S".ToDungeonRank());
        Assert.Equal(SimulationDungeon.RANK_TYPE.NONE, "Z".ToDungeonRank());
    }
}
