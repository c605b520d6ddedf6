/*
 * When the curtain's move ends, this hides its parent and shows the grandparent's children at
 * index 7 and 8.
 */
using UnityEngine;

public class CurtainScript : MonoBehaviour
{

    public void moveFinished()
    {
        transform.parent.gameObject.SetActive(false);
        transform.parent.parent.GetChild(7).gameObject.SetActive(true);
        transform.parent.parent.GetChild(8).gameObject.SetActive(true);
    }
}
