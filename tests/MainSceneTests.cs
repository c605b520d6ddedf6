/*
 * Plays the main dress-up scene through clicks, waits and key presses, then checks the UI and the
 * saved PlayerPrefs keys after each step. The Play constructor clears the saves before each test,
 * so the first Launch in a test acts as a first run. A second Launch without Reset keeps the saves
 * and acts as a later run. The tests cover first-run defaults, dressing up, the soul refill
 * countdown, box, ad and purchase unlocks, outfit slots, scene changes and the daily partner
 * update.
 */
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests : Play
{
    [Fact]
    public void Start_FirstLaunchSavesOutfitUnlocksSoulsAndTextsInTheMachineLanguage()
    {
        // The UI culture is process-wide, so the finally block restores it even when an assertion
        // fails, and later tests keep the culture they started with.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Launch();
            Assert.Equal(700, Screen.width);
            Assert.Equal(1200, Screen.height);
            // A first run starts with 100 souls, a full tap screen of 50 and only slot 1 owned.
            Assert.Equal("100", TextAt("Canvas/soulText"));
            Assert.Equal(50, PlayerPrefs.GetInt("soulsToTap"));
            Assert.Equal(1, PlayerPrefs.GetInt("isSoulFull"));
            Assert.Equal(1, PlayerPrefs.GetInt("hasSlot1"));
            Assert.Equal(0, PlayerPrefs.GetInt("hasSlot2"));
            // Top 0 is worn from the start, while Hand is never saved. The -1 default tells a
            // missing key apart from the 0 that GetInt would otherwise return.
            Assert.Equal(0, PlayerPrefs.GetInt("Top"));
            Assert.Equal(-1, PlayerPrefs.GetInt("Hand", -1));
            // Hand and Back: the first two items; every other category: the first four.
            Assert.Equal(1, PlayerPrefs.GetInt("Hand1"));
            Assert.Equal(0, PlayerPrefs.GetInt("Hand2"));
            Assert.Equal(1, PlayerPrefs.GetInt("Wing3"));
            Assert.Equal(0, PlayerPrefs.GetInt("Wing4"));
            Assert.Equal(0, PlayerPrefs.GetInt("Back2"));
            // 44 = 2 for Hand + 2 for Back + 4 for each of the ten other categories, counted over
            // indices 0 to 5.
            Assert.Equal(44, Unlocked());
            Assert.Equal("Top0", ImageAt("Canvas/character/Top").sprite.name);
            Assert.True(Shown("Canvas/fadeImage"));
            Assert.Equal("Do you want to buy all items for $1", TextAt("Canvas/payBack/payText"));
            Assert.Equal("Yes", TextAt("Canvas/payBack/yesButton/yesText"));

            // Reset clears the saves, so the Korean launch is another first run and not a later
            // one.
            Reset();
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            Launch();
            Assert.Equal("네", TextAt("Canvas/payBack/yesButton/yesText"));
            Assert.Equal("입양", TextAt(Main + "adoptButton/Text"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void Start_KeepsSavedOutfitFacingAndUnlocksOnLaterLaunches()
    {
        // The next Launch skips Reset, so it reads these saves as a later run instead of writing
        // first-run defaults.
        Launch();
        Click(Main + "reverseButton");
        // These keys are set between launches and must survive: Top 3 is worn, and the extra Top5
        // unlock makes 44 + 1 = 45.
        PlayerPrefs.SetInt("Top", 3);
        PlayerPrefs.SetInt("Top5", 1);
        Launch();
        Assert.Equal("Top3", ImageAt("Canvas/character/Top").sprite.name);
        Assert.Equal(45, Unlocked());
        Assert.Equal(180, At("Canvas/character").localRotation.y);
        // Souls stay at the saved 100; the later launch doesn't add the first-run amount again.
        Assert.Equal("100", TextAt("Canvas/soulText"));
    }

    [Fact]
    public void DressUp_ListsItemsWearsSavesClearsAndRepaintsTheBackground()
    {
        Launch();
        Click(Menus + "1");
        // Child 0 of the Top list is the clear button, so item n sits at child n + 1. Child 4 is
        // Topicon3, unlocked on the first run; child 5 (item 4) is locked with its button
        // disabled; child 6 (item 5) is drawn at half alpha.
        Transform items = At(Items);
        Assert.Equal(7, items.childCount);
        Assert.Equal("clear", items.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("Topicon3", items.GetChild(4).GetComponent<Image>().sprite.name);
        Assert.True(items.GetChild(4).GetComponent<Button>().enabled);
        Assert.False(items.GetChild(5).GetComponent<Button>().enabled);
        Assert.Equal(0.5f, items.GetChild(6).GetComponent<Image>().color.a);

        // Clicking child 2 wears item 1, which sets the size and position of the character's Top
        // image for that item.
        Click(Items + "/2");
        Image top = ImageAt("Canvas/character/Top");
        Assert.Equal("Top1", top.sprite.name);
        Assert.Equal(200, top.rectTransform.sizeDelta.x);
        Assert.Equal(-55, top.rectTransform.anchoredPosition.y);
        Assert.Equal(1, PlayerPrefs.GetInt("Top"));
        // The clear button hides the piece by shrinking its width to 0, and it saves -1 rather
        // than deleting the key.
        Click(Items + "/0");
        Assert.Equal(0, top.rectTransform.sizeDelta.x);
        Assert.Equal(-1, PlayerPrefs.GetInt("Top"));

        // Face, Skin and Back have no clear button.
        Click(Menus + "5");
        // Without a clear button the children start at item 0: six children, with child 0 being
        // Faceicon0.
        Assert.Equal(6, At(Items).childCount);
        Assert.Equal("Faceicon0", At(Items + "/0").GetComponent<Image>().sprite.name);
        // Menu 11 is Back, whose choice repaints mainBack instead of a piece on the character.
        Click(Menus + "11");
        Click(Items + "/1");
        Assert.Equal("Back1", ImageAt("Canvas/mainBack").sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Back"));
    }

    [Fact]
    public void Reverse_TurnsTheCharacterBothWaysAndSavesIt()
    {
        Launch();
        Click(Main + "reverseButton");
        // The character's local rotation y and the saved rotate key switch together between 180
        // and 0 on each click.
        Assert.Equal(180, At("Canvas/character").localRotation.y);
        Assert.Equal(180, PlayerPrefs.GetInt("rotate"));
        Click(Main + "reverseButton");
        Assert.Equal(0, At("Canvas/character").localRotation.y);
        Assert.Equal(0, PlayerPrefs.GetInt("rotate"));
    }

    [Fact]
    public void Hide_HidesAndShowsMenusAndButtons_AdoptionOnlyOnceUnlocked()
    {
        Launch();
        // Hiding turns off the menus, the item list and the slots, and a second click brings them
        // back.
        Click(Main + "hideButton");
        Assert.False(Shown(Main + "menusScroll"));
        Assert.False(Shown(Main + "itemsScroll"));
        Assert.False(Shown(Main + "slot3"));
        Click(Main + "hideButton");
        Assert.True(Shown(Main + "menusScroll"));
        Assert.True(Shown(Main + "boxButton"));
        // Showing again leaves the adopt button hidden until isAdoptAvailable is saved. After a
        // relaunch with it set, hide toggles it like the rest.
        Assert.False(Shown(Main + "adoptButton"));

        PlayerPrefs.SetInt("isAdoptAvailable", 1);
        Launch();
        Assert.True(Shown(Main + "adoptButton"));
        Click(Main + "hideButton");
        Assert.False(Shown(Main + "adoptButton"));
        Click(Main + "hideButton");
        Assert.True(Shown(Main + "adoptButton"));
    }

    [Fact]
    public void Souls_TappingAFreshScreenAddsASoulAndStartsTheCountdown()
    {
        Launch();
        // The tap screen holds one child per soul still to tap (50 on a first run), and the
        // countdown is hidden while full.
        Click(Main + "soulButton");
        Assert.Equal(50, At("Canvas/pointBack/soulsArea").childCount);
        Assert.False(Shown("Canvas/timeRemain"));
        // A tap adds the soul to souls, removes its child and lowers soulsToTap. Leaving full
        // starts the countdown, which shows 19 at once.
        Click("Canvas/pointBack/soulsArea/0");
        Assert.Equal("101", TextAt("Canvas/soulText"));
        Assert.Equal(101, Souls);
        Assert.Equal(49, PlayerPrefs.GetInt("soulsToTap"));
        Assert.Equal(49, At("Canvas/pointBack/soulsArea").childCount);
        Assert.True(Shown("Canvas/timeRemain"));
        Assert.Equal("19", TextAt("Canvas/timeRemain"));
        // A second tap doesn't restart the countdown.
        string started = PlayerPrefs.GetString("lastSoulTime");
        Click("Canvas/pointBack/soulsArea/0");
        Assert.Equal(started, PlayerPrefs.GetString("lastSoulTime"));
        // The back button returns to mainBack and hides the tap screen.
        Click("Canvas/pointBack/backButton");
        Assert.True(Shown("Canvas/mainBack"));
        Assert.False(Shown("Canvas/pointBack"));
    }

    /// <summary>A later launch whose countdown started that long ago.</summary>
    static void Refilling(int soulsToTap, double secondsAgo)
    {
        // With init at 1, Launch treats this as a later run, so the saves below are kept instead
        // of being replaced by first-run defaults.
        PlayerPrefs.SetInt("init", 1);
        PlayerPrefs.SetInt("isSoulFull", 0);
        PlayerPrefs.SetInt("soulsToTap", soulsToTap);
        // lastSoulTime is a DateTime tick count in 100 ns units; 41 seconds back is 410,000,000
        // ticks before now.
        PlayerPrefs.SetString("lastSoulTime", (DateTime.Now.Ticks - TimeSpan.FromSeconds(secondsAgo).Ticks).ToString());
        Launch();
    }

    [Fact]
    public void Souls_ComeBackEveryTwentySecondsUpToFifty()
    {
        // 41 seconds at one soul per 20 gives 2 souls with 1 second left over: 47 + 2 = 49.
        // Wait(0.2) lets the scene run and apply the refill.
        Refilling(47, 41);
        Wait(0.2);
        // Two whole intervals have passed: two souls, and the countdown goes on.
        Assert.Equal(49, PlayerPrefs.GetInt("soulsToTap"));
        Assert.Equal(0, PlayerPrefs.GetInt("isSoulFull"));
        Assert.True(Shown("Canvas/timeRemain"));

        // 200 seconds would be 10 souls, but the count stops at 50. Reaching it sets isSoulFull
        // and hides the countdown.
        Refilling(49, 200);
        Wait(0.2);
        Assert.Equal(50, PlayerPrefs.GetInt("soulsToTap"));
        Assert.Equal(1, PlayerPrefs.GetInt("isSoulFull"));
        Assert.False(Shown("Canvas/timeRemain"));
    }

    [Fact]
    public void Souls_ComeBackWhileTheTappingScreenIsOpen()
    {
        // 18.8 seconds ago leaves 1.2 seconds of the first interval, and souls start at 0 because
        // Refilling saves none.
        Refilling(10, 18.8);
        Click(Main + "soulButton");
        Assert.Equal(10, At("Canvas/pointBack/soulsArea").childCount);
        // Thread.Sleep moves the wall clock that lastSoulTime is measured against: 18.8 + 1.5 =
        // 20.3 seconds crosses the 20-second mark. Wait then runs the scene, so the open screen
        // gains an eleventh soul.
        Thread.Sleep(1500);
        Wait(0.1);
        Assert.Equal(11, At("Canvas/pointBack/soulsArea").childCount);
        // The new soul is child 10, and tapping it makes souls 0 + 1 = 1.
        Click("Canvas/pointBack/soulsArea/10");
        Assert.Equal(1, Souls);
    }

    [Fact]
    public void Box_UnlocksARandomItemForThirtySoulsAndShowsItAfterASecond()
    {
        Launch();
        // A box costs 30 souls (100 - 30 = 70) and unlocks one locked item (44 + 1 = 45).
        Click(Main + "boxButton");
        Assert.Equal(70, Souls);
        Assert.Equal("70", TextAt("Canvas/soulText"));
        Assert.Equal(45, Unlocked());
        // The closet shows first, and the won item replaces it after one second.
        Assert.True(Shown("Canvas/gachaBack/gachaCloset"));
        Assert.False(Shown("Canvas/gachaBack/gachaItem"));
        Wait(1);
        Assert.False(Shown("Canvas/gachaBack/gachaCloset"));
        Assert.True(Shown("Canvas/gachaBack/gachaItem"));
        // Trimming trailing digits 0 to 5 from the sprite name leaves a name ending in icon,
        // whichever category and index were drawn.
        Assert.EndsWith("icon", ImageAt("Canvas/gachaBack/gachaItem").sprite.name.TrimEnd('0', '1', '2', '3', '4', '5'));
        Click("Canvas/gachaBack/gachaConfirm");
        Assert.False(Shown("Canvas/gachaBack"));
    }

    [Fact]
    public void Box_TooFewSoulsGivesTheNotice_EverythingUnlockedShowsARandomOutfitAndUnlocksAdoption()
    {
        Launch();
        // 29 is one below the price of 30, so nothing is charged or unlocked and the moreSoul
        // notice shows.
        PlayerPrefs.SetInt("souls", 29);
        Click(Main + "boxButton");
        Assert.Equal(29, Souls);
        Assert.Equal(44, Unlocked());
        Assert.Equal(LocalizationString.moreSoul, TextAt("Canvas/gachaBack/gachaText"));
        Assert.True(Shown("Canvas/gachaBack/gachaConfirm"));

        // With all six items of every category unlocked there is nothing left to draw. The box
        // then charges nothing, opens randomBack with a confirm button but no slot buttons, and
        // saves isAdoptAvailable so the adopt button appears.
        UnlockAll();
        PlayerPrefs.SetInt("souls", 100);
        Click("Canvas/gachaBack/gachaConfirm");
        Click(Main + "boxButton");
        Assert.Equal(100, Souls);
        Assert.True(Shown("Canvas/randomBack/randomConfirm"));
        Assert.False(Shown("Canvas/randomBack/slotLeft"));
        Assert.Equal(LocalizationString.haveItem, TextAt("Canvas/randomBack/randomExplainText"));
        Assert.True(Shown(Main + "adoptButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("isAdoptAvailable"));
    }

    [Fact]
    public void Ads_UnlockAnItemForFreeAndCountTheAd()
    {
        Launch();
        // An ad gives the same closet-then-item unlock as the box without touching souls, and it
        // adds one to adsCount.
        Click(Main + "adsButton");
        Assert.Equal(45, Unlocked());
        Assert.Equal(100, Souls);
        Assert.Equal(1, PlayerPrefs.GetInt("adsCount"));
        Assert.True(Shown("Canvas/gachaBack/gachaCloset"));
        Wait(1);
        Assert.True(Shown("Canvas/gachaBack/gachaItem"));
    }

    [Fact]
    public void Ads_TwelveADay_ANewDayStartsTheCountAgain()
    {
        Launch();
        // Twelve ads already counted today reach the limit, so nothing is unlocked and the adLimit
        // notice shows.
        PlayerPrefs.SetString("adsDay", Today);
        PlayerPrefs.SetInt("adsCount", 12);
        Click(Main + "adsButton");
        Assert.Equal(44, Unlocked());
        Assert.Equal(LocalizationString.adLimit, TextAt("Canvas/gachaBack/gachaText"));

        // A stored day other than today resets the count: this ad unlocks an item, adsCount starts
        // again at 1 and adsDay becomes today.
        PlayerPrefs.SetString("adsDay", "01/01/2000");
        Click("Canvas/gachaBack/gachaConfirm");
        Click(Main + "adsButton");
        Assert.Equal(45, Unlocked());
        Assert.Equal(1, PlayerPrefs.GetInt("adsCount"));
        Assert.Equal(Today, PlayerPrefs.GetString("adsDay"));
    }

    [Fact]
    public void Pay_UnpaidStoreUnlocksNothing_PaidUnlocksEverythingAndAdoption()
    {
        Launch();
        Click(Main + "payButton");
        Assert.True(Shown("Canvas/payBack"));
        // While the store answers unpaid, yes only closes the purchase panel. Restore unlocks
        // nothing, spends no souls and keeps boughtAllItem at 0, and no closes the panel.
        Click("Canvas/payBack/yesButton");
        Assert.False(Shown("Canvas/payBack"));
        Click(Main + "payButton");
        Click("Canvas/payBack/restoreButton");
        Assert.Equal(44, Unlocked());
        Assert.Equal(100, Souls);
        Assert.Equal(0, PlayerPrefs.GetInt("boughtAllItem"));
        Assert.False(Shown(Main + "adoptButton"));
        Click(Main + "payButton");
        Click("Canvas/payBack/noButton");
        Assert.False(Shown("Canvas/payBack"));

        // A paid store makes yes unlock all 72 items (indices 0 to 5 in every category), save
        // boughtAllItem and enable adoption, all without spending souls.
        AppStore.paid = true;
        Click(Main + "payButton");
        Click("Canvas/payBack/yesButton");
        Assert.Equal(72, Unlocked());
        Assert.Equal(1, PlayerPrefs.GetInt("boughtAllItem"));
        Assert.True(Shown(Main + "adoptButton"));
        Assert.Equal(100, Souls);

        // Once everything is bought, the pay button shows the boughtItem notice in the box panel
        // instead of opening the purchase panel.
        Click(Main + "payButton");
        Assert.False(Shown("Canvas/payBack"));
        Assert.Equal(LocalizationString.boughtItem, TextAt("Canvas/gachaBack/gachaText"));
    }

    [Fact]
    public void Pay_RestoreWithAPaidStoreUnlocksEverything()
    {
        Launch();
        AppStore.paid = true;
        Click(Main + "payButton");
        // Restore with a paid store unlocks the same 72 items and saves isAdoptAvailable.
        Click("Canvas/payBack/restoreButton");
        Assert.Equal(72, Unlocked());
        Assert.Equal(1, PlayerPrefs.GetInt("isAdoptAvailable"));
    }

    [Fact]
    public void Slots_SaveAndLoadTheOutfit_SidesFollowTheFacing()
    {
        Launch();
        Click(Menus + "1");
        // Child 3 of the item list is Top2, worn before opening slot 1, which is owned from the
        // first run.
        Click(Items + "/3");
        Click(Main + "slot1");
        // The explain text is the slot string followed by the slot number, here 1; while facing
        // front, the right button saves and the left button loads.
        Assert.Equal(LocalizationString.slot + 1, TextAt("Canvas/randomBack/randomExplainText"));
        Assert.Equal(LocalizationString.save, TextAt("Canvas/randomBack/slotRight/slotRightText"));
        Assert.Equal(LocalizationString.load, TextAt("Canvas/randomBack/slotLeft/slotLeftText"));
        // Facing front: the slot stands left (still empty: Face and Skin only), the current outfit right.
        Assert.Equal(0, ImageAt("Canvas/randomBack/left/Top").rectTransform.sizeDelta.x);
        Assert.Equal("Face0", ImageAt("Canvas/randomBack/left/Face").sprite.name);
        Assert.Equal("Top2", ImageAt("Canvas/randomBack/right/Top").sprite.name);
        // Saving writes the worn Top under slot1Top and closes the panel.
        Click("Canvas/randomBack/slotRight");
        Assert.False(Shown("Canvas/randomBack"));
        Assert.Equal(2, PlayerPrefs.GetInt("slot1Top"));

        // Wearing Top0 and turning around before reopening swaps the sides: the slot's Top2 now
        // stands right, the current Top0 stands left, and the left button saves.
        Click(Items + "/1");
        Click(Main + "reverseButton");
        Click(Main + "slot1");
        Assert.Equal(LocalizationString.save, TextAt("Canvas/randomBack/slotLeft/slotLeftText"));
        Assert.Equal("Top2", ImageAt("Canvas/randomBack/right/Top").sprite.name);
        Assert.Equal("Top0", ImageAt("Canvas/randomBack/left/Top").sprite.name);
        // The right button now loads slot 1, which puts Top2 back on the character and into the
        // saved Top key.
        Click("Canvas/randomBack/slotRight");
        Assert.Equal(2, PlayerPrefs.GetInt("Top"));
        Assert.Equal("Top2", ImageAt("Canvas/character/Top").sprite.name);
        Assert.False(Shown("Canvas/randomBack"));
    }

    [Fact]
    public void Slots_NotBoughtCostsFiveHundredSouls()
    {
        Launch();
        // Slot 2 isn't owned on a first run. Its panel explains the price, and the right button
        // reads no and only closes the panel.
        Click(Main + "slot2");
        Assert.Equal(LocalizationString.slotExplain, TextAt("Canvas/randomBack/randomExplainText"));
        Assert.Equal(LocalizationString.no, TextAt("Canvas/randomBack/slotRight/slotRightText"));
        Click("Canvas/randomBack/slotRight");
        Assert.False(Shown("Canvas/randomBack"));

        // 499 souls are one short, so buying leaves hasSlot2 at 0 and shows slotSoulLack.
        PlayerPrefs.SetInt("souls", 499);
        Click(Main + "slot2");
        Click("Canvas/randomBack/slotLeft");
        Assert.Equal(0, PlayerPrefs.GetInt("hasSlot2"));
        Assert.Equal(LocalizationString.slotSoulLack, TextAt("Canvas/gachaBack/gachaText"));

        // Exactly 500 is enough: buying sets hasSlot2 and spends everything (500 - 500 = 0). Slot
        // 2 then opens as an owned slot with save on the right.
        PlayerPrefs.SetInt("souls", 500);
        Click("Canvas/gachaBack/gachaConfirm");
        Click(Main + "slot2");
        Click("Canvas/randomBack/slotLeft");
        Assert.Equal(1, PlayerPrefs.GetInt("hasSlot2"));
        Assert.Equal(0, Souls);
        Assert.Equal("0", TextAt("Canvas/soulText"));
        Click(Main + "slot2");
        Assert.Equal(LocalizationString.save, TextAt("Canvas/randomBack/slotRight/slotRightText"));
    }

    [Fact]
    public void Moves_ToTheCardGameAndToAdoptionAfterTheFade()
    {
        Launch();
        // The scene changes only after the one-second fade, so right after the click it is still
        // MainScene.
        Click(Main + "gameButton");
        Assert.Equal("MainScene", SceneManager.sceneName);
        Wait(1);
        Assert.Equal("GameScene", SceneManager.sceneName);

        // isAdoptAvailable must be saved before the launch so the adopt button is shown and can be
        // clicked.
        PlayerPrefs.SetInt("isAdoptAvailable", 1);
        Launch();
        Click(Main + "adoptButton");
        Wait(1);
        Assert.Equal("AdoptScene", SceneManager.sceneName);
    }

    [Fact]
    public void NewDay_PartnersLikeGrowsAndAPartnerLikedMoreTwoDaysRunningLeaves()
    {
        // An old playDay makes this launch a new day. Slot 0's partner likes less than the slot
        // does (10 < 14), and slot 1's partner starts at 99.
        PlayerPrefs.SetString("playDay", "01/01/2000");
        PlayerPrefs.SetInt("adoptSlot0partnerRotate", 180);
        PlayerPrefs.SetInt("adoptSlot0partnerLike", 10);
        PlayerPrefs.SetInt("adoptSlot0like", 14);
        PlayerPrefs.SetInt("adoptSlot1partnerRotate", 0);
        PlayerPrefs.SetInt("adoptSlot1partnerLike", 99);
        PlayerPrefs.SetInt("adoptSlot1like", 100);
        Launch();
        int like = PlayerPrefs.GetInt("adoptSlot0partnerLike");
        // The daily growth is 1 to 5, so 10 becomes 11 to 15, while 99 plus any growth stops at
        // 100.
        Assert.InRange(like, 11, 15);
        Assert.Equal(100, PlayerPrefs.GetInt("adoptSlot1partnerLike"));
        // canBreak is saved only when the partner's like passes the slot's like of 14, so the
        // check follows the random result.
        Assert.Equal(like > 14, PlayerPrefs.HasKey("adoptSlot0canBreak"));
        Assert.Equal(Today, PlayerPrefs.GetString("playDay"));

        // The same day again changes nothing.
        Launch();
        Assert.Equal(like, PlayerPrefs.GetInt("adoptSlot0partnerLike"));

        // On the next new day slot 0's partner likes more than the slot's 0 and was already
        // flagged, so its partnerRotate key is deleted.
        PlayerPrefs.SetInt("adoptSlot0like", 0);
        PlayerPrefs.SetInt("adoptSlot0canBreak", 1);
        PlayerPrefs.SetInt("adoptSlot1canBreak", 1);
        PlayerPrefs.SetString("playDay", "01/02/2000");
        Launch();
        Assert.False(PlayerPrefs.HasKey("adoptSlot0partnerRotate"));
        // Not liked more: the partner stays and the warning is cleared.
        Assert.True(PlayerPrefs.HasKey("adoptSlot1partnerRotate"));
        Assert.False(PlayerPrefs.HasKey("adoptSlot1canBreak"));
    }

    [Fact]
    public void BackKey_LeavesTheTappingScreenElseQuits()
    {
        Launch();
        Click(Main + "soulButton");
        // Escape first closes an open tap screen without quitting; with nothing open, it sets
        // Application.isQuitting.
        Player.Run("key Escape");
        Assert.False(Shown("Canvas/pointBack"));
        Assert.False(Application.isQuitting);
        Player.Run("key Escape");
        Assert.True(Application.isQuitting);
    }
}
