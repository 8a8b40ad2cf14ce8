/*
 * Moves every child of this object by half the difference between the base rectangle's width and
 * height, right on x and down on y.
 */
using UnityEngine;

public class RotateStickers : MonoBehaviour {

    public RectTransform rtBase;
    RectTransform rt;

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void rotate(bool landscape)
    {
        // For example, a base of 800 by 480 gives 160, so a child at (10, 20) moves to (170,
        // -140). A base taller than wide gives a negative value and shifts the other way.
        float width = (rtBase.rect.width - rtBase.rect.height) / 2;
      
        foreach (Transform child in this.transform)
        {
            rt = child.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + width, rt.anchoredPosition.y - width);
        }
    }
}
