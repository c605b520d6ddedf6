/*
 * Reveals a card: Start caches the NoDestroy object's component, the first child and this Image,
 * and flipHalf uses them to show the shared front sprite and the child.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardScript : MonoBehaviour
{
    private NoDestroyScript noDestroyScript;
    private Image image;
    private GameObject character;
    public int cardStatus;
    // Use this for initialization
    void Start()
    {
        noDestroyScript = GameObject.Find("NoDestroy").GetComponent<NoDestroyScript>();
        character = this.transform.GetChild(0).gameObject;
        image = GetComponent<Image>();
    }

    public void flipHalf()
    {
        image.sprite = noDestroyScript.cardFront;
        // Only cards tagged own get the light green tint.
        if (tag == "own")
        {
            image.color = new Color32(214, 255, 195, 255);
        }
        character.SetActive(true);
    }

    public void flipFinish()
    {

    }
}
