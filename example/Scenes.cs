/*
 * Builds MainScene, GameScene and AdoptScene as object trees for the game's scripts. Register must
 * run first. It makes the shared prefabs, blank sprites and Resources entries as static fields,
 * then registers the three builders with SceneManager, which runs one when a load is processed.
 * Each builder puts a script on a root Canvas, creates children through Add, Button, Closes and
 * Figure, and sets the script's fields to them. It also reads the statics that Register filled.
 * Popups start inactive.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: builds MainScene, GameScene and AdoptScene with the objects, prefabs, blank
/// placeholder art, animation events and button wiring that the scripts expect.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared by every builder and by Figure, which reads its menuString; it is set first in
    /// Register because Figure is called for characterPrefab later in that same method.
    /// </summary>
    static GameObject noDestroyPrefab;
    static Image itemPref;
    static RectTransform soulPref, characterPrefab;
    static Text showUpPrefab;
    static Sprite clearImage;

    /// <summary>Makes the prefabs and the Resources art once, and registers the three scenes.</summary>
    public static void Register()
    {
        noDestroyPrefab = Prefab("NoDestroy");
        // The script is added here so that its initialised fields, menuString and the position
        // arrays, can size every sprite set below.
        NoDestroyScript data = noDestroyPrefab.AddComponent<NoDestroyScript>();
        // Every item count comes from the position data, so the counts live in one place.
        foreach (string category in data.menuString.Take(11))
        {
            // For example Hand reads handPositions, which has six entries, so count is 6.
            int count = Positions(data, category).Length;
            // The field name must match exactly. Hand sets HandItems to six 200x200 sprites, Hand0
            // to Hand5; a category with no such field makes GetField return null and SetValue
            // throw.
            typeof(NoDestroyScript).GetField(category + "Items").SetValue(data, Blank(category, count, 200, 200));
            // Icons get the same count as worn sprites, so icon i and item i of a category line
            // up, e.g. Handicon3 with Hand3.
            Resources.Add(category + "icon", Blank(category + "icon", count, 90, 90));
        }
        // One 90x90 menu sprite for all twelve categories, Back included, named menuHand through
        // menuBack.
        Resources.Add("MenuItems", data.menuString.Select(category => new Sprite("menu" + category, 90, 90)).ToArray());
        // Back's count comes from backPositions (six entries), and its 700x1200 sprites live only
        // in Resources.
        Resources.Add("Back", Blank("Back", data.backPositions.Length, 700, 1200));
        Resources.Add("Backicon", Blank("Backicon", data.backPositions.Length, 90, 90));
        // GameScene's cards start on cardBack and call SetNativeSize with it.
        data.cardFront = new Sprite("cardFront", 150, 200);
        data.cardBack = new Sprite("cardBack", 150, 200);
        clearImage = new Sprite("clear", 90, 90);

        itemPref = Prefab("itemPref").AddComponent<Image>();
        itemPref.rectTransform.sizeDelta = new Vector2(90, 90);
        itemPref.gameObject.AddComponent<Button>();
        soulPref = (RectTransform)Prefab("soulPref").transform;
        soulPref.gameObject.AddComponent<Image>().sprite = new Sprite("soul", 60, 60);
        soulPref.sizeDelta = new Vector2(60, 60);
        soulPref.gameObject.AddComponent<Button>();
        // A null parent makes a root object. This call must follow the assignment of
        // noDestroyPrefab, since Figure reads its menuString.
        characterPrefab = Figure("characterPrefab", null);
        characterPrefab.gameObject.MakePrefab();
        showUpPrefab = Prefab("showUpPrefab").AddComponent<Text>();

        // This only registers the builders. Each runs later, when SceneManager.Frame processes a
        // LoadScene request.
        SceneManager.AddScene("MainScene", MainScene);
        SceneManager.AddScene("GameScene", GameScene);
        SceneManager.AddScene("AdoptScene", AdoptScene);
    }

    static PositionInfo[] Positions(NoDestroyScript data, string category)
    {
        // The category is lowercased to find the field, so Hand reads handPositions and Back reads
        // backPositions.
        return (PositionInfo[])typeof(NoDestroyScript).GetField(category.ToLower() + "Positions").GetValue(data);
    }

    static Sprite[] Blank(string name, int count, float width, float height)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i, width, height)).ToArray();
    }

    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.MakePrefab();
        return prefab;
    }

    static GameObject Add(string name, Transform parent, bool active = true)
    {
        GameObject child = new GameObject(name);
        // Passing false keeps the new object's local values relative to the parent; a null parent
        // leaves it a root. An active value of false is how popups start hidden.
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Add(name, parent, active).AddComponent<T>();
    }

    /// <summary>A button, wired to onClick, with a Text child as its label when it has one.</summary>
    static Button Button(string name, Transform parent, Action onClick, string label = null, bool active = true)
    {
        Button button = Add<Button>(name, parent, active);
        // A null onClick leaves the button with no listener, so clicking it does nothing unless a
        // script adds one.
        if (onClick != null) button.onClick.AddListener(onClick);
        // The label is a Text child named by label, which Label finds later.
        if (label != null) Add<Text>(label, button.transform);
        return button;
    }

    static Text Label(Button button)
    {
        // Finds the label added by Button, because the button's own object has no Text; gives null
        // for a button made without a label.
        return button.GetComponentInChildren<Text>();
    }

    static Button Closes(string name, GameObject popup, string label = null)
    {
        // The button sits inside the popup it deactivates, so it hides along with it.
        return Button(name, popup.transform, () => popup.SetActive(false), label);
    }

    /// <summary>A character figure: one Image a category, named as the category.</summary>
    static RectTransform Figure(string name, Transform parent, bool active = true)
    {
        GameObject figure = Add(name, parent, active);
        // Children are made in menuString order, so child i is category i: Hand at 0 up to Wing at
        // 10. MainScene relies on that order.
        foreach (string category in noDestroyPrefab.GetComponent<NoDestroyScript>().menuString.Take(11)) Add<Image>(category, figure.transform);
        return (RectTransform)figure.transform;
    }

    static Image Fade(Transform canvas)
    {
        Image fade = Add<Image>("fadeImage", canvas);
        // No events are added to this Animator, so a state played on it schedules nothing.
        fade.gameObject.AddComponent<Animator>();
        return fade;
    }

    static Transform Like(string name, Transform parent)
    {
        Transform like = Add(name, parent).transform;
        Add<Image>("bar", like);
        Add<Text>("text", like);
        return like;
    }

    static RectTransform Scroll(string name, Transform parent)
    {
        GameObject scroll = Add(name, parent);
        // The content holder is reached by the path name/Viewport/Content; only the scroll root is
        // returned.
        Add("Content", Add("Viewport", scroll.transform).transform);
        return (RectTransform)scroll.transform;
    }

    static void MainScene()
    {
        GameObject canvas = new GameObject("Canvas");
        MainScript main = canvas.AddComponent<MainScript>();
        canvas.AddComponent<FixedScreenSize>();
        Transform c = canvas.transform;

        main.mainBack = Add<Image>("mainBack", c).gameObject;
        Transform m = main.mainBack.transform;
        main.menusScroll = Scroll("menusScroll", m);
        main.itemsScroll = Scroll("itemsScroll", m);
        // Order matters to anything indexing buttons: reverse, soul, box, ads, pay, game, then the
        // slots. The slot listeners pass 1, 2 and 3, counting from 1.
        main.buttons = new Button[] {
            Button("reverseButton", m, main.reverseClick), Button("soulButton", m, main.soulButtonClick),
            Button("boxButton", m, main.boxClick), Button("adsButton", m, main.adsItemClick), Button("payButton", m, main.payClick),
            Button("gameButton", m, main.gameButtonClick), Button("slot1", m, () => main.slotButtonClick(1)),
            Button("slot2", m, () => main.slotButtonClick(2)), Button("slot3", m, () => main.slotButtonClick(3))
        }.Select(button => button.gameObject).ToArray();
        // Starts inactive, with a label child named Text.
        main.adoptButton = Button("adoptButton", m, main.adoptButtonClick, "Text", false).gameObject;
        Button("hideButton", m, main.hideClick);

        main.character = Figure("character", c);
        // parts[i] is the figure's child i; for example parts[3] is the Horn image, assigned to
        // cHorn below.
        Image[] parts = Enumerable.Range(0, 11).Select(i => main.character.GetChild(i).GetComponent<Image>()).ToArray();
        main.cHand = parts[0]; main.cTop = parts[1]; main.cBottom = parts[2]; main.cHorn = parts[3];
        main.cHair = parts[4]; main.cFace = parts[5]; main.cEye = parts[6]; main.cShoes = parts[7];
        main.cLeg = parts[8]; main.cSkin = parts[9]; main.cWing = parts[10];
        main.soulText = Add<Text>("soulText", c);
        main.timeRemain = Add<Text>("timeRemain", c);

        main.pointBack = Add("pointBack", c, false);
        main.soulsArea = (RectTransform)Add("soulsArea", main.pointBack.transform).transform;
        Button("backButton", main.pointBack.transform, main.toMainButtonClick);

        main.gachaBack = Add("gachaBack", c, false);
        Transform g = main.gachaBack.transform;
        main.gachaCloset = Add<Image>("gachaCloset", g).gameObject;
        main.gachaItem = Add<Image>("gachaItem", g);
        main.gachaText = Add<Text>("gachaText", g);
        Button gachaConfirm = Button("gachaConfirm", g, main.boxConfirmClick, "gachaConfirmText");
        main.gachaConfirm = gachaConfirm.gameObject;
        main.gachaConfirmText = Label(gachaConfirm);

        main.randomBack = Add("randomBack", c, false);
        Transform r = main.randomBack.transform;
        main.randomExplainText = Add<Text>("randomExplainText", r);
        main.randomConfirmText = Label(Closes("randomConfirm", main.randomBack, "randomConfirmText"));
        // slotLeft and slotRight get no listener; only their labels go to the script.
        main.slotLeftText = Label(Button("slotLeft", r, null, "slotLeftText"));
        main.slotRightText = Label(Button("slotRight", r, null, "slotRightText"));
        // These two figures get no script field, so they are reached only by path, such as
        // Canvas/randomBack/left/Hand.
        Figure("left", r);
        Figure("right", r);
        Closes("closeButton", main.randomBack);

        main.payBack = Add("payBack", c, false);
        Transform p = main.payBack.transform;
        main.payText = Add<Text>("payText", p);
        main.yesText = Label(Button("yesButton", p, main.payYesClick, "yesText"));
        main.noText = Label(Button("noButton", p, main.payNoClick, "noText"));
        main.payRestore = Button("restoreButton", p, main.restoreClick, "restoreText");
        main.restoreText = Label(main.payRestore);

        // It is created after every other canvas child, so it is the last sibling, which Unity UI
        // draws on top.
        main.fadeImage = Fade(c);
        // These come from Register's statics, so Register must have run before this builder.
        main.itemPref = itemPref;
        main.soulPref = soulPref;
        main.noDestroyPrefab = noDestroyPrefab;
        main.clearImage = clearImage;
    }

    static void GameScene()
    {
        GameObject canvas = new GameObject("Canvas");
        GameScript game = canvas.AddComponent<GameScript>();
        Transform c = canvas.transform;
        game.soulText = Add<Text>("soulText", c);
        game.timeText = Add<Text>("timeText", c);
        Transform cards = Add("cards", c).transform;
        // Each card's lambda gets its own i from Select, so card 5's button calls cardClick(5).
        game.cardImages = Enumerable.Range(0, 16).Select(i =>
        {
            Image card = Add<Image>("card" + i, cards);
            card.sprite = noDestroyPrefab.GetComponent<NoDestroyScript>().cardBack;
            card.SetNativeSize();
            card.gameObject.AddComponent<Button>().onClick.AddListener(() => game.cardClick(i));
            Animator animator = card.gameObject.AddComponent<Animator>();
            // Playing FlipHalf calls flipHalf 0.25 seconds later and flipFinish at 0.5 seconds, on
            // every script of this card object.
            animator.AddEvent("FlipHalf", "flipHalf", 0.25f);
            animator.AddEvent("FlipHalf", "flipFinish", 0.5f);
            // CardScript sits on the same object as the Animator, which is where the events are
            // delivered.
            card.gameObject.AddComponent<CardScript>();
            return card.gameObject;
        }).ToArray();
        Button("exitButton", c, game.exitButtonClick);
        Button("plusButton", c, game.ButtonClick);
        // explainBack starts active, unlike the popups.
        game.explainBack = Add("explainBack", c);
        Button("confirmButton", game.explainBack.transform, game.confirmButtonClick, "Text");
        Add<Text>("explainText", game.explainBack.transform);
        game.fadeImage = Fade(c);
        game.noDestroyPrefab = noDestroyPrefab;
        game.characterPrefab = characterPrefab;
        game.showUpPrefab = showUpPrefab;
    }

    static void AdoptScene()
    {
        GameObject canvas = new GameObject("Canvas");
        AdoptScript adopt = canvas.AddComponent<AdoptScript>();
        Transform c = canvas.transform;
        adopt.soulText = Add<Text>("soulText", c);
        adopt.characters = Enumerable.Range(0, 10).Select(i => Figure("c" + i, c, false)).ToArray();
        for (int i = 0; i < 5; i++)
        {
            // A copy is needed on each pass. Otherwise every lambda would capture the one loop
            // variable, and each slot would call slotClick(5).
            int slot = i;
            Button("slot" + i, c, () => adopt.slotClick(slot));
        }
        Button("adsButton", c, adopt.adpotAdsClick);
        Button("exitButton", c, adopt.exitButtonClick);
        adopt.fadeImage = Fade(c);

        adopt.adoptPopup = Add("adoptPopup", c, false);
        Transform a = adopt.adoptPopup.transform;
        Add<Image>("background", a);
        Figure("character", a);
        Add<Text>("text", a);
        Button("yesButton", a, null, "Text");
        Closes("noButton", adopt.adoptPopup, "Text");

        adopt.alertPopup = Add("alertPopup", c, false);
        Add<Image>("background", adopt.alertPopup.transform);
        Add<Text>("text", adopt.alertPopup.transform);
        Closes("confirmButton", adopt.alertPopup, "Text");
        // alertPopup holds both a confirm button and a yes/no pair; only confirmButton and
        // noButton close it.
        Button("yesButton", adopt.alertPopup.transform, null);
        Closes("noButton", adopt.alertPopup);

        adopt.raisePopup = Add("raisePopup", c, false);
        Transform raise = adopt.raisePopup.transform;
        Add<Image>("background", raise);
        Closes("closeButton", adopt.raisePopup);
        Figure("character", raise);
        Add<Text>("title", raise);
        Button("upButton", raise, null);
        Button("dateButton", raise, null);
        Button("deleteButton", raise, null);
        Like("like", raise);
        Add<Text>("name", raise);

        adopt.datePopup = Add("datePopup", c, false);
        Transform date = adopt.datePopup.transform;
        Add<Image>("background", date);
        Figure("character1", date);
        Figure("character2", date);
        Add<Text>("text", date);
        Add<Text>("like1", date);
        Add<Text>("like2", date);
        // The curtain's path is Canvas/datePopup/curtainBack/curtain.
        Image curtain = Add<Image>("curtain", Add("curtainBack", date).transform);
        Animator curtainAnimator = curtain.gameObject.AddComponent<Animator>();
        // Either move state calls moveFinished on the curtain's scripts, here CurtainScript, one
        // second after Play.
        curtainAnimator.AddEvent("moveLeft", "moveFinished", 1f);
        curtainAnimator.AddEvent("moveRight", "moveFinished", 1f);
        curtain.gameObject.AddComponent<CurtainScript>();
        Button("yesButton", date, null, "Text");
        Closes("noButton", adopt.datePopup, "Text");

        adopt.couplePopup = Add("couplePopup", c, false);
        Transform couple = adopt.couplePopup.transform;
        Add<Image>("background", couple);
        Add<Image>("love", couple);
        Figure("character1", couple);
        Figure("character2", couple);
        Like("like1", couple);
        Like("like2", couple);
        Closes("closeButton", adopt.couplePopup);
        Button("upButton", couple, null);
        Button("breakButton", couple, null);
        Button("deleteButton", couple, null);
        Add<Text>("name1", couple);
        Add<Text>("name2", couple);
        Add<Image>("frame", couple);
        Add<Text>("alert", couple, false);

        adopt.namePopup = Add("namePopup", c, false);
        Transform name = adopt.namePopup.transform;
        Add<Image>("background", name);
        InputField input = Add<InputField>("input", name);
        // The placeholder is a child of the input. The other object named text sits directly under
        // namePopup, so the two have different paths.
        input.placeholder = Add<Text>("placeholder", input.transform);
        Add<Text>("text", input.transform);
        Add<Text>("text", name);
        Figure("character", name);
        Button("confirmButton", name, null, "Text");

        // AdoptScene gets only noDestroyPrefab, unlike GameScene, which also gets characterPrefab
        // and showUpPrefab.
        adopt.noDestroyPrefab = noDestroyPrefab;
    }
}
