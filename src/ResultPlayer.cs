/*
 * Sets the result screen player's texture and style name from a style id, and sets the speed of
 * its celebrating_1 clip.
 */
using UnityEngine;

public class ResultPlayer : MonoBehaviour
{

    // ================= Define Value =================	
    // renderer    
    public Renderer mPlayerRenderer;

    // stylename
    private string mStyleName;

    // ================= Define Method =================	

    // ------------- public method -------------
    public void setStyle (int styleId) {
        // texture
        string fileName = Const.TEX_PLAYER[styleId];
        // The name is stored even when no renderer is assigned; styleId must be a valid index into
        // both Const arrays.
        mStyleName = Const.STYLE_NAME[styleId];

        // change
        if (mPlayerRenderer != null) {
            mPlayerRenderer.material.mainTexture = Resources.Load(fileName) as Texture;
        }
    }

    public void setAnimSpeed (float speed) {
        animation["celebrating_1"].speed = speed;        
    }

    public string getStyleName () {
        return mStyleName;
    }
}
