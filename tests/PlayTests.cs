/*
 * Drives whole levels through the GameTest helpers and checks what the player meets: the rings and
 * pieces built for a level, how taps spend balls, break rings and score, when a run ends or a
 * level completes, and what survives in PlayerPrefs. Each test starts a fresh scene from the
 * progress it saves first, then advances it with taps, button clicks, key presses and Engine
 * frames. The asserts then read GameManager fields, the PlatformContainer's children and the saved
 * prefs. The theories check how ring count, danger pieces, balls, colours and turning speed change
 * with the level.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : GameTest
{
    /// <summary>
    /// Each level's pieces are children of this one transform, so child counts and child indices
    /// below are read from here.
    /// </summary>
    static Transform Container => Object.FindObjectOfType<PlatformContainer>().transform;
    static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);

    [Fact]
    public void FirstStartBuildsLevelOneColoursItAndTheFirstTapOnlyClosesTheMenu()
    {
        StartGame(play: false);
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        // Level 1 builds six rings plus one child before them and one after: 1 + 6 + 1 = 8.
        Assert.Equal(1 + 6 + 1, Container.childCount);
        Assert.Equal(gm.OuterPlatformColor[0], Tagged("FirstPlatform").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(gm.BGColor[0], Camera.main.backgroundColor);
        Assert.True(gm.MainMenu.activeSelf);
        // Level 1 starts with three balls, the lowest band in
        // BallSetGivesMoreBallsEveryFiveLevels.
        Assert.Equal(3, BallIcons());
        float y = Tagged("Player").transform.position.y;
        Engine.Run(0.3f);
        // The ball already bounces while the main menu is open, before any tap.
        Assert.True(Tagged("Player").transform.position.y > y + 0.5f, "the ball bounces");

        Tap();
        Assert.False(gm.MainMenu.activeSelf);
        Assert.True(gm.InGame.activeSelf);
        // Closing the menu breaks nothing: the container still holds 8 children.
        Assert.Equal(8, Container.childCount);
    }

    [Fact]
    public void TapOnASafePieceUsesABallAndTurnsItIntoADangerPieceWhileTheRingsStop()
    {
        StartGame();
        TapOn("FirstPlatform");
        var ring = Container.GetChild(0);
        Assert.Equal("PlatformOut", UnderBall().tag);
        var piece = UnderBall();
        // Engine.Tap and single frames, not the Tap helper, so the pause shows frame by frame: the
        // ring holds still over one frame, then turns again within 0.1 s.
        Engine.Tap();
        Engine.Frame();
        var turn = ring.rotation;
        Engine.Frame();
        Assert.Equal(turn, ring.rotation);
        Engine.Run(0.1f);
        Assert.NotEqual(turn, ring.rotation);
        // One of level 1's three balls is spent.
        Assert.Equal(2, BallIcons());
        Assert.Equal("PlatformIn", piece.tag);
        Assert.True(piece.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void TheLastBallBreaksTheRingScoresTheLevelAndRefillsTheBalls()
    {
        StartGame(7);
        TapOn("FirstPlatform");
        Assert.Equal(0, ScoreManager._ScoreInstance.Score);
        Assert.Equal(10 + 1, Container.childCount);
        for (int tap = 0; tap < 4; tap++) TapOn("PlatformOut");
        // The fourth ball breaks the ring, and the balls refill to 4 rather than staying at 0.
        Assert.Equal(4, BallIcons());
        Assert.Equal(4, gm.NosOfBall);
        // A broken ring scores the level number: 7 here, while each of level 1's six rings scores
        // 1 and gives the high score of 6 in
        // BreakingTheLastRingCompletesTheLevelAndNextKeepsTheScore.
        Assert.Equal(7, ScoreManager._ScoreInstance.Score);
        Assert.Equal("7", gm.scoreTxt.text);
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "+ 7");
        Assert.Equal(1, gm.desPlat);
        Assert.True(gm.progressSlider.value > 0);
        // The broken ring leaves the container: 11 children become 10.
        Assert.Equal(10, Container.childCount);
    }

    [Fact]
    public void ADangerPieceEndsTheRunWithThePercentComplete()
    {
        StartGame();
        BreakRings(2);
        TapOn("PlatformIn");
        Assert.True(gm.GamOver.activeSelf);
        Assert.True(gm.ReviveBTN.activeInHierarchy);
        Assert.False(gm.InGame.activeSelf);
        // Two of level 1's six rings broken is 33.3 %, shown as a whole 33.
        Assert.Equal("33 % Complete", gm.compPercent.text);
        Assert.NotNull(Tagged("Respawn"));
        Assert.Null(Tagged("Player"));
        // Game over saves no high score, although the two broken rings scored 2.
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void BreakingTheLastRingCompletesTheLevelAndNextKeepsTheScore()
    {
        // A saved 3 is below the 6 that level 1's six rings score, so it gets overwritten.
        PlayerPrefs.SetInt("HighScore", 3);
        StartGame();
        BreakRings(6);
        Assert.True(gm.LevComp.activeSelf);
        Assert.Equal(6, PlayerPrefs.GetInt("HighScore"));
        Tap();
        Assert.Equal(6, gm.desPlat);

        Click("Next");
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        // Level 2 builds seven rings, one more than level 1, and the score of 6 carries over.
        Assert.Equal(1 + 7 + 1, Container.childCount);
        Assert.Equal(3, BallIcons());
        Assert.Equal("6", gm.scoreTxt.text);
        Assert.Equal("HIGH SCORE : 6", gm.highScoreTxt.text);
    }

    [Fact]
    public void AScoreBelowTheHighScoreIsNotSaved()
    {
        PlayerPrefs.SetInt("HighScore", 50);
        StartGame();
        // LevelComplete is called directly with a score of 0, under the saved 50.
        CompleteLevel();
        Assert.True(gm.LevComp.activeSelf);
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void RestartFromGameOverBuildsTheSameLevelWithScoreZero()
    {
        StartGame(3);
        BreakRings(2);
        TapOn("PlatformIn");
        Click("Restart");
        Assert.Equal(0, ScoreManager._ScoreInstance.Score);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        // Level 3 builds eight rings; the restart keeps the level but zeroes the score and reopens
        // the main menu.
        Assert.Equal(1 + 8 + 1, Container.childCount);
        Assert.True(gm.MainMenu.activeSelf);
        Assert.Equal("0", gm.scoreTxt.text);
    }

    [Fact]
    public void SplashesAndRingBreakParticlesGoAwayByThemselves()
    {
        StartGame();
        BreakRings(1);
        var splashes = Object.FindObjectsOfType<SplashDestroy>();
        var particles = Object.FindObjectsOfType<CFX_AutoDestructShuriken>();
        Assert.NotEmpty(splashes);
        Assert.NotEmpty(particles);
        // Two seconds is past the one second the ParticleSystem stub keeps its particles alive.
        Engine.Run(2);
        // == uses Object's overload, under which a destroyed object equals null; the references
        // themselves are not null, so Assert.Null would fail.
        Assert.All(splashes, s => Assert.True(s == null));
        Assert.All(particles, p => Assert.True(p == null));
    }

    [Fact]
    public void SpaceAndAKeysDuringPlayNeitherEraseProgressNorCompleteTheLevel()
    {
        StartGame(4);
        Key(KeyCode.A);
        Key(KeyCode.Space);
        Assert.False(gm.LevComp.activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("GamePlayed"));
    }

    [Fact]
    public void ProgressSurvivesARestartOfTheProgram()
    {
        PlayerPrefs.SetInt("HighScore", 40);
        StartGame(9);
        CompleteLevel();
        Click("Next");
        // The prefs file stays on disk across Engine.Reset, so the next StartGame must read the
        // saved level 10 and the high score of 40 back from it.
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Engine.Reset();
        StartGame(play: false);
        Assert.Equal("10", gm.currentLevel.text);
        Assert.Equal("HIGH SCORE : 40", gm.highScoreTxt.text);
    }

    /// <summary>Danger pieces per ring: one more for each of the tier's thresholds that the ring's index passes.</summary>
    [Theory]
    [InlineData(1, 6, new[] { 6f, 5, 4 })]
    [InlineData(6, 10, new[] { 6f, 5, 4, 3 })]
    [InlineData(11, 10, new[] { 6f, 5, 4, 3, 2 })]
    [InlineData(16, 10, new[] { 6f, 5, 4, 3, 2, 1.75f })]
    [InlineData(21, 10, new[] { 6f, 5, 4, 3, 2, 1.75f, 1.5f })]
    [InlineData(26, 10, new[] { 6f, 5, 4, 3, 2, 1.75f, 1.5f, 1.25f })]
    public void GeneratePlatBuildsTheTiersRingsAndDangerPieces(int level, int rings, float[] thresholds)
    {
        StartGame(level, play: false);
        Assert.Equal(rings, gm.noOfPlat);
        Assert.Equal(rings + 2, Container.childCount);
        for (int i = 0; i < rings; i++)
        {
            // Rings start at child 1 of the container.
            var ring = Container.GetChild(i + 1);
            // Only children 1 to 16 of a ring are counted as pieces; child 0 is left out.
            var danger = Enumerable.Range(1, 16).Select(ring.GetChild).Where(p => p.tag == "PlatformIn").ToList();
            // Ring i gets one danger piece for each threshold t with i > floor(rings / t); at
            // level 1, thresholds 6, 5 and 4 all floor 6 / t to 1, so rings 0 and 1 get none and
            // rings 2 to 5 get three each.
            Assert.Equal(thresholds.Count(t => i > Mathf.FloorToInt(rings / t)), danger.Count);
            Assert.All(danger, p => Assert.True(p.GetComponent<MeshRenderer>().enabled));
        }
    }

    [Theory]
    [InlineData(5, 3)]
    [InlineData(6, 4)]
    [InlineData(15, 5)]
    [InlineData(16, 6)]
    [InlineData(21, 7)]
    public void BallSetGivesMoreBallsEveryFiveLevels(int level, int balls)
    {
        StartGame(level, play: false);
        // Levels 1 to 5 give 3 balls and each later band of five adds one: level 6 gives 4, 16
        // gives 6, 21 gives 7.
        Assert.Equal(balls, gm.NosOfBall);
        Assert.Equal(balls, BallIcons());
    }

    [Fact]
    public void ColoursRepeatEveryTwentyLevels()
    {
        StartGame(23, play: false);
        // Level 1 uses colour index 0, and level 23 uses index 2, matching (23 − 1) mod 20 = 2;
        // the ball and OutCol take the inner colour.
        Assert.Equal(gm.BGColor[2], Camera.main.backgroundColor);
        Assert.Equal(gm.InnerPlatformColor[2], Tagged("Player").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(gm.InnerPlatformColor[2], gm.OutCol);
    }

    /// <summary>Degrees a ring turns in one frame.</summary>
    [Theory]
    [InlineData(3, 1, 2)]
    [InlineData(12, 1, 3)]
    [InlineData(30, 1, 4)]
    [InlineData(31, 0.5f, 4)]
    public void RingsTurnWithinTheirLevelsSpeedBand(int level, float min, float max)
    {
        StartGame(level, play: false);
        // Every child of the container is checked, not only the rings.
        var before = Enumerable.Range(0, Container.childCount).Select(i => Container.GetChild(i).rotation).ToList();
        Engine.Frame();
        for (int i = 0; i < before.Count; i++)
        {
            var step = Quaternion.Inverse(before[i]) * Container.GetChild(i).rotation;
            // A unit quaternion turning θ has w = cos(θ / 2), so θ = 2·acos(|w|); |w| counts q and
            // −q as one turn, and Math.Min stops rounding just above 1 from making acos return
            // NaN. A 3° step has w ≈ 0.99966.
            float degrees = 2 * MathF.Acos(Math.Min(1, Math.Abs(step.w))) / Mathf.Deg2Rad;
            // 0.01° of slack absorbs float rounding at the ends of the band.
            Assert.InRange(degrees, min - 0.01f, max + 0.01f);
        }
    }
}
