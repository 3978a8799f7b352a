/*
 * Loads each of the 25 stages from the menu in turn and checks that every one builds exactly one
 * player and at least one StageComplete, and that no exception is printed.
 */
using Play;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    [Fact]
    public void EveryStageBuildsWithItsPlayerAndADoor()
    {
        for (int stage = 1; stage <= 25; stage++)
        {
            Play(stage);
            Assert.Equal(stage, Data.GameData.CurStage);
            Assert.Single(Engine.FindAll<PlayerMove>());
            Assert.NotEmpty(Engine.FindAll<StageComplete>());
        }
        Assert.DoesNotContain("exception", output.ToString());
    }
}
