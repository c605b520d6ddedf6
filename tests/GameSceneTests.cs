/*
 * Plays the card-matching scene through the Play harness, entering it from the main scene. The
 * tests read each card's figure to find which cards share an outfit, then click pairs and check
 * souls, card faces, tints and the return to the main scene. The other tests cover the countdown
 * running out, the exit button, the back key and the store button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : Play
{
    static string Card(int index)
    {
        return "Canvas/cards/card" + index;
    }

    /// <summary>The cards grouped by the outfit that each one holds.</summary>
    static int[][] Pairs()
    {
        return Enumerable.Range(0, 16).GroupBy(card =>
        {
            Transform figure = At(Card(card) + "/0");
            // An outfit's key joins its parts in child order, '-' for a part of zero width and the
            // sprite name otherwise, so two cards group together only when every part matches.
            return string.Join(",", Enumerable.Range(0, figure.childCount).Select(i => figure.GetChild(i).GetComponent<Image>())
                .Select(image => image.rectTransform.sizeDelta.x == 0 ? "-" : image.sprite.name));
        }).Select(pair => pair.ToArray()).ToArray();
    }

    static void ToGame()
    {
        Click(Main + "gameButton");
        Wait(1);
        Assert.Equal("GameScene", SceneManager.sceneName);
    }

    [Fact]
    public void Cards_PairsGiveSouls_OwnOutfitTwo_AllPairsThreeMore_ThenBackToMain()
    {
        Launch();
        ToGame();
        Assert.Equal(LocalizationString.gameExplain, TextAt("Canvas/explainBack/explainText"));
        Assert.Equal(LocalizationString.confirm, TextAt("Canvas/explainBack/confirmButton/Text"));
        Wait(1);
        // Before the explanation is confirmed the countdown has not begun, so its text is empty or
        // null.
        Assert.Equal(string.Empty, TextAt("Canvas/timeText") ?? string.Empty);
        Click("Canvas/explainBack/confirmButton");
        Assert.False(Shown("Canvas/explainBack"));
        Wait(1);
        Assert.Equal("48", TextAt("Canvas/timeText"));

        int[][] pairs = Pairs();
        Assert.Equal(8, pairs.Length);
        Assert.All(pairs, pair => Assert.Equal(2, pair.Length));
        // Exactly one pair shows +2 on both cards, the pair dressed in the player's own outfit;
        // the other pairs give 1.
        Assert.Single(pairs, pair => TextAt(Card(pair[0]) + "/1") == "+2" && TextAt(Card(pair[1]) + "/1") == "+2");

        // A wrong pair turns back after a second.
        Click(Card(pairs[0][0]));
        Click(Card(pairs[1][0]));
        // A wrong pair stays face up at 0.5 seconds and is face down by 1.5, and the first card
        // becomes clickable again.
        Wait(0.5);
        Assert.Equal("cardFront", ImageAt(Card(pairs[1][0])).sprite.name);
        Assert.True(Shown(Card(pairs[1][0]) + "/0"));
        Wait(1);
        Assert.Equal("cardBack", ImageAt(Card(pairs[1][0])).sprite.name);
        Assert.False(Shown(Card(pairs[1][0]) + "/0"));
        Assert.True(At(Card(pairs[0][0])).GetComponent<Button>().enabled);
        Assert.Equal(100, Souls);

        // All eight pairs together give 9 souls, seven at 1 and the own pair at 2, and finishing
        // every pair adds 3: 100 + 9 + 3 = 112.
        int souls = 100;
        foreach (int[] pair in pairs.Take(7))
        {
            bool own = TextAt(Card(pair[0]) + "/1") == "+2";
            Click(Card(pair[0]));
            Click(Card(pair[1]));
            Wait(0.5);
            souls += own ? 2 : 1;
            Assert.Equal(souls, Souls);
            Assert.Equal(souls.ToString(), TextAt("Canvas/soulText"));
            Assert.True(Shown(Card(pair[1]) + "/1"));
            // Only the own pair's cards are tinted away from white.
            Assert.Equal(own, ImageAt(Card(pair[1])).color.Equals(Color.white) == false);
        }
        Click(Card(pairs[7][0]));
        Click(Card(pairs[7][1]));
        Assert.Equal(112, Souls);
        Assert.Equal("+3", TextAt(Card(pairs[0][0]) + "/1"));
        Wait(3);
        Assert.Equal("MainScene", SceneManager.sceneName);
        Assert.Equal("112", TextAt("Canvas/soulText"));
    }

    [Fact]
    public void Cards_TimeRunningOut_ExitButtonAndBackKeyReturnToMain()
    {
        Launch();
        ToGame();
        Click("Canvas/explainBack/confirmButton");
        // After 50.2 seconds the countdown shows 0, and 2.5 seconds more bring back the main
        // scene.
        Wait(50.2);
        Assert.Equal("0", TextAt("Canvas/timeText"));
        Wait(2.5);
        Assert.Equal("MainScene", SceneManager.sceneName);

        ToGame();
        Click("Canvas/exitButton");
        Wait(1);
        Assert.Equal("MainScene", SceneManager.sceneName);

        ToGame();
        Player.Run("key Escape");
        Wait(1);
        Assert.Equal("MainScene", SceneManager.sceneName);
        // Escape leaves the game scene without quitting the application.
        Assert.False(Application.isQuitting);
    }

    [Fact]
    public void Plus_AsksTheStoreToBuyAllItems()
    {
        Launch();
        ToGame();
        // Without payment the click saves nothing; once AppStore.paid is set, the same click saves
        // boughtAllItem as 1.
        Click("Canvas/plusButton");
        Assert.Equal(0, PlayerPrefs.GetInt("boughtAllItem"));
        AppStore.paid = true;
        Click("Canvas/plusButton");
        Assert.Equal(1, PlayerPrefs.GetInt("boughtAllItem"));
    }
}
