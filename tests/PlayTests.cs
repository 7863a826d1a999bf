using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : GameTest
{
    [Fact]
    public void FirstStartBuildsLevelOneAndTheFirstTapOnlyClosesTheMenu()
    {
        StartGame(play: false);
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        var container = Object.FindObjectOfType<PlatformContainer>().transform;
        Assert.Equal(1 + 6 + 1, container.childCount);
        Assert.True(gm.MainMenu.activeSelf);
        Assert.Equal(3, BallIcons());

        Tap();
        Assert.False(gm.MainMenu.activeSelf);
        Assert.True(gm.InGame.activeSelf);
        Assert.Equal(8, container.childCount);
    }
}
