/*
 * Plays small boards built by the Board helper and typed commands, then checks the map grid,
 * player row X and column Y, block positions, sprites, printed sounds and analytics calls. Board
 * stacks the given rows on the floor, so the last row is map row 14 and each row's first character
 * is column 1. Timing cases hold keys and run the engine clock to see delayed reloads and stage
 * changes.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Reads the sprite name of a built map cell, so tests can check how walls, floor and
    /// background are themed.
    /// </summary>
    static string SpriteAt(int row, int column)
    {
        return MapCreate.instance.mapObj[row, column].GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void BuildTurnsTheMapIntoTheBoardThemedByStage()
    {
        // Four rows fill map rows 11 to 14, so '3' lands at (11,1), 'G' at (12,1) and the player
        // at (14,1).
        Play(7, "3.4.E", "GgS.T.k", "#######", "P.B^.D");
        Assert.Equal(new[] { 3, 2, 4 }, new[] { Map[11, 1], Map[11, 3], Map[11, 5] });
        Assert.Equal(new[] { 7, 1, 1, 5, 7 }, new[] { Map[12, 1], Map[12, 2], Map[12, 3], Map[12, 5], Map[12, 7] });
        Assert.Equal(new[] { 11, 5, 1, 1 }, new[] { Map[14, 1], Map[14, 3], Map[14, 4], Map[14, 6] });
        Assert.Equal(new[] { 1, 1, 2, 3, 1, 2 }, new[] { Engine.FindAll<StageComplete>().Count, Engine.FindAll<PlayerDie>().Count,
            Engine.FindAll<KaiGuan>().Count, Engine.FindAll<JiGuan>().Count, Engine.FindAll<HuangTu>().Count, MapCreate.instance.blocks.Count });
        // The Board codes give G, g and S the letter a and T and k the letter c, and group sizes
        // of two and one are expected.
        Assert.Equal(new[] { 2, 1 }, MapCreate.instance.targetKaiJi.Values.Select(gates => gates.Count).OrderDescending());
        Assert.Equal(new Vector3(-0.3f, 0f, -10f), Camera.main.transform.position);
        Assert.Equal(120f, Camera.main.fieldOfView);
        Assert.Equal("hongtu_002_02", MapCreate.instance.background.sprite.name);
        // Stage 7 is expected to use the _02 theme for the background, the corner wall and the '3'
        // tile at (11,1).
        Assert.Equal(new[] { "hongtu_002_02", "hongtu_001_02" }, new[] { SpriteAt(0, 0), SpriteAt(11, 1) });
        Assert.Matches("^background[12]_02$", SpriteAt(5, 5));
        Assert.Equal("jiguanzhuan_001", Engine.FindAll<JiGuan>()[0].GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void WalkStepsOneColumnFallsDownAnEmptyColumnAndStopsAtAWall()
    {
        // The player starts at (12,1) on a wall, and column 2 is open down to the floor, so one
        // step right ends at (14,2).
        Play(1, "P.", "#.", "#.#");
        Do("right");
        Assert.Equal((14, 2), (Player.X, Player.Y));
        // The old cell goes back to 1, and the new cell holds 11, the code Board writes for 'P'.
        Assert.Equal(new[] { 1, 11 }, new[] { Map[12, 1], Map[14, 2] });
        // The '#' at (14,3) blocks another step right.
        Do("d");
        Assert.Equal((14, 2), (Player.X, Player.Y));
    }

    [Fact]
    public void FlyRisesTwoRowsOrOneUnderACeilingAndLandsAgain()
    {
        Play(1, ".#", "..", "P.");
        Do("w");
        Assert.Equal((12, Data.PlayerStateType.Fly), (Player.X, Player.CurState));
        Do("up");
        Assert.Equal((14, Data.PlayerStateType.Idle), (Player.X, Player.CurState));
        // In column 2 the wall at (12,2) stops the rise after one row, at row 13.
        Do("d", "w");
        Assert.Equal((13, 11), (Player.X, Map[13, 2]));
        Assert.Equal(2, Printed("sound: jump"));
    }

    [Fact]
    public void FlyRisesOneRowIntoAnOpeningInTheTopWall()
    {
        // Fourteen rows put the player at (1,1) under the top wall, and opening (0,1) lets it fly
        // one row up into the gap.
        Play(1, "P", "#", "", "", "", "", "", "", "", "", "", "", "", "");
        Map[0, 1] = 1;
        Do("w");
        Assert.Equal((0, Data.PlayerStateType.Fly), (Player.X, Player.CurState));
    }

    [Fact]
    public void FlyingSidewaysSlidesUntilBlockedThenFalls()
    {
        Play(1, "....#", "#...", ".P..");
        // From (12,2) the slide right passes columns 3 and 4, stops at the wall in column 5 and
        // falls to the floor at (14,4).
        Do("w", "d");
        Assert.Equal((14, 4, Data.PlayerStateType.Idle), (Player.X, Player.Y, Player.CurState));
        Assert.Equal(11, Map[14, 4]);
        // Flying up and sliding left stops at column 1 beside the outer wall, and the '#' below at
        // (13,1) keeps the player on row 12.
        Do("w", "a");
        Assert.Equal((12, 1, 11), (Player.X, Player.Y, Map[12, 1]));
        Assert.Equal(2, Printed("sound: fly"));
    }

    [Fact]
    public void WalkingIntoABlockPushesItAndItFallsOverAGap()
    {
        Play(1, "PB..", "###.");
        var block = MapCreate.instance.blocks[0];
        Do("d");
        // The first push moves both one column along row 13; the next moves the block over the gap
        // at column 4, where it drops to row 14.
        Assert.Equal((13, 3, 13, 2), (block.Pos.x, block.Pos.y, Player.X, Player.Y));
        Do("d");
        Assert.Equal((14, 4), (block.Pos.x, block.Pos.y));
        Assert.Equal(new[] { 1, 5 }, new[] { Map[13, 4], Map[14, 4] });
    }

    [Fact]
    public void FlyingIntoABlockSlidesItIntoTheNextWhichBreaksEarthAndFalls()
    {
        // The player flies to (12,1) and slides right; the first block stops at column 5 beside
        // the second, the earth at (12,8) is broken, and the second block falls through the gap at
        // (13,7) to row 14.
        Play(1, "..B..B.E", ".#####.#", "P");
        var first = MapCreate.instance.blocks[0];
        var second = MapCreate.instance.blocks[1];
        Do("w", "d");
        Assert.Equal((12, 5, 14, 7), (first.Pos.x, first.Pos.y, second.Pos.x, second.Pos.y));
        Assert.Equal(new[] { 5, 5, 1 }, new[] { Map[12, 5], Map[14, 7], Map[12, 8] });
        Assert.Empty(Engine.FindAll<HuangTu>());
    }

    [Fact]
    public void BlocksFallWhenNothingIsUnderThem()
    {
        // The block starts at (11,3) above three empty rows and must be on the floor as soon as
        // the stage starts, with no command given.
        Play(1, "..B", "", "", "P");
        Assert.Equal((14, 3), (MapCreate.instance.blocks[0].Pos.x, MapCreate.instance.blocks[0].Pos.y));
        Assert.Equal(new[] { 1, 5 }, new[] { Map[11, 3], Map[14, 3] });
    }

    [Fact]
    public void FlyingIntoEarthBreaksIt()
    {
        // Rising to row 12 and moving right reaches the earth at column 3, which is cleared from
        // the map and the scene.
        Play(1, "..E", ".##", "P");
        Do("w", "d");
        Assert.Equal(1, Map[12, 3]);
        Assert.Empty(Engine.FindAll<HuangTu>());
        Assert.Equal(1, Printed("sound: destroyhuangtu"));
    }

    [Fact]
    public void StandingOnASwitchShutsTheGatesOfItsLetterOnly()
    {
        // The codes for switch 'S' at (14,2) and gates 'G' and 'g' share the letter a, while 'h'
        // and switch 's' use b.
        Play(1, "Ggh", "", "PS.s");
        var gates = Engine.FindAll<JiGuan>().Take(2);
        // Stepping onto 'S' shuts the two linked gates and leaves 'h' open; stepping off to column
        // 3 opens them again.
        Do("d");
        Assert.Equal(new[] { 7, 7, 1 }, new[] { Map[12, 1], Map[12, 2], Map[12, 3] });
        Assert.All(gates, gate => Assert.Equal("jiguanzhuan_001", gate.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(1, Printed("sound: open"));
        Do("d");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Map[12, 1], Map[12, 2], Map[12, 3] });
        Assert.All(gates, gate => Assert.Equal("jiguanzhuan_002", gate.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void SpikesKillThePlayerAndTheStageLoadsAgainHalfASecondLater()
    {
        Play(1, "P^");
        // Holding D for one step walks onto the spike; A is then held to show the dead player no
        // longer moves.
        Engine.Hold(KeyCode.D, true);
        Engine.Step();
        Engine.Hold(KeyCode.D, false);
        Engine.Hold(KeyCode.A, true);
        Engine.Run(0.3f);
        Engine.Hold(KeyCode.A, false);
        Assert.Equal((2, false), (Player.Y, Player.enabled));
        Assert.Equal(1, Printed("sound: bossdead"));
        Assert.Equal(1, Calls.Count(call => call == "StartLevel Level_1"));
        // There is still one start at 0.3 s after death and a second by 0.6 s, which pins the
        // reload near half a second.
        Engine.Run(0.3f);
        Assert.Equal(2, Calls.Count(call => call == "StartLevel Level_1"));
        Assert.Equal((1, true), (Player.Y, Player.enabled));
    }

    [Fact]
    public void TheDoorFinishesTheStageAndTheNextLoadsAboutASecondLater()
    {
        Board(2, "P");
        Play(1, "PD");
        Engine.Hold(KeyCode.D, true);
        Engine.Step();
        Engine.Hold(KeyCode.D, false);
        // The finish is recorded by 0.6 s and the next start by 1.0 s.
        Engine.Run(0.6f);
        Assert.Equal("FinishLevel Level_1", Calls.Last());
        Engine.Run(0.4f);
        Assert.Equal("StartLevel Level_2", Calls.Last());
        Assert.Equal((2, 2), (Data.GameData.Stage, Data.GameData.CurStage));
        // Choosing stage 1 and stepping right does not move the saved or current stage off 2.
        Do("stage 1", "d");
        Assert.Equal((2, 2), (Data.GameData.Stage, Data.GameData.CurStage));
    }

    [Fact]
    public void SavedProgressStopsAt25AndTheLastDoorLeadsToTheEndScene()
    {
        Board(25, "PD");
        Play(24, "PD");
        // Saved progress is set to 25 before stage 24 is finished and must stay at 25 afterwards.
        Data.GameData.Stage = 25;
        Do("d");
        Assert.Equal((25, 25), (Data.GameData.Stage, Data.GameData.CurStage));
        // The door on stage 25 reports that all stages are complete and loads scene 3, with the
        // current stage set to 1 and the saved progress kept at 25.
        Do("d");
        Assert.Equal("Event CompleteAllStage", Calls.Last());
        Assert.Equal((3, 1, 25), (Engine.scene, Data.GameData.CurStage, Data.GameData.Stage));
    }

    [Fact]
    public void RestartFailsTheStageAndLoadsItAgain()
    {
        Play(1, "P");
        var player = Player;
        Do("restart");
        Assert.Equal(new[] { "FailLevel Level_1", "StartLevel Level_1" }, Calls.Skip(Calls.Count - 2));
        // Unity's overloaded == reports the old player as destroyed after the reload.
        Assert.True(player == null);
    }

    [Fact]
    public void StageListOffersTheUnlockedStagesAndLoadsAnotherOne()
    {
        Board(1, "P");
        Play(3, "P");
        var list = UnityEngine.Object.FindObjectOfType<SelectStage>().GetComponent<Dropdown>();
        // There is one option per stage up to the saved stage 3, and the value 2 is the zero-based
        // index of stage 3.
        Assert.Equal(new[] { "第01关", "第02关", "第03关" }, list.options);
        Assert.Equal(2, list.value);
        Do("stage 1");
        // Picking another stage from the list logs the current one as failed before starting the
        // new one.
        Assert.Equal(new[] { "FailLevel Level_3", "StartLevel Level_1" }, Calls.Skip(Calls.Count - 2));
        int calls = Calls.Count;
        // Picking the current stage again, or stage 4 beyond the saved 3, adds no calls and stays
        // on stage 1.
        Do("stage 1", "stage 4");
        Assert.Equal((calls, 1), (Calls.Count, Data.GameData.CurStage));
    }

    [Fact]
    public void ThemeRepaintsWallsAndFloor()
    {
        Play(1, "3P");
        Do("theme 3");
        // Theme 3 changes the wall and the '3' tile at (14,1) to their _03 sprites.
        Assert.Equal(new[] { "hongtu_002_03", "hongtu_001_03" }, new[] { SpriteAt(0, 0), SpriteAt(14, 1) });
        Assert.Matches("^background[12]_03$", SpriteAt(5, 5));
    }

    [Fact]
    public void AgainOnTheEndSceneLoadsStageOne()
    {
        Board(1, "P");
        Host.Begin();
        Engine.Run(1);
        // Scene 3 is loaded directly and needs one step before it switches to landscape.
        SceneManager.LoadScene(3);
        Engine.Step();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Do("again");
        Assert.Equal((1, 2), (Data.GameData.CurStage, Engine.scene));
        Assert.Equal("StartLevel Level_1", Calls.Last());
    }
}
