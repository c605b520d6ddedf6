using UnityEngine;

/// <summary>
/// The persistent object that every scene creates from its prefab and finds by the name "NoDestroy". It holds
/// the worn item sprites and where each one sits on the character, the card faces, and runs the rewarded ads
/// and the all-items purchase for whichever screen is loaded.
/// </summary>
public class NoDestroyScript : MonoBehaviour
{
    const string ALL_ITEMS_PRODUCT = "allitems";

    // Worn sprites, set on the prefab, in menuString order.
    public Sprite[] HandItems;
    public Sprite[] TopItems;
    public Sprite[] BottomItems;
    public Sprite[] HornItems;
    public Sprite[] HairItems;
    public Sprite[] FaceItems;
    public Sprite[] EyeItems;
    public Sprite[] ShoesItems;
    public Sprite[] LegItems;
    public Sprite[] SkinItems;
    public Sprite[] WingItems;
    public Sprite cardFront;
    public Sprite cardBack;

    // Anchored position of each item after SetNativeSize, one entry per item sprite.
    public PositionInfo[] handPositions = { new PositionInfo(-160, -40), new PositionInfo(-165, -35), new PositionInfo(-158, -50), new PositionInfo(-170, -45), new PositionInfo(-162, -30), new PositionInfo(-155, -55) };
    public PositionInfo[] topPositions = { new PositionInfo(0, -60), new PositionInfo(0, -55), new PositionInfo(2, -65), new PositionInfo(0, -50), new PositionInfo(-2, -62), new PositionInfo(0, -70) };
    public PositionInfo[] bottomPositions = { new PositionInfo(0, -200), new PositionInfo(0, -195), new PositionInfo(0, -210), new PositionInfo(2, -205), new PositionInfo(-2, -190), new PositionInfo(0, -215) };
    public PositionInfo[] hornPositions = { new PositionInfo(0, 280), new PositionInfo(0, 290), new PositionInfo(0, 275), new PositionInfo(4, 285), new PositionInfo(-4, 295), new PositionInfo(0, 300) };
    public PositionInfo[] hairPositions = { new PositionInfo(0, 190), new PositionInfo(0, 185), new PositionInfo(5, 180), new PositionInfo(-5, 195), new PositionInfo(0, 170), new PositionInfo(0, 200) };
    public PositionInfo[] facePositions = { new PositionInfo(0, 150), new PositionInfo(0, 152), new PositionInfo(0, 148), new PositionInfo(1, 151), new PositionInfo(-1, 149), new PositionInfo(0, 155) };
    public PositionInfo[] eyePositions = { new PositionInfo(0, 160), new PositionInfo(0, 162), new PositionInfo(0, 158), new PositionInfo(2, 161), new PositionInfo(-2, 159), new PositionInfo(0, 164) };
    public PositionInfo[] shoesPositions = { new PositionInfo(0, -400), new PositionInfo(0, -405), new PositionInfo(0, -395), new PositionInfo(3, -410), new PositionInfo(-3, -398), new PositionInfo(0, -390) };
    public PositionInfo[] legPositions = { new PositionInfo(0, -300), new PositionInfo(0, -305), new PositionInfo(0, -295), new PositionInfo(2, -310), new PositionInfo(-2, -290), new PositionInfo(0, -315) };
    public PositionInfo[] skinPositions = { new PositionInfo(0, 0), new PositionInfo(0, 2), new PositionInfo(0, -2), new PositionInfo(1, 0), new PositionInfo(-1, 0), new PositionInfo(0, 4) };
    public PositionInfo[] wingPositions = { new PositionInfo(0, 60), new PositionInfo(0, 70), new PositionInfo(0, 50), new PositionInfo(5, 65), new PositionInfo(-5, 55), new PositionInfo(0, 80) };
    public PositionInfo[] backPositions = { new PositionInfo(0, 0), new PositionInfo(0, 1), new PositionInfo(0, -1), new PositionInfo(1, 0), new PositionInfo(-1, 0), new PositionInfo(0, 2) };

    /// <summary>
    /// The same categories in the same order as MainScript's menuString; the names are also the PlayerPrefs keys.
    /// </summary>
    public string[] menuString = { "Hand", "Top", "Bottom", "Horn", "Hair", "Face", "Eye", "Shoes", "Leg", "Skin", "Wing", "Back" };
    /// <summary>
    /// Item count of each category, filled by MainScript.
    /// </summary>
    public int[] itemLength = new int[12];

    void Awake()
    {
        LocalizationString.Initailize();
    }

    public void BuyAllItems()
    {
        AppStore.Buy(ALL_ITEMS_PRODUCT, purchaseResult);
    }

    public void RestorePurchases()
    {
        AppStore.Restore(purchaseResult);
    }

    /// <summary>
    /// Only a paid answer stores the purchase; the dressing screen, when loaded, applies the unlocks.
    /// </summary>
    void purchaseResult(bool isPaid)
    {
        if (isPaid == false) return;
        PlayerPrefs.SetInt("boughtAllItem", 1);
        MainScript mainScript = FindObjectOfType<MainScript>();
        if (mainScript != null) mainScript.buyComplete();
    }

    /// <summary>
    /// count is the number of ads watched today; a finished ad counts one more and unlocks an item.
    /// </summary>
    public void ShowRewardedAd(int count)
    {
        showAd(count, () =>
        {
            MainScript mainScript = FindObjectOfType<MainScript>();
            if (mainScript != null) mainScript.randomItem();
        });
    }

    /// <summary>
    /// The adoption screen's ad: a finished ad counts one more and gives 30 souls.
    /// </summary>
    public void ShowRewardedAdoptAd(int count)
    {
        showAd(count, () =>
        {
            AdoptScript adoptScript = FindObjectOfType<AdoptScript>();
            if (adoptScript != null) adoptScript.increaseSouls();
        });
    }

    void showAd(int count, System.Action reward)
    {
        RewardedAds.Show(isFinished =>
        {
            if (isFinished == false) return;
            PlayerPrefs.SetInt("adsCount", count + 1);
            reward();
        });
    }
}
