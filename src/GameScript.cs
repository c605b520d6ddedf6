/*
 * Runs a 16-card memory-matching minigame that uses character outfits as card faces. Awake reads
 * the shared NoDestroy object and PlayerPrefs, deals eight pairs (one pair shows the player's own
 * character), shuffles them, and builds each card's hidden face. The UI calls cardClick with a
 * card index, which fills a two-slot selection and either scores a match or starts returnCards to
 * flip a wrong pair back. Update runs the timer only after confirmButtonClick sets the playing
 * state. Clearing all pairs, running out of time or pressing the Android back button leads to
 * exitButtonClick, which fades out and loads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour {
    enum CardStatus {
        hide,
        show,
        correct
    }
    enum GameStatus {
        ready,
        playing,
        gameOver,
        clear
    }
    /// <summary>
    /// A slot holding -1 is empty; clicks are accepted only while a slot is free, and both slots
    /// are reset after a match or by returnCards.
    /// </summary>
    private int[] currentCardFlip = new int[] { -1, -1 }; //뒤집은 카드의 index값이 저장된다.
    private int correctCount = 0;
    /// <summary>
    /// Holds a GameStatus cast to int; it starts at 0 (ready), so the timer does not run until
    /// confirmButtonClick.
    /// </summary>
    private int gameStatus;
    private float timeLeft = 50f;
    public Image fadeImage;
    public Text soulText;
    public Text timeText;
    public GameObject explainBack;
    private PositionInfo[][] itemPositions;
    public GameObject noDestroyPrefab;
    public RectTransform characterPrefab;
    private NoDestroyScript noDestroyScript;
    private Sprite[][] itemSprites;
    public GameObject[] cardImages;
    /// <summary>
    /// cardsInfo[card][category] is an item index into itemSprites[category], or -1 for no item;
    /// both cards of a pair share one array instance.
    /// </summary>
    private int[][] cardsInfo = new int[16][]; //카드들의 정보가 담겨있다.
    private int[] characterData; //사용자의 캐릭터 정보
    public Text showUpPrefab;

    public void ButtonClick() { //PlusButton 테스트용
        noDestroyScript.BuyAllItems();
    }

    private void Awake() {
        /*게임 내에서 필요한 정보를 받아옴*/
        GameObject nds = GameObject.Find("NoDestroy");
        // Reuses an existing NoDestroy object if a previous scene left one, otherwise creates it
        // and keeps it across scene loads.
        if (nds == null) {
            nds = Instantiate(noDestroyPrefab);
            nds.name = "NoDestroy";
            noDestroyScript = nds.GetComponent<NoDestroyScript>();
            DontDestroyOnLoad(nds);
        }
        else {
            noDestroyScript = nds.GetComponent<NoDestroyScript>();
        }
        // The category order here must match menuString's order, because index j selects both the
        // sprite list and the child named menuString[j].
        itemSprites = new Sprite[][] { noDestroyScript.HandItems,
            noDestroyScript.TopItems, noDestroyScript.BottomItems, noDestroyScript.HornItems,
            noDestroyScript.HairItems, noDestroyScript.FaceItems, noDestroyScript.EyeItems,
            noDestroyScript.ShoesItems, noDestroyScript.LegItems, noDestroyScript.SkinItems, noDestroyScript.WingItems
        };
        itemPositions = new PositionInfo[][] { noDestroyScript.handPositions,
            noDestroyScript.topPositions , noDestroyScript.bottomPositions,noDestroyScript.hornPositions,
            noDestroyScript.hairPositions ,noDestroyScript.facePositions, noDestroyScript.eyePositions,
            noDestroyScript.shoesPositions, noDestroyScript.legPositions, noDestroyScript.skinPositions, noDestroyScript.wingPositions
        };
        /*사용자 캐릭터 정보 받아오기*/
        characterData = new int[noDestroyScript.menuString.Length - 1];

        for (int i = 0; i < noDestroyScript.menuString.Length - 1; i++) {
            // A category with no saved key reads as -1, meaning that part is left empty.
            int temp = PlayerPrefs.GetInt(noDestroyScript.menuString[i],-1);

            characterData[i] = temp;
        }
        //사용자 캐릭터에 가지고 있는 아이템 저장
        cardsInfo[0] = characterData;
        // Both cards share the characterData array itself, which is how Equals (reference equality
        // for arrays) later identifies this pair and the "own" cards.
        cardsInfo[1] = characterData;
        for (int i = 2; i < 16; i += 2) {
            int[] cardInfo = new int[noDestroyScript.menuString.Length - 1];
            for (int j = 0; j < noDestroyScript.menuString.Length - 1; j++) {
                int _value = -1;
                // Categories 5 and 9 start at 0, so they always get an item; the others may roll
                // -1 and stay empty. Random.Range with ints excludes its upper bound, e.g. 4
                // sprites give -1..3.
                if (j == 5 || j == 9) {
                    _value = 0;
                }
                int random = Random.Range(_value, itemSprites[j].Length);
                cardInfo[j] = random;
            }
            cardsInfo[i] = cardInfo;
            // One array fills both cards, so a pair matches by reference even if another pair
            // happened to roll the same items.
            cardsInfo[i + 1] = cardInfo;
        }
        //카드를 섞는다.
        for (int i = 0; i < 16; i++) {
            int[] temp = cardsInfo[i];
            // Swaps card i with any of the 16 positions, pairs included, so pairs end up spread
            // across the board.
            int randomIndex = Random.Range(0, 16);
            cardsInfo[i] = cardsInfo[randomIndex];
            cardsInfo[randomIndex] = temp;
        }

        for (int i = 0; i < cardImages.Length; i++) { //카드 16장을 만든다.
            // The character is instantiated before the label, so the character is child 0 and the
            // label child 1 of a card; cardClick and returnCards rely on that order.
            RectTransform character = Instantiate(characterPrefab, cardImages[i].transform);
            Text text = Instantiate(showUpPrefab, cardImages[i].transform);
            character.localPosition = Vector2.zero;
            character.localScale = new Vector2(0.3f, 0.3f);
            for (int j = 0; j < character.childCount; j++) {
                Image image = character.Find(noDestroyScript.menuString[j]).GetComponent<Image>();
                if (cardsInfo[i][j] < 0) {
                    // A negative index hides that part by shrinking it to zero size instead of
                    // assigning a sprite.
                    image.rectTransform.sizeDelta = Vector2.zero;
                    continue;
                }
                image.sprite = itemSprites[j][cardsInfo[i][j]];
                image.SetNativeSize();
                image.rectTransform.anchoredPosition = new Vector2(
                    itemPositions[j][cardsInfo[i][j]].x, itemPositions[j][cardsInfo[i][j]].y);
            }
            // Only the two cards holding the player's own character are tagged "own", and they are
            // worth 2 souls instead of 1.
            if (cardsInfo[i].Equals(characterData)) {
                cardImages[i].tag = "own";
                text.text = "+2";
            }
            else {
                cardImages[i].tag = "Untagged";
                text.text = "+1";
            }
            // Faces and labels start hidden and are revealed by the card's flip animation and by
            // cardClick on a match.
            character.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }

        soulText.text = PlayerPrefs.GetInt("souls", 0) + string.Empty;
        fadeImage.gameObject.SetActive(true);
    }

    private void Start() {
        explainBack.transform.GetChild(0).GetComponentInChildren<Text>().text = LocalizationString.confirm;
        explainBack.transform.GetChild(1).GetComponent<Text>().text = LocalizationString.gameExplain;
    }

    public void cardClick(int which) {
        GameObject clicked = cardImages[which]; //클릭한 object 저장
        CardScript script = clicked.GetComponent<CardScript>();
        // Only the gameOver state blocks clicks; ready and clear do not.
        if (gameStatus == (int)GameStatus.gameOver) return; // Once the time has run out, cards no longer turn.
        if (script.cardStatus == (int)CardStatus.hide) { //숨겨진 카드인경우 
            if (currentCardFlip[0] == -1) {
                currentCardFlip[0] = which;
            }
            else if (currentCardFlip[1] == -1 && currentCardFlip[0] != which) {
                currentCardFlip[1] = which;
            }
            else {
                // Reached when both slots are taken (a wrong pair is still waiting in returnCards)
                // or the same card is clicked twice.
                return; //카드 2장을 완전히 열었거나, 카드가 2장 뒤집어졌을때 클릭을 막음.
            }
        }
        clicked.GetComponent<Button>().enabled = false; //버튼 비활성화
        clicked.GetComponent<Animator>().Play("FlipHalf");
        // Both slots are set only on the second click of a turn, so scoring happens once per pair.
        if (currentCardFlip[1] != -1 && currentCardFlip[0] != -1) { //카드가 2장 열렸을때
            if (cardsInfo[currentCardFlip[0]].Equals(cardsInfo[currentCardFlip[1]])) { //맞는 카드일경우
                // The tag of the second card is enough, because both cards of a pair share one
                // array and so carry the same tag.
                if (clicked.tag == "own") {
                    PlayerPrefs.SetInt("souls", PlayerPrefs.GetInt("souls", 0) + 2);
                }
                else {
                    PlayerPrefs.SetInt("souls", PlayerPrefs.GetInt("souls", 0) + 1);
                }
                soulText.text = PlayerPrefs.GetInt("souls", 0) + string.Empty;
                for (int i = 0; i < 2; i++) {
                    GameObject card = cardImages[currentCardFlip[i]];
                    card.GetComponent<CardScript>().cardStatus = (int)CardStatus.correct;
                    // Shows the "+1"/"+2" label that Awake created as child 1.
                    card.transform.GetChild(1).gameObject.SetActive(true);
                }
                currentCardFlip[0] = -1;
                currentCardFlip[1] = -1;
                correctCount++;
                // Eight pairs of 16 cards clear the board and award a bonus of 3 souls on top of
                // the last match.
                if (correctCount >= 8) {
                    gameStatus = (int)GameStatus.clear;
                    PlayerPrefs.SetInt("souls", PlayerPrefs.GetInt("souls", 0) + 3);
                    soulText.text = PlayerPrefs.GetInt("souls", 0) + string.Empty;
                    for (int i = 0; i < cardImages.Length; i++) {
                        Transform tr = cardImages[i].transform.GetChild(1);
                        // Each label is turned off before being set to "+3" and turned on again,
                        // so all 16 show the bonus.
                        tr.gameObject.SetActive(false);
                        tr.GetComponent<Text>().text = "+3";
                        tr.localScale = Vector3.one;
                        tr.gameObject.SetActive(true);
                    }
                    Invoke("exitButtonClick", 2f);
                }
            }
            else { //틀린 카드일경우
                StartCoroutine(returnCards());
            }
        }
    }

    public IEnumerator returnCards() { //카드 뒤집는 애니메이션과 중복되기 때문에 딜레이를 준다.
        // Waits 1 second so the wrong pair stays visible while the flip animation finishes; the
        // full slots block new flips until then.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < 2; i++) {
            GameObject tempCard = cardImages[currentCardFlip[i]];
            if (tempCard != null) {
                tempCard.GetComponent<Image>().color = Color.white; //색깔 초기화
                tempCard.GetComponent<Image>().sprite = noDestroyScript.cardBack; //카드 뒷면으로 변경
                tempCard.transform.GetChild(0).gameObject.SetActive(false); //자식 비활성화
                tempCard.GetComponent<CardScript>().cardStatus = (int)CardStatus.hide;
                tempCard.GetComponent<Button>().enabled = true; //버튼 활성화
            }
        }
        currentCardFlip[0] = -1;
        currentCardFlip[1] = -1;
    }

    public void confirmButtonClick() {
        gameStatus = (int)GameStatus.playing;
        explainBack.SetActive(false);
    }

    public void exitButtonClick() {
        fadeImage.GetComponent<Animator>().Play("fadeOut");
        // The 0.5-second delay lets the fade-out animation play before the scene changes.
        Invoke("LoadMainScene", 0.5f);
    }

    private void LoadMainScene(){
        SceneManager.LoadScene("MainScene");
    }

    private void Update() {
        if (gameStatus == (int)GameStatus.playing) {
            timeLeft -= Time.deltaTime;
            // The cast truncates, e.g. 49.7 seconds shows "49".
            timeText.text = (int)timeLeft + string.Empty;
            if (timeLeft <= 0f) {
                // Leaving the playing state stops this block, so the exit is scheduled only once.
                gameStatus = (int)GameStatus.gameOver;
                Invoke("exitButtonClick", 2f);
            }
        }
        if (Application.platform == RuntimePlatform.Android) {
            //Android back button.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                exitButtonClick();
            }
        }
    }
}
