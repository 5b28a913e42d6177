/*
 * Draws screen-space health bars with immediate-mode GL after the camera renders. It reads team
 * lists 0 and 1 from CombatManager and every object tagged CombatBase. There are three quad
 * passes. The first draws full-width backgrounds for all of them, the second draws friendly fills
 * (team 0 and the non-enemy base), and the third draws enemy fills (team 1 and the enemy base).
 * Each bar is cut into five segments, so a fill shows health rounded up to the nearest fifth.
 */
using UnityEngine;

public class HealthBars : MonoBehaviour {
	Camera mainCamera;
	/// <summary>
	/// Static, so it is shared by every instance and built only when it is still null at the start
	/// of OnPostRender.
	/// </summary>
	public static Material material;
	/// <summary>
	/// Set to 0.5 on screens narrower than 500 pixels, which halves width and height before the
	/// fixed extras are added.
	/// </summary>
	float screenScale = 1; 
	/// <summary>
	/// These are base pixel sizes. Unit bars use width+10 by height+2 and base bars use width×3 by
	/// height×2. For example, width 40 and height 6 at scale 1 give a 50×8 unit bar and a 120×12
	/// base bar.
	/// </summary>
	public int width;
	public int height;
	public Material backgroundMaterial;
	public Material fillMaterialFriendly;
	public Material fillMaterialEnemy;
	
	void CreateMaterial() {
		material = new Material( "Shader \"VertexColor\" {" +
		                        "SubShader { Pass {  ZWrite On Cull Off Fog { Mode Off } ZTest Always Lighting Off " +
		                        " BindChannels { Bind \"vertex\", vertex Bind \"color\", color }" +
		                        "} } }" );
		// The material is hidden and not saved with the scene.
		material.hideFlags = HideFlags.HideAndDontSave;
		material.shader.hideFlags = HideFlags.HideAndDontSave;
	}
	
	void Start() {
		mainCamera = Camera.mainCamera;
		if (Screen.width < 500) { 
			screenScale = 0.5f; 
		} 
	}
	
