/*
 * Runs the adoption scene from start to finish through the Play harness. Each test writes the
 * saved state into PlayerPrefs, launches the scene, clicks UI objects by their hierarchy paths,
 * and checks the texts, sprites, bar widths, visibility and saved keys that result. The helpers
 * write the per-slot key layout (adoptSlot, the slot number, then a field name). The scene reads
 * these keys at start and again whenever a popup opens, so several tests change keys between
 * clicks and expect the next popup to show the new values. Slot n draws its figures as c(2n) and
 * c(2n+1): a figure saved with rotate 180 takes the even one and rotate 0 the odd one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdoptSceneTests : Play
{
    /// <summary>
    /// Path prefix of the shared alert popup, which shows every confirmation and notice in these
    /// tests.
    /// </summary>
    const string Alert = "Canvas/alertPopup/";

    /// <summary>
    /// Writes the keys of a slot's own devil; without a name argument the name key stays absent.
    /// </summary>
    static void Adopted(int slot, int rotate, int like, string name = null)
    {
        PlayerPrefs.SetInt("adoptSlot" + slot + "rotate", rotate);
        PlayerPrefs.SetInt("adoptSlot" + slot + "like", like);
        if (name != null) PlayerPrefs.SetString("adoptSlot" + slot + "name", name);
    }

    /// <summary>
    /// Writes a slot's partner keys; the name key is namePartner, while the other two start with
    /// partner after the slot number.
    /// </summary>
    static void Partner(int slot, int rotate, int like, string name = null)
    {
        PlayerPrefs.SetInt("adoptSlot" + slot + "partnerRotate", rotate);
        PlayerPrefs.SetInt("adoptSlot" + slot + "partnerLike", like);
        if (name != null) PlayerPrefs.SetString("adoptSlot" + slot + "namePartner", name);
    }

    /// <summary>
    /// Starts a date for a slot that holds a lone devil. It goes through the raise popup, which a
    /// slot with a partner does not open (that slot opens the couple popup), and then accepts the
    /// alert.
    /// </summary>
    static void Date(int slot)
    {
        Click("Canvas/slot" + slot);
        Click("Canvas/raisePopup/dateButton");
        Click(Alert + "yesButton");
    }

    [Fact]
    public void Start_ShowsEachSlotsDevilAndPartnerFacingAsSaved()
    {
        PlayerPrefs.SetInt("souls", 1234);
        Adopted(2, 180, 10);
        PlayerPrefs.SetInt("adoptSlot2Top", 3);
        Partner(2, 0, 5);
        PlayerPrefs.SetInt("adoptSlot2partnerFace", 4);
        Adopted(0, 0, 0);
        Launch("AdoptScene");
        Assert.Equal("1234", TextAt("Canvas/soulText"));
        Assert.True(Shown("Canvas/c4"));
        Assert.Equal("Top3", ImageAt("Canvas/c4/Top").sprite.name);
        // Slot 2 never saved a Hair, so that part is drawn with zero width.
        Assert.Equal(0, ImageAt("Canvas/c4/Hair").rectTransform.sizeDelta.x);
        Assert.True(Shown("Canvas/c5"));
        Assert.Equal("Face4", ImageAt("Canvas/c5/Face").sprite.name);
        Assert.True(Shown("Canvas/c1"));
        // Slot 0's lone devil faces front (rotate 0), so only c1 shows for it.
        Assert.False(Shown("Canvas/c0"));
        Assert.False(Shown("Canvas/c2"));
    }

    [Fact]
    public void Adopt_TheCurrentOutfitForAThousandSoulsAndAName()
    {
        Launch();
        // Reversing the outfit in the main scene makes the adopted devil save rotate 180, checked
        // below, so it lands in c2.
        Click(Main + "reverseButton");
        PlayerPrefs.SetInt("souls", 2500);
        // 2500 souls cover the 1000-soul price with 1500 left; the second adoption below leaves
        // 500.
        Launch("AdoptScene");
        Click("Canvas/slot1");
        Assert.Equal(LocalizationString.adoptExplain, TextAt("Canvas/adoptPopup/text"));
        Assert.Equal("Top0", ImageAt("Canvas/adoptPopup/1/Top").sprite.name);
        Click("Canvas/adoptPopup/yesButton");
        Assert.True(Shown("Canvas/namePopup"));
        Assert.Equal(string.Empty, Player.Run("type Canvas/namePopup/input Lilith"));
        Click("Canvas/namePopup/confirmButton");
        Assert.False(Shown("Canvas/namePopup"));
        Assert.Equal(1500, Souls);
        Assert.Equal("1500", TextAt("Canvas/soulText"));
        Assert.Equal("Lilith", PlayerPrefs.GetString("adoptSlot1name"));
        Assert.Equal(180, PlayerPrefs.GetInt("adoptSlot1rotate"));
        Assert.Equal(0, PlayerPrefs.GetInt("adoptSlot1Top"));
        Assert.True(Shown("Canvas/c2"));

        // An empty name takes the placeholder.
        PlayerPrefs.SetInt("Top", 1);
        // Top was just changed from 0 to 1 so that this outfit differs from slot 1's devil; an
        // identical outfit would be refused as the same devil.
        Click("Canvas/slot2");
        Click("Canvas/adoptPopup/yesButton");
        // The input is empty again after the first adoption's name was typed, so confirming saves
        // the placeholder.
        Assert.Equal(string.Empty, At("Canvas/namePopup/input").GetComponent<UnityEngine.UI.InputField>().text);
        Click("Canvas/namePopup/confirmButton");
        Assert.Equal(LocalizationString.namePlaceholder, PlayerPrefs.GetString("adoptSlot2name"));
        Assert.Equal(500, Souls);
    }

    [Fact]
    public void Adopt_TooFewSoulsAndTheSameDevilGiveNotices()
    {
        Launch();
        PlayerPrefs.SetInt("souls", 1000);
        Adopted(0, 0, 0);
        // Copies the current outfit's first eleven categories into slot 0, with -1 for unsaved
        // ones, so the outfit being adopted matches slot 0's devil.
        foreach (string category in Categories.Take(11)) PlayerPrefs.SetInt("adoptSlot0" + category, PlayerPrefs.GetInt(category, -1));
        Launch("AdoptScene");
        // 1000 souls exactly meet the price, so only the match can raise the notice.
        Click("Canvas/slot1");
        Click("Canvas/adoptPopup/yesButton");
        Assert.Equal(LocalizationString.sameDevilExplain, TextAt(Alert + "text"));
        Assert.False(Shown("Canvas/namePopup"));
        Click(Alert + "confirmButton");

        // One soul short and with a new Top, adoption fails on souls alone: the adopt popup closes
        // and no slot 1 key is written.
        PlayerPrefs.SetInt("souls", 999);
        PlayerPrefs.SetInt("Top", 2);
        Click("Canvas/slot1");
        Click("Canvas/adoptPopup/yesButton");
        Assert.Equal(LocalizationString.adoptSoulLack, TextAt(Alert + "text"));
        Assert.False(Shown("Canvas/adoptPopup"));
        Assert.False(PlayerPrefs.HasKey("adoptSlot1rotate"));
        Assert.Equal(999, Souls);
    }

    [Fact]
    public void Raise_CostsLikePlusOneSouls_TooFewAndFullGiveNotices()
    {
        PlayerPrefs.SetInt("souls", 100);
        Adopted(0, 0, 40, "Devi");
        Launch("AdoptScene");
        Click("Canvas/slot0");
        // The like bar's width is 100 minus the like, so a like of 40 gives a width of 60.
        Assert.Equal("40/100", TextAt("Canvas/raisePopup/like/text"));
        Assert.Equal(60, ImageAt("Canvas/raisePopup/like/bar").rectTransform.sizeDelta.x);
        Assert.Equal("Devi", TextAt("Canvas/raisePopup/name"));
        // A raise costs the like plus one: from a like of 40 the price is 41, taking souls from
        // 100 to 59 and the like to 41.
        Click("Canvas/raisePopup/upButton");
        Assert.Equal(string.Format(LocalizationString.upExplain, 41), TextAt(Alert + "text"));
        Click(Alert + "yesButton");
        Assert.Equal(41, PlayerPrefs.GetInt("adoptSlot0like"));
        Assert.Equal(59, Souls);
        Assert.Equal("59", TextAt("Canvas/soulText"));
        Assert.Equal(string.Format(LocalizationString.upSuccessExplain, 41), TextAt(Alert + "text"));

        // 41 souls are one short of the next price of 42, so the like stays at 41.
        PlayerPrefs.SetInt("souls", 41);
        Click(Alert + "confirmButton");
        Click("Canvas/slot0");
        Click("Canvas/raisePopup/upButton");
        Click(Alert + "yesButton");
        Assert.Equal(LocalizationString.soulLack, TextAt(Alert + "text"));
        Assert.Equal(41, PlayerPrefs.GetInt("adoptSlot0like"));

        // At the maximum like of 100 the alert only informs and offers no yes button.
        PlayerPrefs.SetInt("adoptSlot0like", 100);
        Click(Alert + "confirmButton");
        Click("Canvas/slot0");
        Click("Canvas/raisePopup/upButton");
        Assert.Equal(LocalizationString.upMaxExplain, TextAt(Alert + "text"));
        Assert.False(Shown(Alert + "yesButton"));
    }

    [Fact]
    public void Date_ForAHundredSouls_TheCurtainOpensAndAWonPartnerIsNamed()
    {
        PlayerPrefs.SetInt("souls", 150);
        Adopted(0, 0, 100);
        Adopted(1, 0, 0);
        Launch("AdoptScene");
        Click("Canvas/slot0");
        // The date costs 100, so 150 souls fall to 50 once the alert is accepted.
        Click("Canvas/raisePopup/dateButton");
        Assert.Equal(LocalizationString.dateAlertExplain, TextAt(Alert + "text"));
        Click(Alert + "yesButton");
        Assert.Equal(50, Souls);
        // The curtain covers the result for about a second, and the yes button appears only after
        // it lifts, hence the wait of 1.1.
        Assert.True(Shown("Canvas/datePopup/curtainBack"));
        Assert.False(Shown("Canvas/datePopup/yesButton"));
        Assert.Equal("100/100", TextAt("Canvas/datePopup/like2"));
        // The partner's like varies from date to date, so it is read off the screen and later
        // compared with the saved key.
        int partnerLike = int.Parse(TextAt("Canvas/datePopup/like1").Split('/')[0]);
        Wait(1.1);
        Assert.False(Shown("Canvas/datePopup/curtainBack"));
        Assert.True(Shown("Canvas/datePopup/yesButton"));
        Click("Canvas/datePopup/yesButton");
        Assert.True(Shown("Canvas/namePopup"));
        // The won partner faces opposite the devil: the devil's rotate 0 gives the partner 180,
        // and so figure c0.
        Assert.Equal(180, PlayerPrefs.GetInt("adoptSlot0partnerRotate"));
        Assert.Equal(partnerLike, PlayerPrefs.GetInt("adoptSlot0partnerLike"));
        Assert.True(Shown("Canvas/c0"));
        Player.Run("type Canvas/namePopup/input Asmo");
        Click("Canvas/namePopup/confirmButton");
        Assert.Equal("Asmo", PlayerPrefs.GetString("adoptSlot0namePartner"));

        // With only 50 souls, slot 1's date fails on the price before the date popup opens, and
        // souls stay at 50.
        Date(1);
        Assert.Equal(LocalizationString.soulLack, TextAt(Alert + "text"));
        Assert.Equal(50, Souls);
        Assert.False(Shown("Canvas/datePopup"));
    }

    [Fact]
    public void Date_ATieWins_ALowerLikeIsRefused()
    {
        Adopted(0, 180, 50);
        Launch("AdoptScene");
        bool tie = false, refused = false;
        // Because the partner's like varies, dates repeat, up to 3000 times, until both a tie and
        // a refusal have been seen.
        for (int i = 0; i < 3000 && (tie && refused) == false; i++)
        {
            // Souls are topped up every round to pay for the 100-soul date.
            PlayerPrefs.SetInt("souls", 100);
            Date(0);
            // Facing away, the devil stands left and the partner right.
            Assert.Equal("50/100", TextAt("Canvas/datePopup/like1"));
            int partnerLike = int.Parse(TextAt("Canvas/datePopup/like2").Split('/')[0]);
            Wait(1.1);
            // A partner whose like is below the devil's 50 is declined with the no button, which
            // leaves the slot single for the next round.
            if (partnerLike < 50)
            {
                Click("Canvas/datePopup/noButton");
                continue;
            }
            Click("Canvas/datePopup/yesButton");
            // An equal like wins, and the partner is saved facing 0 because the devil faces 180.
            if (partnerLike == 50)
            {
                tie = true;
                Assert.Equal(0, PlayerPrefs.GetInt("adoptSlot0partnerRotate", -1));
                Click("Canvas/namePopup/confirmButton");
                // Deleting the partner's rotate key makes the slot single again, so the next Date
                // can go through the raise popup.
                PlayerPrefs.DeleteKey("adoptSlot0partnerRotate");
            }
            else
            {
                // A partner with a like above 50 refuses the date, and no partner key is written.
                refused = true;
                Assert.Equal(LocalizationString.dateFailExplain, TextAt(Alert + "text"));
                Assert.False(PlayerPrefs.HasKey("adoptSlot0partnerRotate"));
                Click(Alert + "confirmButton");
            }
        }
        Assert.True(tie && refused);
    }

    [Fact]
    public void Couple_ShowsBothDevilsLikesAndNames_WarningAndFullLove_BreakUp()
    {
        PlayerPrefs.SetInt("souls", 100);
        Adopted(0, 0, 100, "Devi");
        Partner(0, 180, 100, "Pat");
        Launch("AdoptScene");
        Click("Canvas/slot0");
        // With both likes at 100, the love mark shows, while the warning, the raise button and the
        // devil's like group 5 stay hidden.
        Assert.True(Shown("Canvas/couplePopup/love"));
        Assert.False(Shown("Canvas/couplePopup/alert"));
        Assert.False(Shown("Canvas/couplePopup/upButton"));
        Assert.False(Shown("Canvas/couplePopup/5"));

        PlayerPrefs.SetInt("adoptSlot0like", 40);
        PlayerPrefs.SetInt("adoptSlot0partnerLike", 60);
        Click("Canvas/couplePopup/closeButton");
        Click("Canvas/slot0");
        // Facing front, the devil takes the right side.
        Assert.Equal("40/100", TextAt("Canvas/couplePopup/5/text"));
        Assert.Equal(60, ImageAt("Canvas/couplePopup/5/bar").rectTransform.sizeDelta.x);
        Assert.Equal("60/100", TextAt("Canvas/couplePopup/4/text"));
        Assert.Equal("Devi", TextAt("Canvas/couplePopup/name2"));
        Assert.Equal("Pat", TextAt("Canvas/couplePopup/name1"));
        // The devil's 40 is below the partner's 60, which brings up the warning in place of the
        // love mark.
        Assert.True(Shown("Canvas/couplePopup/alert"));
        Assert.False(Shown("Canvas/couplePopup/love"));
        // The couple view raises the devil's like the same way as the raise popup, here from 40 to
        // 41.
        Click("Canvas/couplePopup/upButton");
        Click(Alert + "yesButton");
        Assert.Equal(41, PlayerPrefs.GetInt("adoptSlot0like"));

        PlayerPrefs.SetInt("adoptSlot0like", 70);
        PlayerPrefs.SetInt("adoptSlot0canBreak", 1);
        Click(Alert + "confirmButton");
        Click("Canvas/slot0");
        // Now the devil's 70 is above the partner's 60: no warning shows, and opening the view
        // deletes the canBreak key.
        Assert.False(Shown("Canvas/couplePopup/alert"));
        Assert.False(PlayerPrefs.HasKey("adoptSlot0canBreak"));

        Click("Canvas/couplePopup/breakButton");
        Assert.Equal(LocalizationString.partnerBreakExplain, TextAt(Alert + "text"));
        // Breaking up deletes the partner's rotate key and hides its figure c0, while the devil
        // stays in c1.
        Click(Alert + "yesButton");
        Assert.False(PlayerPrefs.HasKey("adoptSlot0partnerRotate"));
        Assert.False(Shown("Canvas/c0"));
        Assert.True(Shown("Canvas/c1"));
    }

    [Fact]
    public void Delete_FromTheRaiseAndTheCoupleView()
    {
        Adopted(0, 0, 0);
        Adopted(1, 180, 0);
        Partner(1, 0, 0);
        Launch("AdoptScene");
        Click("Canvas/slot0");
        Click("Canvas/raisePopup/deleteButton");
        Assert.Equal(LocalizationString.deleteExplain, TextAt(Alert + "text"));
        // Deleting the lone devil clears its keys and hides its figure c1; clicking the empty slot
        // then offers adoption again.
        Click(Alert + "yesButton");
        Assert.False(PlayerPrefs.HasKey("adoptSlot0rotate"));
        Assert.False(Shown("Canvas/c1"));
        Click("Canvas/slot0");
        Assert.True(Shown("Canvas/adoptPopup"));
        Click("Canvas/adoptPopup/noButton");

        Click("Canvas/slot1");
        Click("Canvas/couplePopup/deleteButton");
        // From the couple view, deleting removes both devils: their rotate keys and their figures
        // c2 and c3.
        Click(Alert + "yesButton");
        Assert.False(PlayerPrefs.HasKey("adoptSlot1rotate"));
        Assert.False(PlayerPrefs.HasKey("adoptSlot1partnerRotate"));
        Assert.False(Shown("Canvas/c2"));
        Assert.False(Shown("Canvas/c3"));
    }

    [Fact]
    public void Ads_GiveThirtySoulsTwelveADay()
    {
        PlayerPrefs.SetInt("souls", 5);
        Launch("AdoptScene");
        // Each ad adds 30 souls (5 becomes 35) and raises adsCount by one.
        Click("Canvas/adsButton");
        Assert.Equal(35, Souls);
        Assert.Equal("35", TextAt("Canvas/soulText"));
        Assert.Equal(LocalizationString.soulGain30, TextAt(Alert + "text"));
        Assert.Equal(1, PlayerPrefs.GetInt("adsCount"));

        // Once adsCount reaches 12, the button gives the limit notice and no souls.
        PlayerPrefs.SetInt("adsCount", 12);
        Click(Alert + "confirmButton");
        Click("Canvas/adsButton");
        Assert.Equal(LocalizationString.adLimit, TextAt(Alert + "text"));
        Assert.Equal(35, Souls);
    }

    [Fact]
    public void Exit_ButtonAndBackKeyReturnToMain()
    {
        Launch("AdoptScene");
        Click("Canvas/exitButton");
        // The scene change takes effect only after a wait; the Escape key below does the same as
        // the exit button.
        Wait(1);
        Assert.Equal("MainScene", SceneManager.sceneName);
        Launch("AdoptScene");
        Player.Run("key Escape");
        Wait(1);
        Assert.Equal("MainScene", SceneManager.sceneName);
    }
}
