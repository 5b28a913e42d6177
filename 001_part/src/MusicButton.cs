/*
 * Draws music and sound toggle buttons in the top-right corner of the scaled 1024-wide canvas and
 * keeps their state in PlayerPrefs. Start reads both settings, defaulting to on, and applies the
 * sound setting by muting the audio library's groups. On each GUI pass, OnGUI flips a setting when
 * its button is pressed, then makes this object's audio source match the music flag. Both buttons
 * are hidden while the quest list is visible.
 */
using UnityEngine;

public class MusicButton : MonoBehaviour {

  public Rect buttonRect;
  public Rect soundRect;
  
  public float size = 64;
  public float paddingTop = 22;
  public float paddingRight = 8;
  
  public Texture2D musicOn;
  public Texture2D musicOff;
  private static bool music;
  
  public Texture2D soundOn;
  public Texture2D soundOff;
  private static bool sound;

	public QuestSystem questSystem;

  public GameObject audioLibraryFinal;

	// Use this for initialization
	void Start () {
		// With size 64 and right padding 8, both buttons sit at x 952. The sound button sits 74 px
		// below the music button.
		buttonRect = new Rect(1024 - size - paddingRight, paddingTop, size, size);
    music = (PlayerPrefs.GetInt("MusicOn", 1) == 0 ? false : true);
		soundRect = new Rect(1024 - size - paddingRight, paddingTop + size + 10, size, size);
    sound = (PlayerPrefs.GetInt("SoundOn", 1) == 0 ? false : true);

    audioLibraryFinal = GameObject.FindGameObjectWithTag("AudioLibraryFinal");
    
    mute (!sound);

		GameObject questSystemObject = GameObject.FindGameObjectWithTag("QuestSystem");

		if(questSystemObject){
			questSystem = questSystemObject.GetComponent<QuestSystem>();
		}
	}
  
  void OnGUI(){
		if(questSystem == null || !questSystem.questListVisible){
      GUI.matrix = Matrix4x4.Scale(GUIScaleHelper.GetScale());

			//Image button for music
			if(music){
				if(GUI.Button (buttonRect, musicOn, GUIStyle.none)){
				  music = false;
				  PlayerPrefs.SetInt("MusicOn", 0);
				}
			}else{
        if(GUI.Button (buttonRect, musicOff, GUIStyle.none)){
				  music = true;
				  PlayerPrefs.SetInt("MusicOn", 1);
				}
			}

			if(music && !this.audio.isPlaying){
				this.audio.Play();
			}
			if(!music && this.audio.isPlaying){
				this.audio.Pause();
			}

			//Image button for sound
			if(sound){
        if(GUI.Button (soundRect, soundOn, GUIStyle.none)){
          sound = false;
          PlayerPrefs.SetInt("SoundOn", 0);
          mute (true);
        }
			}else{
        if(GUI.Button (soundRect, soundOff, GUIStyle.none)){
          sound = true;
          PlayerPrefs.SetInt("SoundOn", 1);
          mute (false);
        }
			}
			
	  	GUI.matrix = Matrix4x4.identity;
		}
	}

  /// <summary>
  /// Muting reaches every Fabric group under the tagged audio library object. Nothing happens when
  /// no object carries that tag.
  /// </summary>
  public void mute(bool muted)
  {
    if(audioLibraryFinal){
      foreach(Fabric.GroupComponent group in audioLibraryFinal.GetComponentsInChildren<Fabric.GroupComponent>()){
        group.Mute = muted;
      }
    }
  }
}