	/// <summary>
	/// The location is the bar's centre in pixels. Segment i covers i/5 to (i+1)/5 of cwidth and is
	/// emitted as four quad vertices only when percentage*5 &gt; i. For example, 0.5 gives 2.5, so
	/// segments 0, 1 and 2 draw (60%), while 0 draws nothing. Padding insets the left, top and
	/// bottom edges.
	/// </summary>
	void DrawProgressBar( Vector3 location, int cwidth, int cheight, int padding, float percentage , Material fillMaterial, float depth)
	{
		float lx = location.x;
		float ly = location.y;
		// Integer halves shift from centre to the bottom-left corner; a width of 51 shifts by 25.
		lx -= cwidth/2;
		ly -= cheight/2;
		fillMaterial.SetPass (0);
		// Pushes every bar by the same depth offset; callers add 0.1 to fills so they sit apart
		// from their backgrounds.
		depth-=6;
		for (int  i = 0; i < 5; i++) {
			if (percentage * 5 > i) {
				float start = (float)(i)/5;
				float end = (float)(i + 1)/5;
				GL.Vertex3(lx + padding + cwidth*start, ly + padding, depth);
				GL.Vertex3(lx + padding + cwidth*start, ly + cheight - padding, depth);
				// On the last segment, a fill whose RGB sum equals the background's extends 2
				// pixels past the right edge; any other fill stops exactly at cwidth.
				if (i == 4) {
					float backgroundSum = backgroundMaterial.color.r + backgroundMaterial.color.g + backgroundMaterial.color.b;
					if (fillMaterial.color.r + fillMaterial.color.g + fillMaterial.color.b == backgroundSum) {
						GL.Vertex3(lx + 2 + cwidth*end, ly + cheight - padding, depth);
						GL.Vertex3(lx + 2 + cwidth*end, ly + padding, depth);
					}
					else {
						GL.Vertex3(lx + cwidth*end, ly + cheight - padding, depth);
						GL.Vertex3(lx + cwidth*end, ly + padding, depth);
					}
				} else {
					GL.Vertex3(lx + cwidth*end, ly + cheight - padding, depth);
					GL.Vertex3(lx + cwidth*end, ly + padding, depth);
				}
			}
		}
	}
	/// <summary>
	/// Unity calls this after the camera renders, so the component must sit on a camera.
	/// LoadPixelMatrix lets the pixel coordinates from WorldToScreenPoint be used directly as
	/// vertices.
	/// </summary>
	void OnPostRender() {
		if( !material )
			CreateMaterial();
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		
		//First part, draw backgrounds
		GL.Begin( GL.QUADS );
		// In the background pass, percentage is 1 and padding is 0, so all five segments fill the
		// whole rectangle.
		foreach (GameObject unit in CombatManager.units[0]) {
			Vector3 roughLocation = mainCamera.WorldToScreenPoint(unit.transform.FindChild("HealthBarPosition").transform.position);
			// Depth comes from the world x of the HealthBarPosition child.
			float depth = unit.transform.FindChild("HealthBarPosition").transform.position.x;
			DrawProgressBar(roughLocation, (int)(width*screenScale)+10, (int)(height*screenScale)+2, 0, 1, backgroundMaterial, depth);
		}
		foreach (GameObject unit in CombatManager.units[1]) {
			Vector3 roughLocation = mainCamera.WorldToScreenPoint(unit.transform.FindChild("HealthBarPosition").transform.position);
			float depth = unit.transform.FindChild("HealthBarPosition").transform.position.x;
			DrawProgressBar(roughLocation, (int)(width*screenScale)+10, (int)(height*screenScale)+2, 0, 1, backgroundMaterial, depth);
		}
		// Bases are looked up again by tag in each pass.
		GameObject[] bases = GameObject.FindGameObjectsWithTag ("CombatBase");
		foreach (GameObject unitBase in bases) {
			Vector3 roughLocation = mainCamera.WorldToScreenPoint(unitBase.transform.FindChild("HealthBarPosition").transform.position);
			float depth = unitBase.transform.FindChild("HealthBarPosition").transform.position.x;
			DrawProgressBar(roughLocation, (int)(width*screenScale)*3, (int)(height*screenScale)*2, 0, 1, backgroundMaterial, depth);
		}
		GL.End();

		//Second part, draw friendlies
		GL.Begin( GL.QUADS );
		foreach (GameObject unit in CombatManager.units[0]) {
			Vector3 roughLocation = mainCamera.WorldToScreenPoint(unit.transform.FindChild("HealthBarPosition").transform.position);
			float healthPercentage = unit.GetComponent<UnitScript>().health / unit.GetComponent<UnitScript>().maxHealth;
			float depth = unit.transform.FindChild("HealthBarPosition").transform.position.x;
			// Padding 2 keeps the fill inside its background, and depth+0.1 offsets it from that
			// background.
			DrawProgressBar(roughLocation, (int)(width*screenScale)+10, (int)(height*screenScale)+2, 2, healthPercentage, fillMaterialFriendly, depth+0.1f);
		}
		bases = GameObject.FindGameObjectsWithTag ("CombatBase");
		foreach (GameObject unitBase in bases) {
			// The friendly base is the one with enemyBase unset, the same test CombatFramework
			// uses to tell the bases apart.
			if (!unitBase.GetComponent<BaseScript>().enemyBase) {
				Vector3 roughLocation = mainCamera.WorldToScreenPoint(unitBase.transform.FindChild("HealthBarPosition").transform.position);
				float healthPercentage = unitBase.GetComponent<BaseScript>().health / unitBase.GetComponent<BaseScript>().maxHealth;
				float depth = unitBase.transform.FindChild("HealthBarPosition").transform.position.x;
				DrawProgressBar(roughLocation, (int)(width*screenScale)*3, (int)(height*screenScale)*2, 2, healthPercentage, fillMaterialFriendly, depth+0.1f);
			}
		}
		GL.End();
		
		//Third part, draw enemies
		GL.Begin( GL.QUADS );
		foreach (GameObject unit in CombatManager.units[1]) {
			Vector3 roughLocation = mainCamera.WorldToScreenPoint(unit.transform.FindChild("HealthBarPosition").transform.position);
			float healthPercentage = unit.GetComponent<UnitScript>().health / unit.GetComponent<UnitScript>().maxHealth;
			float depth = unit.transform.FindChild("HealthBarPosition").transform.position.x;
			DrawProgressBar(roughLocation, (int)(width*screenScale)+10, (int)(height*screenScale)+2, 2, healthPercentage, fillMaterialEnemy, depth+0.1f);
		}
		bases = GameObject.FindGameObjectsWithTag ("CombatBase");
		foreach (GameObject unitBase in bases) {
			// Only the base flagged enemyBase gets the enemy fill colour.
			if (unitBase.GetComponent<BaseScript>().enemyBase) {
				Vector3 roughLocation = mainCamera.WorldToScreenPoint(unitBase.transform.FindChild("HealthBarPosition").transform.position);
				float healthPercentage = unitBase.GetComponent<BaseScript>().health / unitBase.GetComponent<BaseScript>().maxHealth;
				float depth = unitBase.transform.FindChild("HealthBarPosition").transform.position.x;
				DrawProgressBar(roughLocation, (int)(width*screenScale)*3, (int)(height*screenScale)*2, 2, healthPercentage, fillMaterialEnemy, depth+0.1f);
			}
		}
		GL.End();
		GL.PopMatrix();
	}
}
