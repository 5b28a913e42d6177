using UnityEngine;

public class MapTransferUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  void OnGUI(){
    // Raw screen pixels, 20 px in from the right and bottom edges.
    if(GUI.Button(new Rect(Screen.width-100, Screen.height-60, 80, 40), "MAP")){
      GlobalUIManager.LoadLevel("WorldMapScene");
    }
  }
}
