/*
 * Runs the adoption screen, which has five slots. Each slot can hold an adopted character and,
 * later, a partner. Both are stored in PlayerPrefs under keys built from "adoptSlot", the slot
 * number and a part name taken from the shared NoDestroyScript's menuString. Awake rebuilds the
 * slots into the characters array and the in-memory characterInfo and partnerInfo tables.
 * slotClick then opens one of three popups, depending on whether the slot is empty, holds only a
 * character, or holds a couple. Each action takes two clicks: the first fills a popup and binds
 * its button to a follow-up method that captures the slot number, and only the follow-up spends
 * souls or writes PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Every character drawn on this screen follows one pattern. For part index i, the child named
/// menuString[i] is found. A negative stored index shrinks that image to zero size. Otherwise the
/// image gets itemSprites[i][index] at native size and is moved to itemPositions[i][index].
/// </summary>
public class AdoptScript : MonoBehaviour
{
    /// <summary>
    /// Awake activates this image, and its Animator plays "fadeOut" before the scene changes.
    /// </summary>
    public Image fadeImage;
    /// <summary>
    /// Shows the "souls" PlayerPrefs value. Nothing re-reads the key for display, so each method
    /// that changes souls rewrites this text itself.
    /// </summary>
    public Text soulText;

    /// <summary>
    /// Taken from the "NoDestroy" object in Awake. Every sprite table, position table and part name
    /// comes from it, so it must be set before any drawing code runs.
    /// </summary>
    private NoDestroyScript noDestroyScript;
    /// <summary>
    /// Instantiated only when no object named "NoDestroy" already exists.
    /// </summary>
    public GameObject noDestroyPrefab;

    /// <summary>
    /// Jagged table indexed [part][item]. The part order is fixed by the array literal in Awake and
    /// must line up with noDestroyScript.menuString, because the same index picks both the sprite
    /// table and the child name.
    /// </summary>
    private Sprite[][] itemSprites;
    /// <summary>
    /// Parallel to itemSprites: itemPositions[part][item] is the anchored position used for that
    /// sprite.
    /// </summary>
    private PositionInfo[][] itemPositions;

    /// <summary>
    /// alertPopup is reused for every notice and confirmation. Child 1 holds the message. Child 2
    /// is shown alone for one-button notices, and children 3 and 4 are shown together for
    /// two-choice prompts. Child 3's button gets a fresh listener each time.
    /// </summary>
    public GameObject adoptPopup, alertPopup, raisePopup, datePopup, couplePopup, namePopup;
    /// <summary>
    /// Holds two entries per slot, characters[slot*2] and characters[slot*2+1]. An owner saved with
    /// rotate 0 uses the odd entry, and any other rotate uses the even one. A partner is saved with
    /// the opposite rotation, so owner and partner always land in different entries. For example,
    /// in slot 2 a rotate-0 owner uses characters[5] and its partner uses characters[4].
    /// </summary>
    public RectTransform[] characters;
    /// <summary>
    /// Per-slot part indices of the adopted character, or null when the slot is empty. The loops
    /// stop one short of menuString's length, so the last menu entry never gets an index here.
    /// </summary>
    private int[][] characterInfo = new int[5][];
    /// <summary>
    /// Same layout for each slot's partner; null when the slot has no partner.
    /// </summary>
    private int[][] partnerInfo = new int[5][];

    /// <summary>
    /// Awake runs before Start and before any click, so the slot tables are filled before slotClick
    /// can read them.
    /// </summary>
    void Awake()
    {
        // Reuses the persistent holder if an earlier scene created it, so only one copy survives
        // across scene loads.
        GameObject noDestroyObject = GameObject.Find("NoDestroy");
        if (noDestroyObject == null)
        {
            noDestroyObject = (GameObject)Instantiate(noDestroyPrefab);
            noDestroyObject.name = "NoDestroy";
            noDestroyScript = noDestroyObject.GetComponent<NoDestroyScript>();
            DontDestroyOnLoad(noDestroyObject);
        }
        else
        {
            noDestroyScript = noDestroyObject.GetComponent<NoDestroyScript>();
        }

        // This literal defines part indices 0 to 10 in order: hand, top, bottom, horn, hair, face,
        // eye, shoes, leg, skin, wing. dateYesClick relies on index 5 (face) and index 9 (skin).
        itemSprites = new Sprite[][] { noDestroyScript.HandItems, noDestroyScript.TopItems, noDestroyScript.BottomItems, noDestroyScript.HornItems, noDestroyScript.HairItems, noDestroyScript.FaceItems, noDestroyScript.EyeItems, noDestroyScript.ShoesItems, noDestroyScript.LegItems, noDestroyScript.SkinItems, noDestroyScript.WingItems };
        itemPositions = new PositionInfo[][] { noDestroyScript.handPositions, noDestroyScript.topPositions, noDestroyScript.bottomPositions, noDestroyScript.hornPositions, noDestroyScript.hairPositions, noDestroyScript.facePositions, noDestroyScript.eyePositions, noDestroyScript.shoesPositions, noDestroyScript.legPositions, noDestroyScript.skinPositions, noDestroyScript.wingPositions };

        // The slot count of five is also hard-coded in yesClick's duplicate scan.
        for (int i = 0; i < 5; i++)
        {
            // The rotate key alone marks a slot as occupied. deleteYesClick removes only this key
            // and partnerRotate, so the part, like and name keys stay behind until the next
            // adoption overwrites them.
            if (PlayerPrefs.HasKey("adoptSlot" + i + "rotate"))
            {
                int rotate = PlayerPrefs.GetInt("adoptSlot" + i + "rotate", 0);
                // Example: a rotate of 0 in slot 1 picks characters[1*2+1] = characters[3], while
                // a rotate of 180 picks characters[2].
                RectTransform character = characters[i * 2 + (rotate == 0 ? 1 : 0)];
                characterInfo[i] = new int[noDestroyScript.menuString.Length - 1];
                for (int j = 0; j < noDestroyScript.menuString.Length - 1; j++)
                {
                    // A missing part key reads as -1 and is drawn as an empty part.
                    characterInfo[i][j] = PlayerPrefs.GetInt("adoptSlot" + i + noDestroyScript.menuString[j], -1);
                    Image characterImage = (Image)character.Find(noDestroyScript.menuString[j]).GetComponent<Image>();
                    if (characterInfo[i][j] < 0)
                    {
                        // The part is hidden by zero size rather than deactivation. A later
                        // SetNativeSize on the same image restores its size when a part is chosen
                        // again.
                        characterImage.rectTransform.sizeDelta = Vector2.zero;
                    }
                    else
                    {
                        characterImage.sprite = itemSprites[j][characterInfo[i][j]];
                        characterImage.SetNativeSize();
                        characterImage.rectTransform.anchoredPosition = new Vector2(itemPositions[j][characterInfo[i][j]].x, itemPositions[j][characterInfo[i][j]].y);
                    }
                }
                character.gameObject.SetActive(true);
            }
            // Partner keys put "partner" between the slot number and the part name. partnerRotate
            // is saved opposite to the owner's rotate in dateResult, so this picks the other entry
            // of the pair.
            if (PlayerPrefs.HasKey("adoptSlot" + i + "partnerRotate"))
            {
                int rotate = PlayerPrefs.GetInt("adoptSlot" + i + "partnerRotate", 0);
                RectTransform character = characters[i * 2 + (rotate == 0 ? 1 : 0)];
                partnerInfo[i] = new int[noDestroyScript.menuString.Length - 1];
                for (int j = 0; j < noDestroyScript.menuString.Length - 1; j++)
                {
                    partnerInfo[i][j] = PlayerPrefs.GetInt("adoptSlot" + i + "partner" + noDestroyScript.menuString[j], -1);
                    Image characterImage = (Image)character.Find(noDestroyScript.menuString[j]).GetComponent<Image>();
                    if (partnerInfo[i][j] < 0)
                    {
                        characterImage.rectTransform.sizeDelta = Vector2.zero;
                    }
                    else
                    {
                        characterImage.sprite = itemSprites[j][partnerInfo[i][j]];
                        characterImage.SetNativeSize();
                        characterImage.rectTransform.anchoredPosition = new Vector2(itemPositions[j][partnerInfo[i][j]].x, itemPositions[j][partnerInfo[i][j]].y);
                    }
                }
                character.gameObject.SetActive(true);
            }
        }

        // Appending string.Empty turns the int into display text.
        soulText.text = PlayerPrefs.GetInt("souls", 0) + string.Empty;
        fadeImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Texts are found by child index, so reordering children in any popup changes which element
    /// receives which string.
    /// </summary>
    void Start()
    {
        ((Text)adoptPopup.transform.GetChild(2).GetComponent<Text>()).text = LocalizationString.adoptExplain;
        ((Text)adoptPopup.transform.GetChild(3).GetComponentInChildren<Text>()).text = LocalizationString.yes;
        ((Text)adoptPopup.transform.GetChild(4).GetComponentInChildren<Text>()).text = LocalizationString.no;

        ((Text)namePopup.transform.GetChild(2).GetComponent<Text>()).text = LocalizationString.nameExplain;
        // This placeholder text also serves as the default name in nameConfirm and
        // namePartnerConfirm when the field is left empty.
        namePopup.transform.GetChild(1).GetComponent<InputField>().placeholder.GetComponent<Text>().text = LocalizationString.namePlaceholder;
        ((Text)namePopup.transform.GetChild(4).GetComponentInChildren<Text>()).text = LocalizationString.confirm;

        ((Text)alertPopup.transform.GetChild(2).GetComponentInChildren<Text>()).text = LocalizationString.confirm;

        ((Text)datePopup.transform.GetChild(3).GetComponent<Text>()).text = LocalizationString.dateExplain;
        ((Text)datePopup.transform.GetChild(7).GetComponentInChildren<Text>()).text = LocalizationString.yes;
        ((Text)datePopup.transform.GetChild(8).GetComponentInChildren<Text>()).text = LocalizationString.no;

        ((Text)couplePopup.transform.GetChild(13).GetComponent<Text>()).text = LocalizationString.coupleAlertExplain;
    }

    /// <summary>
    /// Button entry point for slot `which`, 0 to 4. A partnerRotate key opens couplePopup; a rotate
    /// key alone opens raisePopup; neither opens adoptPopup. Every button listener is cleared
    /// before a new one is added, so reopening for another slot doesn't leave handlers bound to the
    /// previous slot.
    /// </summary>
    public void slotClick(int which)
    {
        if (PlayerPrefs.HasKey("adoptSlot" + which + "partnerRotate"))
        {
            Transform character = couplePopup.transform.GetChild(2);
            Transform characterP = couplePopup.transform.GetChild(3);
            Transform likeUI = couplePopup.transform.GetChild(4), likePUI = couplePopup.transform.GetChild(5);
            Transform characterName = couplePopup.transform.GetChild(10), characterPName = couplePopup.transform.GetChild(11);

            Transform target, targetP, targetLikeUI, targetLikePUI, targetName, targetPName;

            // GetInt without a default returns 0 when the key is missing.
            int rotate = PlayerPrefs.GetInt("adoptSlot" + which + "rotate");
            // With rotate 0, the owner is drawn in child 3 and the partner in child 2. The like
            // bars and name labels swap the same way, so each stays beside its character.
            if (rotate == 0)
            {
                target = characterP;
                targetP = character;
                targetLikeUI = likePUI;
                targetLikePUI = likeUI;
                targetName = characterPName;
                targetPName = characterName;
            }
            else
            {
                target = character;
                targetP = characterP;
                targetLikeUI = likeUI;
                targetLikePUI = likePUI;
                targetName = characterName;
                targetPName = characterPName;
            }

            // Relies on both characterInfo[which] and partnerInfo[which] being filled for a
            // coupled slot, as Awake and dateResult do.
            for (int i = 0; i < characterInfo[which].Length; i++)
            {
                int slotInfo = characterInfo[which][i];

                Image image = (Image)target.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (slotInfo < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][slotInfo];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][slotInfo].x, itemPositions[i][slotInfo].y);
                }

                slotInfo = partnerInfo[which][i];

                image = (Image)targetP.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (slotInfo < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][slotInfo];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][slotInfo].x, itemPositions[i][slotInfo].y);
                }
            }

            // partnerLike is the random value the partner got on its successful date, and nothing
            // in this class raises it afterwards.
            int like = PlayerPrefs.GetInt("adoptSlot" + which + "like", 0);
            int partnerLike = PlayerPrefs.GetInt("adoptSlot" + which + "partnerLike", 0);

            Button button = (Button)couplePopup.transform.GetChild(7).GetComponent<Button>();
            // When both likes reach 100, the bars and the raise button are replaced by couplePopup
            // child 1.
            if (like >= 100 && partnerLike >= 100)
            {
                couplePopup.transform.GetChild(1).gameObject.SetActive(true);
                targetLikeUI.gameObject.SetActive(false);
                targetLikePUI.gameObject.SetActive(false);
                button.gameObject.SetActive(false);
            }
            else
            {
                couplePopup.transform.GetChild(1).gameObject.SetActive(false);
                // Child 13 shows coupleAlertExplain only while the owner's like is below the
                // partner's. A tie or a higher owner like hides it and deletes the "canBreak" key.
                if (like >= partnerLike)
                {
                    PlayerPrefs.DeleteKey("adoptSlot" + which + "canBreak");
                    couplePopup.transform.GetChild(13).gameObject.SetActive(false);
                }
                else
                {
                    couplePopup.transform.GetChild(13).gameObject.SetActive(true);
                }
                targetLikeUI.gameObject.SetActive(true);
                targetLikePUI.gameObject.SetActive(true);
                targetLikeUI.GetComponentInChildren<Text>().text = like + "/100";
                Vector2 likeSize = targetLikeUI.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta;
                // The bar is 150 units wide at like 100. For like 40: 40*150 = 6000 in integer
                // math, then /100f gives 60. The existing size is read first so only the width
                // changes.
                likeSize.x = like * 150 / 100f;
                targetLikeUI.GetChild(0).GetComponentInChildren<Image>().rectTransform.sizeDelta = likeSize;
                targetLikePUI.GetComponentInChildren<Text>().text = partnerLike + "/100";
                likeSize = targetLikePUI.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta;
                likeSize.x = partnerLike * 150 / 100f;
                targetLikePUI.GetChild(0).GetComponentInChildren<Image>().rectTransform.sizeDelta = likeSize;
                button.gameObject.SetActive(true);
                button.onClick.RemoveAllListeners();
                // like is captured now, and upClick passes this snapshot on. upClick closes
                // couplePopup, so reopening the slot reads the updated value.
                button.onClick.AddListener(() => { upClick(which, like); });
            }
            // A missing name falls back to the localized placeholder.
            targetName.GetComponent<Text>().text = PlayerPrefs.GetString("adoptSlot" + which + "name", LocalizationString.namePlaceholder);
            targetPName.GetComponent<Text>().text = PlayerPrefs.GetString("adoptSlot" + which + "namePartner", LocalizationString.namePlaceholder);

            Button breakButton = (Button)couplePopup.transform.GetChild(8).GetComponent<Button>();
            breakButton.onClick.RemoveAllListeners();
            breakButton.onClick.AddListener(() => { partnerBreakClick(which); });
            Button deleteButton = (Button)couplePopup.transform.GetChild(9).GetComponent<Button>();
            deleteButton.onClick.RemoveAllListeners();
            deleteButton.onClick.AddListener(() => { deleteClick(which); });

            couplePopup.SetActive(true);
        }
        else if (PlayerPrefs.HasKey("adoptSlot" + which + "rotate"))
        {
            Transform character = raisePopup.transform.GetChild(2);
            int rotate = PlayerPrefs.GetInt("adoptSlot" + which + "rotate");
            // Rotation is applied as a Y-axis Euler angle, so stored rotate values act as degrees.
            character.localRotation = Quaternion.Euler(0, rotate, 0);

            for (int i = 0; i < characterInfo[which].Length; i++)
            {
                int info = characterInfo[which][i];
                Image image = (Image)character.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (info < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][info];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][info].x, itemPositions[i][info].y);
                }
            }

            // Captured once for the up-button listener below and for the like bar.
            int like = PlayerPrefs.GetInt("adoptSlot" + which + "like", 0);
            Button upButton = (Button)raisePopup.transform.GetChild(4).GetComponent<Button>();
            upButton.onClick.RemoveAllListeners();
            upButton.onClick.AddListener(() => { upClick(which, like); });
            Button dateButton = (Button)raisePopup.transform.GetChild(5).GetComponent<Button>();
            dateButton.onClick.RemoveAllListeners();
            dateButton.onClick.AddListener(() => { dateClick(which); });
            Button deleteButton = (Button)raisePopup.transform.GetChild(6).GetComponent<Button>();
            deleteButton.onClick.RemoveAllListeners();
            deleteButton.onClick.AddListener(() => { deleteClick(which); });
            Transform likeUI = raisePopup.transform.GetChild(7);
            likeUI.GetComponentInChildren<Text>().text = like + "/100";
            Vector2 size = likeUI.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta;
            // Same scaling as the couple bars: 150 units at like 100.
            size.x = like * 150 / 100f;
            likeUI.GetChild(0).GetComponentInChildren<Image>().rectTransform.sizeDelta = size;

            raisePopup.transform.GetChild(8).GetComponent<Text>().text = PlayerPrefs.GetString("adoptSlot" + which + "name", LocalizationString.namePlaceholder);

            raisePopup.SetActive(true);
        }
        else
        {
            // An empty slot previews the design the player currently has saved under the
            // unprefixed part keys and the unprefixed "rotate" key.
            Transform character = adoptPopup.transform.GetChild(1);
            int rotate = PlayerPrefs.GetInt("rotate", 0);
            character.localRotation = Quaternion.Euler(0, rotate, 0);
            // A fresh array per click. It is captured by the yes listener and later stored
            // directly as characterInfo[which], so it must not be shared between slots.
            int[] characterData = new int[noDestroyScript.menuString.Length - 1];
            for (int i = 0; i < noDestroyScript.menuString.Length - 1; i++)
            {
                int data = PlayerPrefs.GetInt(noDestroyScript.menuString[i], -1);
                characterData[i] = data;
                Image image = (Image)character.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (data < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][data];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][data].x, itemPositions[i][data].y);

                }
            }
            adoptPopup.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
            // The design and rotation are captured as they are now; yesClick and nameConfirm use
            // this copy rather than re-reading PlayerPrefs.
            adoptPopup.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { yesClick(which, characterData, rotate); });
            adoptPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Raising like by one costs like+1 souls, so at like 9 the prompt shows 10. At like 100 or
    /// more, only the single-button notice appears. Both slot popups are closed in either case.
    /// </summary>
    void upClick(int which, int like)
    {
        if (like < 100)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = string.Format(LocalizationString.upExplain, (like + 1));
            alertPopup.transform.GetChild(2).gameObject.SetActive(false);
            Button button = (Button)alertPopup.transform.GetChild(3).GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { upYesClick(which, like); });
            button.gameObject.SetActive(true);
            alertPopup.transform.GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.upMaxExplain;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
        }
        raisePopup.SetActive(false);
        couplePopup.SetActive(false);
        alertPopup.SetActive(true);
    }


    /// <summary>
    /// Checks souls at confirm time. Example: like 9 and 25 souls cost 10, which saves like as 10
    /// and leaves 15 souls. On failure nothing is written. Only PlayerPrefs changes, because
    /// characterInfo holds part indices and not like.
    /// </summary>
    void upYesClick(int which, int like)
    {
        int not = PlayerPrefs.GetInt("souls", 0);
        if (not < like + 1)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.soulLack;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("adoptSlot" + which + "like", like + 1);
            PlayerPrefs.SetInt("souls", not - like - 1);
            soulText.text = (not - like - 1) + string.Empty;
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = string.Format(LocalizationString.upSuccessExplain, (like + 1));
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only shows the confirmation; the actual removal happens in deleteYesClick.
    /// </summary>
    void deleteClick(int which)
    {
        ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.deleteExplain;
        alertPopup.transform.GetChild(2).gameObject.SetActive(false);
        Button button = (Button)alertPopup.transform.GetChild(3).GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { deleteYesClick(which); });
        button.gameObject.SetActive(true);
        alertPopup.transform.GetChild(4).gameObject.SetActive(true);

        raisePopup.SetActive(false);
        couplePopup.SetActive(false);
        alertPopup.SetActive(true);
    }

    /// <summary>
    /// Hides both entries of the pair whichever was showing, then clears the in-memory tables. It
    /// removes the two rotate keys that Awake and slotClick test for occupancy.
    /// </summary>
    void deleteYesClick(int which)
    {
        characters[which * 2].gameObject.SetActive(false);
        characters[which * 2 + 1].gameObject.SetActive(false);
        characterInfo[which] = null;
        partnerInfo[which] = null;
        PlayerPrefs.DeleteKey("adoptSlot" + which + "rotate");
        PlayerPrefs.DeleteKey("adoptSlot" + which + "partnerRotate");

        alertPopup.SetActive(false);
    }

    /// <summary>
    /// Only shows the confirmation; the partner is removed in partnerBreakYesClick.
    /// </summary>
    void partnerBreakClick(int which)
    {
        ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.partnerBreakExplain;
        alertPopup.transform.GetChild(2).gameObject.SetActive(false);
        Button button = (Button)alertPopup.transform.GetChild(3).GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { partnerBreakYesClick(which); });
        button.gameObject.SetActive(true);
        alertPopup.transform.GetChild(4).gameObject.SetActive(true);

        couplePopup.SetActive(false);
        alertPopup.SetActive(true);
    }

    /// <summary>
    /// Hides the entry opposite the owner's: a rotate-0 owner sits at the odd index, so its partner
    /// is at the even one. The owner's entry and keys stay. The partner's part and like keys remain
    /// until the next successful date overwrites them and deletes namePartner.
    /// </summary>
    void partnerBreakYesClick(int which)
    {
        int rotate = PlayerPrefs.GetInt("adoptSlot" + which + "rotate");
        characters[which * 2 + (rotate == 0 ? 0 : 1)].gameObject.SetActive(false);
        partnerInfo[which] = null;
        PlayerPrefs.DeleteKey("adoptSlot" + which + "partnerRotate");

        alertPopup.SetActive(false);
    }

    /// <summary>
    /// On Android the back key arrives as Escape and leaves the scene the same way as the exit
    /// button.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                exitButtonClick();
            }
        }
    }



    /// <summary>
    /// Checks two things before naming: at least 1000 souls, and no occupied slot with exactly the
    /// same part-index sequence (rotation is not compared). Souls are not spent here; nameConfirm
    /// deducts them once the name is confirmed.
    /// </summary>
    void yesClick(int which, int[] data, int rotate)
    {
        int soul = PlayerPrefs.GetInt("souls", 0);
        if (soul < 1000)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.adoptSoulLack;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);

            adoptPopup.SetActive(false);
            alertPopup.SetActive(true);
            return;
        }

        for (int i = 0; i < 5; i++)
        {
            // SequenceEqual compares element by element, so two designs that differ in any single
            // part index both pass.
            if (characterInfo[i] != null && Enumerable.SequenceEqual(characterInfo[i], data))
            {
                ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.sameDevilExplain;
                adoptPopup.SetActive(false);
                alertPopup.transform.GetChild(2).gameObject.SetActive(true);
                alertPopup.transform.GetChild(3).gameObject.SetActive(false);
                alertPopup.transform.GetChild(4).gameObject.SetActive(false);
                alertPopup.SetActive(true);
                return;
            }
        }

        // namePopup child 3 is a shared preview, also reused by dateResult to show the new
        // partner.
        Transform tempCharacter = namePopup.transform.GetChild(3);
        tempCharacter.localRotation = Quaternion.Euler(0, rotate, 0);

        for (int i = 0; i < data.Length; i++)
        {
            int info = data[i];
            Image image = (Image)tempCharacter.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
            if (info < 0)
            {
                image.rectTransform.sizeDelta = Vector2.zero;
            }
            else
            {
                image.sprite = itemSprites[i][info];
                image.SetNativeSize();
                image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][info].x, itemPositions[i][info].y);
            }
        }

        Button button = (Button)namePopup.transform.GetChild(4).GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // The listener carries the same slot, design array and rotation through to nameConfirm.
        button.onClick.AddListener(() => { nameConfirm(which, data, rotate); });

        adoptPopup.SetActive(false);
        // The field is cleared and then focused, so each naming starts blank with the cursor
        // ready.
        namePopup.transform.GetComponentInChildren<InputField>().text = string.Empty;
        namePopup.SetActive(true);
        namePopup.transform.GetComponentInChildren<InputField>().ActivateInputField();
    }

    /// <summary>
    /// Stores the captured array itself as characterInfo[which], then saves each part, resets like
    /// to 0 and writes the rotate key that marks the slot occupied. It deducts 1000 souls without
    /// re-checking, relying on yesClick's check.
    /// </summary>
    void nameConfirm(int which, int[] data, int rotate)
    {
        // Same entry choice as Awake, so after a reload the character appears in this entry again.
        RectTransform character = characters[which * 2 + (rotate == 0 ? 1 : 0)];

        //adopt
        characterInfo[which] = data;
        for (int i = 0; i < data.Length; i++)
        {
            PlayerPrefs.SetInt("adoptSlot" + which + noDestroyScript.menuString[i], data[i]);
            Image image = (Image)character.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
            if (data[i] < 0)
            {
                image.rectTransform.sizeDelta = Vector2.zero;
            }
            else
            {
                image.sprite = itemSprites[i][data[i]];
                image.SetNativeSize();
                image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][data[i]].x, itemPositions[i][data[i]].y);
            }
        }
        PlayerPrefs.SetInt("adoptSlot" + which + "like", 0);
        // Written after the parts, like and name keys are set; this key decides occupancy on the
        // next load.
        PlayerPrefs.SetInt("adoptSlot" + which + "rotate", rotate);

        int soul = PlayerPrefs.GetInt("souls", 0);
        PlayerPrefs.SetInt("souls", soul - 1000);
        soulText.text = (soul - 1000) + string.Empty;

        InputField nameField = namePopup.transform.GetComponentInChildren<InputField>();
        string nameResult = nameField.text;
        // An empty entry takes the placeholder text, which Start set to the localized default
        // name.
        if (nameResult.Equals(string.Empty))
        {
            nameResult = nameField.placeholder.GetComponent<Text>().text;
        }
        PlayerPrefs.SetString("adoptSlot" + which + "name", nameResult);

        character.gameObject.SetActive(true);
        namePopup.SetActive(false);
    }

    /// <summary>
    /// Only shows the confirmation; souls are spent in dateYesClick.
    /// </summary>
    void dateClick(int which)
    {
        ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.dateAlertExplain;
        alertPopup.transform.GetChild(2).gameObject.SetActive(false);
        Button button = (Button)alertPopup.transform.GetChild(3).GetComponent<Button>();
        button.gameObject.SetActive(true);
        alertPopup.transform.GetChild(4).gameObject.SetActive(true);
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { dateYesClick(which); });

        raisePopup.SetActive(false);
        alertPopup.SetActive(true);
    }

    /// <summary>
    /// Spends 100 souls on confirm, before the outcome is known. The owner is drawn in one area and
    /// a random partner in the other, with sides swapped by rotate. Each part gets Random.Range(-1,
    /// count), so a missing part (-1) is possible except at indices 5 and 9, which start at 0.
    /// </summary>
    void dateYesClick(int which)
    {
        int soul = PlayerPrefs.GetInt("souls", 0);
        if (soul < 100)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.soulLack;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("souls", soul - 100);
            soulText.text = (soul - 100) + string.Empty;

            Transform ran1 = datePopup.transform.GetChild(1), ran2 = datePopup.transform.GetChild(2);
            int rotate = PlayerPrefs.GetInt("adoptSlot" + which + "rotate", 0);
            int pLike = PlayerPrefs.GetInt("adoptSlot" + which + "like", 0);
            // The integer overload excludes the upper bound, so the partner's like is 0 to 99.
            int ranLike = UnityEngine.Random.Range(0, 100);
            Transform spawnArea, targetArea;
            if (rotate == 0)
            {
                spawnArea = ran2;
                targetArea = ran1;
                datePopup.transform.GetChild(4).GetComponent<Text>().text = ranLike + "/100";
                datePopup.transform.GetChild(5).GetComponent<Text>().text = pLike + "/100";
            }
            else
            {
                spawnArea = ran1;
                targetArea = ran2;
                datePopup.transform.GetChild(4).GetComponent<Text>().text = pLike + "/100";
                datePopup.transform.GetChild(5).GetComponent<Text>().text = ranLike + "/100";
            }

            // Filled in the loop and captured for dateResult; it becomes the partner design only
            // if the date succeeds.
            int[] randomCharacter = new int[noDestroyScript.menuString.Length - 1];
            for (int i = 0; i < noDestroyScript.menuString.Length - 1; i++)
            {
                Image image = (Image)spawnArea.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (characterInfo[which][i] < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][characterInfo[which][i]];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][characterInfo[which][i]].x, itemPositions[i][characterInfo[which][i]].y);
                }

                int random = -1;
                // Example: a part with 4 sprites yields -1 to 3, while parts 5 and 9 yield 0 to 3
                // and always get an item.
                if (i == 5 || i == 9)
                {
                    random = 0;
                }
                int result = UnityEngine.Random.Range(random, itemSprites[i].Length);
                randomCharacter[i] = result;
                image = (Image)targetArea.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (result < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][result];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][result].x, itemPositions[i][result].y);
                }
            }

            Button button = (Button)datePopup.transform.GetChild(7).GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            // The partner's rotation is the opposite of the owner's: 180 when the owner's is 0,
            // otherwise 0.
            button.onClick.AddListener(() => { dateResult(which, randomCharacter, pLike, ranLike, rotate == 0 ? 180 : 0); });
            // The yes and no buttons are hidden while the move animation starts.
            button.gameObject.SetActive(false);
            datePopup.transform.GetChild(8).gameObject.SetActive(false);

            alertPopup.SetActive(false);
            datePopup.SetActive(true);
            datePopup.transform.GetChild(6).gameObject.SetActive(true);
            // The animation direction follows the owner's side: "moveLeft" for rotate 0,
            // "moveRight" otherwise.
            datePopup.transform.GetChild(6).GetComponentInChildren<Animator>().Play(rotate == 0 ? "moveLeft" : "moveRight");
        }
    }
    /// <summary>
    /// The date succeeds when the owner's like is at least the partner's. Example: an owner at 40
    /// beats a partner at 37, loses to one at 55, and wins a tie. On success the random design
    /// becomes partnerInfo[which], is drawn into the slot entry and the name preview, and is saved
    /// under the partner keys.
    /// </summary>
    void dateResult(int which, int[] randomCharacter, int playerLike, int partnerLike, int rotate)
    {
        if (playerLike < partnerLike)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.dateFailExplain;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
            alertPopup.SetActive(true);
        }
        else
        {
            partnerInfo[which] = randomCharacter;
            // rotate here is the partner's, so 180 picks which*2, the entry opposite a rotate-0
            // owner's odd index.
            RectTransform temp = characters[which * 2 + (rotate == 0 ? 1 : 0)];
            Transform tempCharacter = namePopup.transform.GetChild(3);
            tempCharacter.localRotation = Quaternion.Euler(0, rotate, 0);
            for (int i = 0; i < randomCharacter.Length; i++)
            {
                Image image = (Image)temp.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                Image imageP = (Image)tempCharacter.Find(noDestroyScript.menuString[i]).GetComponent<Image>();
                if (randomCharacter[i] < 0)
                {
                    image.rectTransform.sizeDelta = Vector2.zero;
                    imageP.rectTransform.sizeDelta = Vector2.zero;
                }
                else
                {
                    image.sprite = itemSprites[i][randomCharacter[i]];
                    image.SetNativeSize();
                    image.rectTransform.anchoredPosition = new Vector2(itemPositions[i][randomCharacter[i]].x, itemPositions[i][randomCharacter[i]].y);
                    imageP.sprite = itemSprites[i][randomCharacter[i]];
                    imageP.SetNativeSize();
                    imageP.rectTransform.anchoredPosition = new Vector2(itemPositions[i][randomCharacter[i]].x, itemPositions[i][randomCharacter[i]].y);
                }

                PlayerPrefs.SetInt("adoptSlot" + which + "partner" + noDestroyScript.menuString[i], randomCharacter[i]);
            }

            PlayerPrefs.SetInt("adoptSlot" + which + "partnerLike", partnerLike);
            PlayerPrefs.SetInt("adoptSlot" + which + "partnerRotate", rotate);
            // The old partner name is removed, so the placeholder shows until namePartnerConfirm
            // saves a new one.
            PlayerPrefs.DeleteKey("adoptSlot" + which + "namePartner");

            temp.gameObject.SetActive(true);

            Button button = (Button)namePopup.transform.GetChild(4).GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { namePartnerConfirm(which); });
            datePopup.SetActive(false);
            namePopup.transform.GetComponentInChildren<InputField>().text = string.Empty;
            namePopup.SetActive(true);
            namePopup.transform.GetComponentInChildren<InputField>().ActivateInputField();
        }
        // Runs on both paths, so datePopup is closed whether the date failed or succeeded.
        datePopup.SetActive(false);
    }

    /// <summary>
    /// Saves the partner name with the same placeholder fallback as nameConfirm.
    /// </summary>
    void namePartnerConfirm(int which)
    {
        InputField nameField = namePopup.transform.GetComponentInChildren<InputField>();
        string nameResult = nameField.text;
        if (nameResult.Equals(string.Empty))
        {
            nameResult = nameField.placeholder.GetComponent<Text>().text;
        }
        PlayerPrefs.SetString("adoptSlot" + which + "namePartner", nameResult);

        namePopup.SetActive(false);
    }

    //UIs
    public void exitButtonClick()
    {
        // Invoke looks up LoadMainScene by its string name after 0.5 seconds so the fade can play;
        // renaming that method breaks the call without a compile error.
        fadeImage.GetComponent<Animator>().Play("fadeOut");
        Invoke("LoadMainScene", 0.5f);
    }
    void LoadMainScene()
    {
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Caps rewarded ads at 12 per day, keyed on the local date formatted MM/dd/yyyy. Any date
    /// string different from the stored one resets the count to 0. The count is passed to
    /// ShowRewardedAdoptAd, and nothing here increments it.
    /// </summary>
    public void adpotAdsClick()
    {
        var day = PlayerPrefs.GetString("adsDay", string.Empty);
        var nowDate = System.DateTime.Now.ToString("MM/dd/yyyy");

        if (!nowDate.Equals(day))
        {
            PlayerPrefs.SetInt("adsCount", 0);
            PlayerPrefs.SetString("adsDay", nowDate);
        }

        int count = PlayerPrefs.GetInt("adsCount", 0);
        if (count >= 12)
        {
            ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.adLimit;
            alertPopup.transform.GetChild(2).gameObject.SetActive(true);
            alertPopup.transform.GetChild(3).gameObject.SetActive(false);
            alertPopup.transform.GetChild(4).gameObject.SetActive(false);
            alertPopup.SetActive(true);
        }
        else
        {
            noDestroyScript.ShowRewardedAdoptAd(count);
        }
    }

    /// <summary>
    /// Adds 30 souls, shows the gain notice over a closed adoptPopup, and updates soulText to
    /// match.
    /// </summary>
    public void increaseSouls()
    {
        ((Text)alertPopup.transform.GetChild(1).GetComponent<Text>()).text = LocalizationString.soulGain30;
        alertPopup.transform.GetChild(2).gameObject.SetActive(true);
        alertPopup.transform.GetChild(3).gameObject.SetActive(false);
        alertPopup.transform.GetChild(4).gameObject.SetActive(false);

        adoptPopup.SetActive(false);
        alertPopup.SetActive(true);

        int not = PlayerPrefs.GetInt("souls", 0);
        PlayerPrefs.SetInt("souls", not + 30);

        soulText.text = (not + 30) + string.Empty;
    }
}
