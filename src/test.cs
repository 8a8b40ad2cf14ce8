using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs an Image on this object and at least one loaded image.
        GetComponent<Image>().sprite = Globals.loadedImages[0];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
