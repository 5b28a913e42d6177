/*
 * A MonoBehaviour holding textures, a GUI skin and a ProgressBar for the village interface; it has
 * no methods.
 */
using UnityEngine;


public class VillageUI : MonoBehaviour {
    public Texture goldBackground;
    public Texture diamondBackground;
    public Texture buttonBackground;
    public Texture2D techtreeBackground;
    public Texture energyFlame;
    public Texture unlock;
    public GUISkin guiSkin;
	
	public Texture2D exitTexture;
    public Texture2D shareTexture;
	public Texture2D congratsTexture;
	
    public ProgressBar progressBar;	
}
