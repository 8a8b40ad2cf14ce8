/*
 * Loads saved settings and sets the screen orientation. It makes sure every picture has a PNG copy
 * in persistent storage, loads all 21 as sprites into Globals, then opens the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class SceneManager : MonoBehaviour {

    public Texture2D[] textures;
    public Canvas cvs;
    UnityEngine.UI.CanvasScaler c;

    // Use this for initialization
    void Start () {

        Input.multiTouchEnabled = false;

        Globals.loadGlobals();
        // Only 0 gives landscape; any other value starts in portrait.
        Screen.orientation = Globals.rotationIdx == 0 ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        
        loadTextures();

        UnityEngine.SceneManagement.SceneManager.LoadScene("main_menu_l");
    }
	
	void Update () {
	   
	}

    void loadTextures()
    {
        for (int i = 1; i < 22; i++)
        {
            // A picture's bundled texture is written out only when no file exists, so a saved
            // version is kept. textures needs at least 21 entries.
            if (!File.Exists(Application.persistentDataPath + "/" + Globals.strSaveName + i + ".png"))
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + Globals.strSaveName + i + ".png", textures[i - 1].EncodeToPNG());
            }
        }
      
        for (int i = 1; i < 22; i++)
        {
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + Globals.strSaveName + i + ".png");
            // LoadImage replaces the 2 by 2 size with the PNG's own size, and the 448 by 448
            // sprite rectangle must fit inside it.
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(bytes);
            Globals.loadedImages[i - 1] = Sprite.Create(t, new Rect(0, 0, Globals.iImageW, Globals.iImageH), new Vector2(0.5f, 0.5f), 100f);
        }
    }
}
