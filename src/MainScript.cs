/*
 * Runs the main dress-up screen of a Unity game. It builds category and item lists, dresses the
 * character from equipment saved in PlayerPrefs, and handles soul collecting, item draws, outfit
 * slots, the all-items purchase and scene changes. Awake fills four per-category arrays (icons,
 * worn sprites, target images and positions) from resources and from a persistent NoDestroy
 * object, all in menuString order. It then writes first-run defaults and the daily adoption update
 * before drawing the character. PlayerPrefs is the shared state: "Hair" holds the equipped index
 * or -1, "Hair3" marks item 3 unlocked, and "slot1Hair" holds a saved outfit part. Update
 * regenerates tappable souls on a timer, and UI buttons call the public handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScript : MonoBehaviour {
    /// <summary>
    /// Upper bound of the soul pool ("soulsToTap"). Update stops regenerating once the count
    /// reaches it, and Awake forces the count back to this value whenever the pool was saved as
    /// full.
    /// </summary>
    const int SOUL_MAX = 50;
    /// <summary>
    /// Regeneration interval in DateTime ticks of 100 ns: 10*10*1000*2000 = 200,000,000 ticks, or
    /// 20 seconds per soul. The product still fits in an int before it is widened to long.
    /// </summary>
    const long SOUL_UP_TIME = 10 * 10 * 1000 * 2000;

    public GameObject mainBack;
    public GameObject pointBack;
    public GameObject gachaBack;
    public GameObject randomBack;
    public GameObject payBack;

    public Image gachaItem;
    public GameObject gachaConfirm;
    public GameObject gachaCloset;
    public Text gachaText;

    public RectTransform soulsArea;
    public Image fadeImage;

    public RectTransform menusScroll;
    RectTransform menusContent;
    /// <summary>
    /// Category keys in the order used by every per-category array: 0 is Hand, 5 Face, 9 Skin and
    /// 11 Back. Each string is the PlayerPrefs key for that category's equipped index. With an item
    /// number appended, it becomes an unlock flag such as "Top2".
    /// </summary>
    string[] menuString = { "Hand", "Top", "Bottom", "Horn", "Hair", "Face", "Eye", "Shoes", "Leg", "Skin", "Wing", "Back" };
    public RectTransform itemsScroll;
    RectTransform itemsContent;
    public Image itemPref;
    public RectTransform soulPref;
    /// <summary>
    /// Icon sprites per category. They are used for the item list buttons and for the gacha reveal.
    /// </summary>
    Sprite[][] menuSprites;
    /// <summary>
    /// Sprites worn by the character, indexed [category][item]. The Back row holds background
    /// images instead of body parts.
    /// </summary>
    Sprite[][] itemSprites;

    public RectTransform character;
    public Image cWing;
    public Image cSkin;
    public Image cLeg;
    public Image cShoes;
    public Image cFace;
    public Image cEye;
    public Image cHair;
    public Image cHorn;
    public Image cBottom;
    public Image cTop;
    public Image cHand;
    public Sprite clearImage;

    /// <summary>
    /// Extra controls that hideClick hides and shows together with both scroll lists.
    /// </summary>
    public GameObject[] buttons;

    /// <summary>
    /// Mirrors the "isSoulFull" pref. While it is false, Update counts down to the next soul.
    /// </summary>
    bool isSoulFull;
    /// <summary>
    /// Tick count from which the next 20-second interval is measured. It is stored as a string pref
    /// because PlayerPrefs has no setter for long values.
    /// </summary>
    long lastSoulTime;
    public Text timeRemain;
    /// <summary>
    /// Target Image per category. The last entry is the main background's Image, so choosing a Back
    /// item changes the screen backdrop instead of a part of the character.
    /// </summary>
    Image[] characterImages;
    /// <summary>
    /// Anchored position for each worn item, indexed exactly like itemSprites.
    /// </summary>
    PositionInfo[][] itemPositions;

    public Text soulText;
    enum sEffect { menuTap, itemTap, switchTap }

    public Text yesText;
    public Text noText;
    public Text restoreText;
    public Text gachaConfirmText;
    public Text randomExplainText;
    public Text randomConfirmText;

    public Text slotRightText;
    public Text slotLeftText;

    public Text payText;
    public Button payRestore;

    public GameObject adoptButton;
    public GameObject noDestroyPrefab;
    /// <summary>
    /// Persistent object that supplies item sprites, item positions, purchases and ads.
    /// </summary>
    NoDestroyScript noDestroyScript;

    void Awake(){
        // find NoDestroy object, and if it doesn't exist, instantiate.
        GameObject gameObject = GameObject.Find("NoDestroy");
        // The persistent object survives scene loads. On a return to this scene it is found by
        // name and reused; only the first load creates it from the prefab and marks it
        // DontDestroyOnLoad.
        if(gameObject == null)
        {
            gameObject = Instantiate(noDestroyPrefab);
            gameObject.name = "NoDestroy";
            noDestroyScript = gameObject.GetComponent<NoDestroyScript>();
            DontDestroyOnLoad(gameObject);
        } else{
            noDestroyScript = gameObject.GetComponent<NoDestroyScript>();
        }

        Sprite[] menuSprite = Resources.LoadAll<Sprite>("MenuItems");
        Sprite[] handSprite = Resources.LoadAll<Sprite>("Handicon");
        Sprite[] topSprite = Resources.LoadAll<Sprite>("Topicon");
        Sprite[] bottomSprite = Resources.LoadAll<Sprite>("Bottomicon");
        Sprite[] hornSprite = Resources.LoadAll<Sprite>("Hornicon");
        Sprite[] hairSprite = Resources.LoadAll<Sprite>("Hairicon");
        Sprite[] faceSprite = Resources.LoadAll<Sprite>("Faceicon");
        Sprite[] eyeSprite = Resources.LoadAll<Sprite>("Eyeicon");
        Sprite[] shoesSprite = Resources.LoadAll<Sprite>("Shoesicon");
        Sprite[] legSprite = Resources.LoadAll<Sprite>("Legicon");
        Sprite[] skinSprite = Resources.LoadAll<Sprite>("Skinicon");
        Sprite[] wingSprite = Resources.LoadAll<Sprite>("Wingicon");
        Sprite[] backSprite = Resources.LoadAll<Sprite>("Back");
        Sprite[] backiconSprite = Resources.LoadAll<Sprite>("Backicon");

        // Rows line up with menuString. Every lookup in this class uses the same category index
        // across menuSprites, itemSprites, characterImages and itemPositions, so reordering one
        // array means reordering all four.
        menuSprites = new Sprite[][] {
            handSprite,
            topSprite,
            bottomSprite,
            hornSprite,
            hairSprite,
            faceSprite,
            eyeSprite,
            shoesSprite,
            legSprite,
            skinSprite,
            wingSprite,
            backiconSprite
        };
	
	// Worn sprites for categories 0 to 10 come from the persistent object. The Back row uses the
	// sprites loaded from the "Back" resource folder above.
	itemSprites = new Sprite[][] {
            noDestroyScript.HandItems,
            noDestroyScript.TopItems,
            noDestroyScript.BottomItems,
            noDestroyScript.HornItems,
            noDestroyScript.HairItems,
            noDestroyScript.FaceItems,
            noDestroyScript.EyeItems,
            noDestroyScript.ShoesItems,
            noDestroyScript.LegItems,
            noDestroyScript.SkinItems,
            noDestroyScript.WingItems,
            backSprite
        };

        characterImages = new Image[] {
            cHand, cTop, cBottom, cHorn, cHair, cFace, cEye, cShoes, cLeg, cSkin, cWing, mainBack.GetComponent<Image>() };

        itemPositions = new PositionInfo[][] {
            noDestroyScript.handPositions,
            noDestroyScript.topPositions,
            noDestroyScript.bottomPositions,
            noDestroyScript.hornPositions,
            noDestroyScript.hairPositions,
            noDestroyScript.facePositions,
            noDestroyScript.eyePositions,
            noDestroyScript.shoesPositions,
            noDestroyScript.legPositions,
            noDestroyScript.skinPositions,
            noDestroyScript.wingPositions,
            noDestroyScript.backPositions };

        // Each content rect is the grandchild of its scroll view. Its height is set explicitly so
        // the scroll range covers every button added under it.
        menusContent = menusScroll.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        itemsContent = itemsScroll.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        //Set contents' size
        Vector2 menuSizeDelta = menusContent.sizeDelta;
        // Each menu button takes 100 units of height, so 12 menu icons would give a content height
        // of 1200.
        menuSizeDelta.y = menuSprite.Length * 100;
        menusContent.sizeDelta = menuSizeDelta;
        //Add menu buttons
        for (int i = 0; i < menuSprite.Length; i++)
        {
            Image instantiatedItem = Instantiate(itemPref);
            instantiatedItem.transform.SetParent(menusContent.transform, false);
            Vector2 instantiatedItemCoordinates = instantiatedItem.rectTransform.localPosition;

            // Buttons stack downward 100 units apart below a 4-unit margin: index 0 sits at -4 and
            // index 3 at -304.
            instantiatedItemCoordinates.y = i * -100 - 4;
            instantiatedItem.rectTransform.localPosition = instantiatedItemCoordinates;
            instantiatedItem.sprite = menuSprite[i];
            // Copies the loop variable so each listener keeps its own index. A lambda capturing i
            // directly would see the value i has after the loop ends, for every button.
            int tag = i;
            instantiatedItem.GetComponent<Button>().onClick.AddListener(() => { menuClick(tag); });
        }

        //save init
        if (PlayerPrefs.HasKey("init") == false)
        {
            // First-launch defaults, written only when the "init" key is missing. Most categories
            // start equipped with item 0. Hand, Eye and Leg are not set, so they read as -1 and
            // are drawn cleared. The player also starts with 100 souls and a full pool of 50.
            PlayerPrefs.SetInt("Top", 0);
            PlayerPrefs.SetInt("Bottom", 0);
            PlayerPrefs.SetInt("Horn", 0);
            PlayerPrefs.SetInt("Hair", 0);
            PlayerPrefs.SetInt("Face", 0);
            PlayerPrefs.SetInt("Shoes", 0);
            PlayerPrefs.SetInt("Skin", 0);
            PlayerPrefs.SetInt("Wing", 0);
            PlayerPrefs.SetInt("Back", 0);
            PlayerPrefs.SetInt("init", 1);
            PlayerPrefs.SetInt("soulsToTap", 50);
            PlayerPrefs.SetInt("isSoulFull", 1);
            PlayerPrefs.SetInt("souls", 100);

            //unlock first item
            for (int i = 0; i < 2; i++)
            {
                // Unlock flags are the category name plus the item index, here "Hand0" and
                // "Hand1".
                PlayerPrefs.SetInt(menuString[0] + i, 1);
            }
            // Categories 1 through 10 (Top to Wing) each get their first four items, "Top0" to
            // "Top3". Back, the last category, is handled in the next loop.
            for (int i = 1; i < menuString.Length - 1; i++)
            {
                for(int j = 0; j < 4; j++)
                {
                    PlayerPrefs.SetInt(menuString[i] + j, 1);
                }
            }

            for(int i = 0; i < 2; i++)
            {
                PlayerPrefs.SetInt(menuString[menuString.Length-1] + i, 1);
            }
            // Outfit slot 1 is owned from the start. Any other slot must be bought through
            // slotYes.
            PlayerPrefs.SetInt("hasSlot" + 1, 1);
        }

        // Once the all-items purchase is recorded, every unlock flag is rewritten on each launch.
        // This covers every entry of the current sprite arrays.
        if(PlayerPrefs.GetInt("boughtAllItem", 0) == 1)
        {
            for (int i = 0; i < menuString.Length; i++)
            {
                for (int j = 0; j < itemSprites[i].Length; j++)
                {
                    PlayerPrefs.SetInt(menuString[i] + j, 1);
                }
            }
        } else{
            //set unlock num
            for (int i = 0; i < menuString.Length; i++)
            {
                // Otherwise the persistent object receives the item count of each category.
                noDestroyScript.itemLength[i] = itemSprites[i].Length;
            }
        }

        //souls plus
        isSoulFull = PlayerPrefs.GetInt("isSoulFull", 0) == 0 ? false : true;
        // If the pool was full when last saved, the count is forced to SOUL_MAX, the countdown is
        // hidden and the timer restarts from now.
        if (isSoulFull)
        {
            PlayerPrefs.SetInt("soulsToTap", SOUL_MAX);
            timeRemain.gameObject.SetActive(false);
            PlayerPrefs.SetString("lastSoulTime", System.DateTime.Now.Ticks + "");
        }
        // A missing key falls back to the current time, so no backlog of souls is awarded.
        lastSoulTime = System.Convert.ToInt64(PlayerPrefs.GetString("lastSoulTime", System.DateTime.Now.Ticks + ""));
        soulText.text = PlayerPrefs.GetInt("souls", 0) + "";
        // A saved time later than now, such as after the device clock is moved back, would stall
        // regeneration. The pool is therefore declared full and the timer is reset.
        if (isSoulFull == false && lastSoulTime > System.DateTime.Now.Ticks)
        {
            isSoulFull = true;
            PlayerPrefs.SetInt("isSoulFull", 1);
            PlayerPrefs.SetInt("soulsToTap", SOUL_MAX);
            timeRemain.gameObject.SetActive(false);
            PlayerPrefs.SetString("lastSoulTime", System.DateTime.Now.Ticks + "");
        }

        //new Item check to made it get after update 1.3
        if (PlayerPrefs.GetInt(menuString[menuString.Length - 1], -1) == -1)
        {
            // Saves that have no "Back" key get Back0 unlocked and equipped. Fresh saves set
            // "Back" to 0 in the first-launch block, so they skip this.
            PlayerPrefs.SetInt(menuString[menuString.Length - 1] + 0, 1);
            PlayerPrefs.SetInt(menuString[menuString.Length - 1], 0);
        }

        // This must run after the four per-category arrays are filled, because drawing indexes all
        // of them.
        setCharacter();
        Quaternion rotation = character.localRotation;
        // The saved value is 0 or 180, written by reverseClick, and is copied straight into the
        // quaternion's y component.
        rotation.y = PlayerPrefs.GetInt("rotate", 0);
        character.localRotation = rotation;

        //from adopt scene
        if(PlayerPrefs.GetInt("isAdoptAvailable", 0) == 1)
        {
            adoptButton.SetActive(true);
        } else if(haveAllCheck())
        {
            // haveAllCheck has already shown the button and saved the flag when every item is
            // unlocked; these two lines repeat that.
            adoptButton.SetActive(true);
            PlayerPrefs.SetInt("isAdoptAvailable", 1);
        }

        //adopt scene the day pass, partner's increase like.
        string lastDay = PlayerPrefs.GetString("playDay", "");
        // Today's date string is compared with the last play day. The block below runs at most
        // once per calendar day, and several missed days still count as a single update.
        string today = System.DateTime.Now.ToString("MM/dd/yyyy");
        if (today.Equals(lastDay) == false)
        {
            for(int i = 0; i < 5; i++)
            {
                // Only adoption slots 0 to 4 that have a partner, shown by a partnerRotate key,
                // are updated.
                if(PlayerPrefs.HasKey("adoptSlot" + i + "partnerRotate"))
                {
                    // Random.Range with int arguments excludes the maximum, so the partner's like
                    // rises by 1 to 5. The result is capped at 100.
                    int partnerLike = PlayerPrefs.GetInt("adoptSlot" + i + "partnerLike", 0) + Random.Range(1, 6);
                    if (partnerLike >= 100) partnerLike = 100;
                    PlayerPrefs.SetInt("adoptSlot" + i + "partnerLike", partnerLike);

                    int slotLike = PlayerPrefs.GetInt("adoptSlot" + i + "like", 0);
                    // Two-run rule. The first time the slot's like is below the partner's,
                    // canBreak is set. If it is still below on the next daily run, the partner key
                    // is deleted; otherwise canBreak is cleared. Example: slot like 40 and partner
                    // 38+5=43 sets canBreak; the next day 43+3=46 removes the partner.
                    if (PlayerPrefs.HasKey("adoptSlot" + i + "canBreak"))
                    {
                        if (slotLike < partnerLike)
                        {
                            PlayerPrefs.DeleteKey("adoptSlot" + i + "partnerRotate");
                        }
                        else
                        {
                            PlayerPrefs.DeleteKey("adoptSlot" + i + "canBreak");
                        }
                    } else{
                        if(slotLike < partnerLike)
                        {
                            PlayerPrefs.SetInt("adoptSlot" + i + "canBreak", 1);
                        }
                    }

                }
            }
            // Saving the date stops the update from running again until the date string changes.
            PlayerPrefs.SetString("playDay", today);
        }

        fadeEffect();
    }

    // Use this for initialization
    void Start () {
        // Labels are filled from LocalizationString in Start, after Awake has built the lists and
        // drawn the character.
        yesText.text = LocalizationString.yes;
        noText.text = LocalizationString.no;
        restoreText.text = LocalizationString.restore;
        gachaConfirmText.text = LocalizationString.confirm;
        randomExplainText.text = LocalizationString.haveItem;
        randomConfirmText.text = LocalizationString.confirm;
        payText.text = LocalizationString.pay;
        adoptButton.GetComponentInChildren<Text>().text = LocalizationString.adopt;
    }
	
    void fadeEffect()
    {
        // Turns the fade overlay on as the scene opens. Its Animator is later told to play
        // "fadeOut" before each scene change.
        fadeImage.gameObject.SetActive(true);
    }

    void setCharacter()
    {
        // Applies each saved equipped index, and a missing key or -1 clears that part. itemClick
        // writes the same index back, so the prefs stay unchanged.
        for (int i = 0; i < menuString.Length; i++)
        {
            int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
            if (itemNum >= 0)
            {
                itemClick(i, itemNum, false);
            }
            else
            {
                clearClick(i, false);
            }
        }
    }
    
    void menuClick(int tag)
    {
        //Destroy items
        for (int i = 0; i < itemsContent.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame. The children stay in place while
            // this loop runs, so the indices remain valid.
            Destroy(itemsContent.GetChild(i).gameObject);
        }

        //Add clear button
        int clearImageOffset = 0;
        // Face (5), Skin (9) and Back (11) get no clear button, so those categories can only be
        // changed to another item from this list.
        switch(tag)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 6:
            case 7:
            case 8:
            case 10:
                Image instantiatedClear = Instantiate(itemPref);
                instantiatedClear.transform.SetParent(itemsContent.transform, false);
                Vector2 instantiatedClearCoordinates = instantiatedClear.rectTransform.localPosition;
                instantiatedClearCoordinates.y = -4;
                instantiatedClear.rectTransform.localPosition = instantiatedClearCoordinates;
                instantiatedClear.sprite = clearImage;
                instantiatedClear.GetComponent<Button>().onClick.AddListener(() => { clearClick(tag, true); });
                // Shifts the item buttons down one row to leave space for the clear button at the
                // top.
                clearImageOffset = 1;
                break;
        }
        
        Sprite[] itemSprite = menuSprites[tag];
        //Set contents' size
        Vector2 itemSizeDelta = itemsContent.sizeDelta;
        // Example: 6 icons plus the clear button give a height of (6+1)*100 = 700.
        itemSizeDelta.y = (itemSprite.Length + clearImageOffset) * 100;
        itemsContent.sizeDelta = itemSizeDelta;
        //Add menu buttons
        for (int i = 0; i < itemSprite.Length; i++)
        {
            Image instantiatedItem = Instantiate(itemPref);
            instantiatedItem.transform.SetParent(itemsContent.transform, false);
            Vector2 instantiatedItemCoordinates = instantiatedItem.rectTransform.localPosition;
            // With the clear button at -4, item 0 lands at -104 and item 2 at -304. Without a
            // clear button, item 0 is at -4.
            instantiatedItemCoordinates.y = (i + clearImageOffset) * -100 - 4;
            instantiatedItem.rectTransform.localPosition = instantiatedItemCoordinates;
            instantiatedItem.sprite = itemSprite[i];
            // A locked icon is still shown, but at half opacity and with its Button disabled, so
            // it cannot be worn.
            if (PlayerPrefs.GetInt(menuString[tag] + i, 0) == 1)
            {
                int itemNum = i;
                instantiatedItem.GetComponent<Button>().onClick.AddListener(() => { itemClick(tag, itemNum, true); });
            }
            else
            {
                Color itemColor = instantiatedItem.color;
                itemColor.a = 0.5f;
                instantiatedItem.color = itemColor;
                instantiatedItem.GetComponent<Button>().enabled = false;
            }
        }
    }

    void itemClick(int tag, int number, bool isPlaySound)
    {
        // Sets the sprite, resizes the image to the sprite's native size and moves it to the
        // stored offset. Saving the index keeps the choice across restarts and lets slotSave copy
        // it.
        characterImages[tag].sprite = itemSprites[tag][number];
        characterImages[tag].SetNativeSize();
        RectTransform characterImage = characterImages[tag].GetComponent<RectTransform>();
        characterImage.anchoredPosition = new Vector2(itemPositions[tag][number].x, itemPositions[tag][number].y);
        PlayerPrefs.SetInt(menuString[tag], number);

        if (isPlaySound == true)
        {
        }
    }

    void clearClick(int tag, bool isPlaySound)
    {
        RectTransform characterImage = characterImages[tag].GetComponent<RectTransform>();
        // A zero size hides the image while it keeps its old sprite. The value -1 is the cleared
        // marker read by setCharacter and slotSave.
        characterImage.sizeDelta = new Vector2(0, 0);
        PlayerPrefs.SetInt(menuString[tag], -1);

        if(isPlaySound == true)
        {
        }
    }

    public void reverseClick()
    {
        Quaternion rotation = character.localRotation;
        // Toggles between 0 and 180 and saves the choice. Any value other than 0 flips back to 0.
        if (rotation.y == 0)
        {
            rotation.y = 180;
            PlayerPrefs.SetInt("rotate", 180);
        } else
        {
            rotation.y = 0;
            PlayerPrefs.SetInt("rotate", 0);
        }
        character.localRotation = rotation;
    }

    public void hideClick()
    {
        // The adopt button is hidden and shown with the other controls only once adoption is
        // unlocked, so toggling never reveals it early.
        bool isAnimExist = PlayerPrefs.GetInt("isAdoptAvailable", 0) == 0 ? false : true;
        if (menusScroll.gameObject.activeSelf == true)
        {
            menusScroll.gameObject.SetActive(false);
            itemsScroll.gameObject.SetActive(false);
            for(int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetActive(false);
            }
            if (isAnimExist == true)
            {
                adoptButton.SetActive(false);
            }
        }
        else
        {
            menusScroll.gameObject.SetActive(true);
            itemsScroll.gameObject.SetActive(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetActive(true);
            }
            if (isAnimExist == true)
            {
                adoptButton.SetActive(true);
            }
        }
    }

    public void soulButtonClick()
    {
        for(int i = 0; i < soulsArea.childCount; i++)
        {
            // Removes buttons left from a previous visit before the pool is rebuilt.
            Destroy(soulsArea.GetChild(i).gameObject);
        }

        // One tappable soul is created per unit in the pool, so a full pool gives 50 buttons.
        int soulsToTap = PlayerPrefs.GetInt("soulsToTap", 0);
        for(int i = 0;  i < soulsToTap; i++)
        {
            RectTransform instantiatedSoulButton = Instantiate(soulPref);
            instantiatedSoulButton.SetParent(soulsArea, false);
            Vector2 instantiatedSoulButtonCoordinates = instantiatedSoulButton.localPosition;
            // Random.Range with float arguments gives positions within ±270 horizontally and ±300
            // vertically of the area's origin.
            instantiatedSoulButtonCoordinates.x = Random.Range(-270f, 270f);
            instantiatedSoulButtonCoordinates.y = Random.Range(-300f, 300f);
            instantiatedSoulButton.localPosition = instantiatedSoulButtonCoordinates;
            instantiatedSoulButton.GetComponent<Button>().onClick.AddListener(() => { soulClick(instantiatedSoulButton); });
        }

        // The countdown is visible only while the pool is regenerating.
        if (isSoulFull) timeRemain.gameObject.SetActive(false);
        else timeRemain.gameObject.SetActive(true);
        pointBack.SetActive(true);
        mainBack.SetActive(false);

        // Redraws the character the same way setCharacter does.
        for (int i = 0; i < menuString.Length; i++)
        {
            int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
            if (itemNum >= 0)
            {
                itemClick(i, itemNum, false);
            }
            else
            {
                clearClick(i, false);
            }
        }
    }
    public void soulClick(RectTransform soulButton)
    {
        // Each tap adds one to the spendable soul balance and removes one from the pool.
        PlayerPrefs.SetInt("souls", PlayerPrefs.GetInt("souls", 0) + 1);
        int soulToTap = PlayerPrefs.GetInt("soulsToTap", 0);
        // A tap from a full pool (50, the same as SOUL_MAX) starts the regeneration clock from
        // now. Taps from a pool that is already partly empty leave the running timer alone.
        if (soulToTap == 50)
        {
            lastSoulTime = System.DateTime.Now.Ticks;
            PlayerPrefs.SetString("lastSoulTime", System.DateTime.Now.Ticks.ToString());
            isSoulFull = false;
            PlayerPrefs.SetInt("isSoulFull", 0);
            timeRemain.gameObject.SetActive(true);
        }
        PlayerPrefs.SetInt("soulsToTap", soulToTap - 1);
        soulText.text = PlayerPrefs.GetInt("souls", 0) + "";
        Destroy(soulButton.gameObject);
    }
    public void toMainButtonClick()
    {
        mainBack.SetActive(true);
        pointBack.SetActive(false);
        // Leaving the screen destroys the remaining buttons. soulsToTap is unchanged, so the
        // buttons are rebuilt from it on the next visit.
        for (int i = 0; i < soulsArea.childCount; i++)
        {
            Destroy(soulsArea.GetChild(i).gameObject);
        }
    }
    public void payClick()
    {
        // If the purchase is already recorded, the gacha panel is reused to show a message, and
        // adoption is unlocked.
        if (PlayerPrefs.GetInt("boughtAllItem", 0) == 1)
        {
            gachaText.text = LocalizationString.boughtItem;
            gachaText.gameObject.SetActive(true);
            gachaItem.gameObject.SetActive(false);
            gachaCloset.SetActive(false);
            gachaConfirm.SetActive(true);
            gachaBack.SetActive(true);
            adoptButton.SetActive(true);
            PlayerPrefs.SetInt("isAdoptAvailable", 1);
        } else
        {
            payBack.SetActive(true);
        }
    }

    public void payYesClick()
    {
        payBack.SetActive(false);
        // Hides the dialog before the purchase is started on the persistent object.
        noDestroyScript.BuyAllItems();
    }

    public void buyComplete()
    {
        // Unlocks every item of every category. This matches the rewrite that Awake performs on
        // later launches once boughtAllItem is 1.
        for (int i = 0; i < menuString.Length; i++)
        {
            for (int j = 0; j < itemSprites[i].Length; j++)
            {
                PlayerPrefs.SetInt(menuString[i] + j, 1);
            }
        }

        //destroy items
        for (int i = 0; i < itemsContent.childCount; i++)
        {
            // Empties the item list so no locked, disabled buttons remain. The list is rebuilt the
            // next time a category is tapped.
            Destroy(itemsContent.GetChild(i).gameObject);
        }

        PlayerPrefs.SetInt("boughtAllItem", 1);

        adoptButton.SetActive(true);
        PlayerPrefs.SetInt("isAdoptAvailable", 1);
    }

    public void payNoClick()
    {
        payBack.SetActive(false);
    }

    void showItem()
    {
        // Called by Invoke one second after a draw. It swaps the closed box for the drawn item and
        // shows the confirm button.
        gachaCloset.SetActive(false);
        gachaItem.gameObject.SetActive(true);
        gachaConfirm.SetActive(true);

        for (int i = 0; i < itemsContent.childCount; i++)
        {
            // The item list is emptied so a newly unlocked item is not left shown as locked.
            Destroy(itemsContent.GetChild(i).gameObject);
        }
    }

    public void boxClick()
    {
        int currentSoul = PlayerPrefs.GetInt("souls", 0);
        // Gathers every locked (category, item) pair. The draw picks only among these, so no item
        // can be drawn twice.
        List<int[]> lockedItems = new List<int[]>();
        for (int i = 0; i < menuString.Length; i++)
        {
            for (int j = 0; j < itemSprites[i].Length; j++)
            {
                if (PlayerPrefs.GetInt(menuString[i] + j, 0) == 0)
                {
                    lockedItems.Add(new int[] { i, j });
                }
            }
        }
        if (lockedItems.Count > 0)
        {
            // A draw costs 30 souls. Random.Range(0, Count) excludes Count, which gives a uniform
            // index into the locked list.
            if (currentSoul >= 30)
            {
                PlayerPrefs.SetInt("souls", currentSoul - 30);
                soulText.text = PlayerPrefs.GetInt("souls", 0) + "";
                int randomInt = Random.Range(0, lockedItems.Count);
                PlayerPrefs.SetInt(menuString[lockedItems[randomInt][0]] + lockedItems[randomInt][1], 1);
                // The reveal shows the icon sprite from menuSprites, not the worn sprite.
                gachaItem.sprite = menuSprites[lockedItems[randomInt][0]][lockedItems[randomInt][1]];
                gachaItem.SetNativeSize();
                gachaCloset.SetActive(true);
                gachaText.gameObject.SetActive(false);
                gachaItem.gameObject.SetActive(false);
                gachaConfirm.SetActive(false);
                gachaBack.SetActive(true);
                
                // Invoke finds the method by its name string, so renaming showItem would break the
                // reveal.
                Invoke("showItem", 1.0f);
            }
            else
            {
                gachaText.text = LocalizationString.moreSoul;
                gachaText.gameObject.SetActive(true);
                gachaItem.gameObject.SetActive(false);
                gachaCloset.SetActive(false);
                gachaConfirm.SetActive(true);
                gachaBack.SetActive(true);
            }
        } else
        {
            // With nothing left to draw, a random outfit preview is shown instead and adoption is
            // unlocked.
            randomBackActive();
            adoptButton.SetActive(true);
            PlayerPrefs.SetInt("isAdoptAvailable", 1);
        }
    }

    /// <summary>
    /// Returns false at the first unlock flag that is not set. When every flag is set, it also
    /// shows the adopt button and saves the flag, so every caller gets that side effect.
    /// </summary>
    bool haveAllCheck()
    {
        for (int i = 0; i < menuString.Length; i++)
        {
            for (int j = 0; j < itemSprites[i].Length; j++)
            {
                if (PlayerPrefs.GetInt(menuString[i] + j, 0) == 0)
                {
                    return false;
                }
            }
        }
        adoptButton.SetActive(true);
        PlayerPrefs.SetInt("isAdoptAvailable", 1);
        return true;
    }

    public void randomItem()
    {
        // The same draw as boxClick, but with no soul cost.
        List <int[]> lockedItems = new List<int[]>();
        for (int i = 0; i < menuString.Length; i++)
        {
            for (int j = 0; j < itemSprites[i].Length; j++)
            {
                if (PlayerPrefs.GetInt(menuString[i] + j, 0) == 0)
                {
                    lockedItems.Add(new int[] { i, j });
                }
            }
        }
        if (lockedItems.Count > 0)
        {
            int randomInt = Random.Range(0, lockedItems.Count);
            PlayerPrefs.SetInt(menuString[lockedItems[randomInt][0]]+lockedItems[randomInt][1], 1);
            gachaItem.sprite = menuSprites[lockedItems[randomInt][0]][lockedItems[randomInt][1]];
            gachaItem.SetNativeSize();
            gachaCloset.SetActive(true);
            gachaText.gameObject.SetActive(false);
            gachaItem.gameObject.SetActive(false);
            gachaConfirm.SetActive(false);
            gachaBack.SetActive(true);
            Invoke("showItem", 1.0f);
        } else
        {
            gachaText.text = LocalizationString.haveItem;
            gachaText.gameObject.SetActive(true);
            gachaItem.gameObject.SetActive(false);
            gachaCloset.SetActive(false);
            gachaConfirm.SetActive(true);
            gachaBack.SetActive(true);
            adoptButton.SetActive(true);
            PlayerPrefs.SetInt("isAdoptAvailable", 1);
        }
    }

    public void boxConfirmClick()
    {
        gachaBack.SetActive(false);
    }

    public void adsItemClick()
    {
        // haveAllCheck is called both for its result and for its side effect of unlocking
        // adoption.
        if (haveAllCheck() == false)
        {
            string lastDay = PlayerPrefs.GetString("adsDay", "");
            string today = System.DateTime.Now.ToString("MM/dd/yyyy");
            // The ad counter resets whenever the date string changes. After 12 ads in one day the
            // limit message appears; otherwise the current count is passed to the ad call.
            if (today.Equals(lastDay) == false)
            {
                PlayerPrefs.SetInt("adsCount", 0);
                PlayerPrefs.SetString("adsDay", today);
            }
            int randomLimit = PlayerPrefs.GetInt("adsCount", 0);
            if (randomLimit >= 12)
            {
                gachaText.text = LocalizationString.adLimit;
                gachaText.gameObject.SetActive(true);
                gachaItem.gameObject.SetActive(false);
                gachaCloset.SetActive(false);
                gachaConfirm.SetActive(true);
                gachaBack.SetActive(true);
            }
            else
            {
                noDestroyScript.ShowRewardedAd(randomLimit);
            }
        } else
        {
            randomBackActive();
        }
    }

    public void slotButtonClick(int slotNum)
    {
        //randomSetCharacter
        Transform randomCharacter = randomBack.transform.GetChild(4).transform;
        // Children 4 and 5 of randomBack are two character previews, taken by their position in
        // the hierarchy. With rotation 0, child 4 shows the slot's outfit and child 5 the current
        // one. Otherwise the two swap roles, and the save and load buttons swap sides with them.
        Transform slotCharacter = randomBack.transform.GetChild(5).transform;
        Quaternion rotation = character.localRotation;
        Button.ButtonClickedEvent onclickRight = slotRightText.transform.parent.GetComponent<Button>().onClick;
        // Listeners are cleared first because the same two buttons are reused for every slot and
        // for the purchase prompt. Without this, one click would run handlers from earlier
        // openings.
        onclickRight.RemoveAllListeners();
        Button.ButtonClickedEvent onclickLeft = slotLeftText.transform.parent.GetComponent<Button>().onClick;
        onclickLeft.RemoveAllListeners();
        int hasSlot = PlayerPrefs.GetInt("hasSlot" + slotNum, 0);
        if (rotation.y == 0)
        {
            for (int i = 0; i < randomCharacter.childCount; i++)
            {
                int offset = -1;
                // When a slot has no saved value, Face (5) and Skin (9) default to item 0 because
                // they have no cleared state. Other categories default to -1 and are drawn empty.
                if (i == 5 || i == 9) offset = 0;
                int itemNum = PlayerPrefs.GetInt("slot" + slotNum + menuString[i], offset);
                // Each preview part is found by its category name, so the loop covers the first
                // childCount entries of menuString.
                Image image = randomCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            for (int i = 0; i < slotCharacter.childCount; i++)
            {
                int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
                Image image = slotCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            if(hasSlot == 1)
            {
                // For an owned slot in this orientation, the right button saves and the left
                // button loads.
                slotRightText.text = LocalizationString.save;
                slotLeftText.text = LocalizationString.load;
                onclickRight.AddListener(() => { slotSave(slotNum); });
                onclickLeft.AddListener(() => { slotLoad(slotNum); });
            }
        }
        else
        {
            for (int i = 0; i < randomCharacter.childCount; i++)
            {
                int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
                Image image = randomCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            for (int i = 0; i < slotCharacter.childCount; i++)
            {
                int offset = -1;
                if (i == 5 || i == 9) offset = 0;
                int itemNum = PlayerPrefs.GetInt("slot" + slotNum + menuString[i], offset);
                Image image = slotCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            if (hasSlot == 1)
            {
                // In this orientation the sides are reversed: the left button saves and the right
                // button loads.
                slotLeftText.text = LocalizationString.save;
                slotRightText.text = LocalizationString.load;
                onclickLeft.AddListener(() => { slotSave(slotNum); });
                onclickRight.AddListener(() => { slotLoad(slotNum); });
            }
        }
        // For an unowned slot, the buttons become Yes, which tries to buy the slot, and No.
        if (hasSlot == 0)
        {
            randomExplainText.text = LocalizationString.slotExplain;
            slotLeftText.text = LocalizationString.yes;
            slotRightText.text = LocalizationString.no;
            onclickLeft.AddListener(() => { slotYes(slotNum); });
            onclickRight.AddListener(() => { slotNo(); });
        } else
        {
            randomExplainText.text = LocalizationString.slot + slotNum;
        }

        //SetActive
        randomConfirmText.transform.parent.gameObject.SetActive(false);
        // Slot mode shows the two slot buttons and child 6 and hides the confirm button.
        // randomBackActive sets the opposite.
        slotRightText.transform.parent.gameObject.SetActive(true);
        slotLeftText.transform.parent.gameObject.SetActive(true);
        randomBack.transform.GetChild(6).gameObject.SetActive(true);
        randomBack.SetActive(true);
    }

    public void gameButtonClick()
    {
        fadeImage.GetComponent<Animator>().Play("fadeOut");
        // Waits 0.5 s for the fade-out before loading. Invoke finds LoadGameScene by its name.
        Invoke("LoadGameScene", 0.5f);
    }

    void LoadGameScene()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void restoreClick()
    {
        payBack.SetActive(false);
        noDestroyScript.RestorePurchases();
    }

    void randomBackActive()
    {
        Transform randomCharacter = randomBack.transform.GetChild(4).transform;
        // These are the same two previews as in slotButtonClick. Rotation decides which one gets a
        // random outfit, while the other shows the current one.
        Transform slotCharacter = randomBack.transform.GetChild(5).transform;

        if (character.localRotation.y == 0)
        {
            for (int i = 0; i < randomCharacter.childCount; i++)
            {
                int offset = -1;
                if (i == 5 || i == 9) offset = 0;
                // The int Random.Range excludes the maximum. For 4 items, an offset of -1 gives -1
                // to 3, so one draw in five clears the part, while Face and Skin always get an
                // item. Items are picked whether or not they are unlocked.
                int itemNum = Random.Range(offset, itemSprites[i].Length);
                Image image = randomCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            for (int i = 0; i < slotCharacter.childCount; i++)
            {
                int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
                Image image = slotCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
        } else
        {
            for (int i = 0; i < randomCharacter.childCount; i++)
            {
                int itemNum = PlayerPrefs.GetInt(menuString[i], -1);
                Image image = randomCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
            for (int i = 0; i < slotCharacter.childCount; i++)
            {
                int offset = -1;
                if (i == 5 || i == 9) offset = 0;
                int itemNum = Random.Range(offset, itemSprites[i].Length);
                Image image = slotCharacter.Find(menuString[i]).GetComponent<Image>();
                if (itemNum >= 0)
                {
                    image.sprite = itemSprites[i][itemNum];
                    image.SetNativeSize();
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.anchoredPosition = new Vector2(itemPositions[i][itemNum].x, itemPositions[i][itemNum].y);
                }
                else
                {
                    RectTransform characterImage = image.GetComponent<RectTransform>();
                    characterImage.sizeDelta = new Vector2(0, 0);
                }
            }
        }

        //SetActive
        randomExplainText.text = LocalizationString.haveItem;
        randomConfirmText.transform.parent.gameObject.SetActive(true);
        slotRightText.transform.parent.gameObject.SetActive(false);
        slotLeftText.transform.parent.gameObject.SetActive(false);
        // Random mode hides child 6 and the slot buttons and shows only the confirm button.
        randomBack.transform.GetChild(6).gameObject.SetActive(false);
        randomBack.SetActive(true);
    }

    void slotYes(int slotNum)
    {
        randomBack.SetActive(false);
        int souls = PlayerPrefs.GetInt("souls", 0);
        // A slot costs 500 souls. The balance and its label are updated together, and a shortfall
        // shows a message instead.
        if (souls >= 500)
        {
            PlayerPrefs.SetInt("hasSlot" + slotNum, 1);
            PlayerPrefs.SetInt("souls", souls - 500);
            soulText.text = (souls - 500) + "";
        } else
        {
            gachaText.text = LocalizationString.slotSoulLack;
            gachaText.gameObject.SetActive(true);
            gachaItem.gameObject.SetActive(false);
            gachaCloset.SetActive(false);
            gachaConfirm.SetActive(true);
            gachaBack.SetActive(true);
        }
    }

    public void adoptButtonClick()
    {
        fadeImage.GetComponent<Animator>().Play("fadeOut");
        // Waits 0.5 s for the fade-out before the adoption scene is loaded by name.
        Invoke("LoadAdoptScene", 0.5f);
    }

    void LoadAdoptScene()
    {
        SceneManager.LoadScene("AdoptScene");
    }

    void slotNo()
    {
        randomBack.SetActive(false);
    }

    public void slotSave(int slotNum)
    {
        for(int i = 0; i < menuString.Length; i++)
        {
            // Saves each equipped index under "slot" + number + category, for example "slot1Hair".
            // Cleared parts are saved as -1.
            PlayerPrefs.SetInt("slot" + slotNum + menuString[i], PlayerPrefs.GetInt(menuString[i], -1));
        }

        randomBack.SetActive(false);
    }

    public void slotLoad(int slotNum)
    {
        for (int i = 0; i < menuString.Length; i++)
        {
            int offset = -1;
            // Missing entries fall back to item 0 for Face, Skin and Back and to -1 for the rest.
            // setCharacter then draws the loaded outfit and saves it as current.
            if (i == 5 || i == 9 || i == 11) offset = 0;
            int itemNum = PlayerPrefs.GetInt("slot" + slotNum + menuString[i], offset);
            PlayerPrefs.SetInt(menuString[i], itemNum);
        }

        setCharacter();
        randomBack.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        if (isSoulFull == false)
        {
            // Awards one soul per elapsed 20-second interval. After a long absence the timer
            // advances one interval per frame, so the backlog is paid out over consecutive frames
            // until the pool reaches SOUL_MAX.
            if (lastSoulTime + SOUL_UP_TIME < System.DateTime.Now.Ticks)
            {
                // A new button appears only while the soul screen is open. Otherwise only the
                // count rises, and soulButtonClick creates the buttons later.
                if(pointBack.activeSelf == true)
                {
                    RectTransform soulButton = Instantiate(soulPref);
                    soulButton.SetParent(soulsArea, false);
                    Vector2 soulButtonCoordinates = soulButton.localPosition;
                    soulButtonCoordinates.x = Random.Range(-270f, 270f);
                    soulButtonCoordinates.y = Random.Range(-300f, 300f);
                    soulButton.localPosition = soulButtonCoordinates;
                    soulButton.GetComponent<Button>().onClick.AddListener(() => { soulClick(soulButton); });
                }
                int soulsToTap = PlayerPrefs.GetInt("soulsToTap", 0) + 1;
                PlayerPrefs.SetInt("soulsToTap", soulsToTap);
                lastSoulTime += SOUL_UP_TIME;
                // Saving the advanced time lets a restart continue the same schedule instead of
                // starting again from now.
                PlayerPrefs.SetString("lastSoulTime", lastSoulTime+"");

                if (soulsToTap >= SOUL_MAX)
                {
                    isSoulFull = true;
                    PlayerPrefs.SetInt("isSoulFull", 1);
                    timeRemain.gameObject.SetActive(false);
                }
            } else
            {
                // Shows whole seconds until the next soul. For example, 123,000,000 ticks left
                // divided by 10,000,000 shows 12.
                timeRemain.text = ((lastSoulTime + SOUL_UP_TIME - System.DateTime.Now.Ticks)/(10*1000*1000)) + "";
            }
        }
        
        // On Android the back key leaves the soul screen if it is open; otherwise it quits the
        // application.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            if (pointBack.activeSelf) toMainButtonClick(); 
            else Application.Quit();
        }
    }
}
