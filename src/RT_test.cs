/*
 * Copies a sprite's texture into a render texture and, every frame, copies it again and draws a
 * brush texture through a material on top.
 */
using UnityEngine;

public class RT_test : MonoBehaviour {

    public Material mat;
    public Sprite sprTes;
    public RenderTexture rt;
    public Texture2D brush;

    // Use this for initialization
    void Start () {
        print("no jo podme skusat");

        Graphics.Blit(sprTes.texture, rt);
	}

    int cnt;

    // Update is called once per frame
    void Update () {
        RenderTexture.active = rt;

        GL.PushMatrix();
        // Sets pixel coordinates from 0 to 450 with y growing downward, so the brush rectangle is
        // measured from the top left.
        GL.LoadPixelMatrix(0, 450, 450, 0);
        {
            Graphics.Blit(sprTes.texture, rt);

            Graphics.DrawTexture(new Rect(60, 60, 30, 30), brush, mat, 0);

        }

        GL.PopMatrix();
        RenderTexture.active = null;
    }
}
