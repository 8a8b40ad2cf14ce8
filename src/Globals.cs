/*
 * Static state shared across scenes and scripts: the current brush, colour and pattern choices,
 * strip offsets, loaded picture sprites, and orientation and sound settings. It also holds the
 * PlayerPrefs save and load for sticker layouts and global settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Globals
{
    public static int brush = 0;

    //brush
    public static int iSelectedItemIdx = 0;

    //colors
    public static Color selectedColor = Color.black;
    /// <summary>
    /// Null means no pattern has been chosen yet; ColorsScript then fills in its default.
    /// </summary>
    public static Sprite sprSelectedPattern = null;

    //Stickers
    public static int iActualPage = 1;

    //Colors
    public static int iLastColorIdx = 0;
    /// <summary>
    /// Strip offsets (ColorsScript's diff), saved per mode so that switching between colours and
    /// patterns returns to the same position.
    /// </summary>
    public static int iLastPatternIdx = 0;

    //Image
    public static int iSelectedImage = 19;
    public static Image imgSelectedImage;

    public static Sprite sprSelectedImage;
    public static Sprite mainImage;
    /// <summary>
    /// One slot per picture; SceneManager fills all 21 at start.
    /// </summary>
    public static Sprite[] loadedImages = new Sprite[21];

    /// <summary>
    /// Size of the sprite rectangle cut from each loaded picture.
    /// </summary>
    public static int iImageW = 448;
    public static int iImageH = 448;

    //tutorial
    public static bool canShowTutorial = true;

    //stickers idx
    public static int[] levelStickers = {0, 1, 2, 3, 4, 5, 6, 0, 7, 
                                                     8, 9, 10, 11, 12, 13, 5, 8, 14, 15, 16, 17, 18, 19, 38, 20, 
                                                     21, 22, 13, 27, 28, 29, 30, 23, 24, 25, 26, 20, 31, 32, 33, 34, 
                                                     35, 36, 37, 39, 40, 41, 42, 43, 44, 7, 8, 45, 46, 47, 48, 23, 
                                                     49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 
                                                     65, 66, 5, 67, 68, 69, 49, 10, 11, 12, 13};

    //save idx
    public static string strSaveName = "img_save_";

    //orientation
    public static int rotationIdx = 0;    // 0 == landscape, 1 == portrait, 2 == device man
    /// <summary>
    /// Sticker rows stored per picture slot.
    /// </summary>
    public const int MAX_STICKERS = 25;

    public static int sfxState = 1;
    public static int musicState = 1;

    /// <summary>
    /// Writes the 25 rows of actualLevelStickers under keys numbered idx * 25 + i. For example, idx
    /// 2 and row 3 give suffix 53 for id53, posx53, posy53 and rii53, so slots never share keys.
    /// </summary>
    public static void saveStickers(int idx)
    {
        int globalIdx = 0;
        for (int i = 0; i < MAX_STICKERS; i++)
        {
            globalIdx = idx * MAX_STICKERS + i;
            PlayerPrefs.SetFloat("id" + globalIdx, actualLevelStickers[i, 0]);
            PlayerPrefs.SetFloat("posx" + globalIdx, actualLevelStickers[i, 1]);
            PlayerPrefs.SetFloat("posy" + globalIdx, actualLevelStickers[i, 2]);
            PlayerPrefs.SetFloat("rii" + globalIdx, actualLevelStickers[i, 3]);
        }
    }

    /// <summary>
    /// Writes -1 to every key of the slot. This is the same value loadStickers returns for keys
    /// never saved, so a cleared slot loads like an empty one.
    /// </summary>
    public static void removeStickers(int idx)
    {
        int globalIdx = 0;
        for (int i = 0; i < MAX_STICKERS; i++)
        {
            globalIdx = idx * MAX_STICKERS + i;
            PlayerPrefs.SetFloat("id" + globalIdx, -1f);
            PlayerPrefs.SetFloat("posx" + globalIdx, -1f);
            PlayerPrefs.SetFloat("posy" + globalIdx, -1f);
            PlayerPrefs.SetFloat("rii" + globalIdx, -1f);
        }
    }

    /// <summary>
    /// Fills actualLevelStickers from the slot's keys, using -1 for any key that is missing.
    /// </summary>
    public static void loadStickers(int idx)
    {
        int globalIdx = 0;
        for (int i = 0; i < MAX_STICKERS; i++)
        {
            globalIdx = idx * MAX_STICKERS + i;
            actualLevelStickers[i, 0] = PlayerPrefs.GetFloat("id" + globalIdx, -1f);
            actualLevelStickers[i, 1] = PlayerPrefs.GetFloat("posx" + globalIdx, -1f);
            actualLevelStickers[i, 2] = PlayerPrefs.GetFloat("posy" + globalIdx, -1f);
            actualLevelStickers[i, 3] = PlayerPrefs.GetFloat("rii" + globalIdx, -1f);
        }
    }

    /// <summary>
    /// One row per sticker, with four columns matching the id, posx, posy and rii keys.
    /// </summary>
    public static float[,] actualLevelStickers = new float[MAX_STICKERS, 4];

    public static Color[] buttonColors = new Color[7];
    public static int[] actualColorScrol = new int[7];

    public static void saveGlobals()
    {
        PlayerPrefs.SetInt("rotation", rotationIdx);
        PlayerPrefs.SetInt("sfx", sfxState);
        PlayerPrefs.SetInt("music", musicState);
    }

    /// <summary>
    /// sfx and music fall back to on (1), their field defaults, when no setting is stored.
    /// </summary>
    public static void loadGlobals()
    {
        // Orientation defaults to 0 when no value is stored.
        rotationIdx = PlayerPrefs.GetInt("rotation", 0);
        sfxState = PlayerPrefs.GetInt("sfx", 1);
        musicState = PlayerPrefs.GetInt("music", 1);
    }
}
