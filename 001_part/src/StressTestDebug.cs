/*
 * An IMGUI button named after the current object cycles through parents, wrapping to the first
 * after the last, and leaves only the newly chosen one active.
 */
using UnityEngine;

public class StressTestDebug : MonoBehaviour {
	public GameObject[] parents	= null;
	private int curParentObject 	= 0;

	private void OnGUI()
	{
		if(GUILayout.Button(parents[curParentObject].name, GUILayout.Width(200), GUILayout.Height(200)))
		{
			curParentObject++;
			if(curParentObject > parents.Length -1)
				curParentObject = 0;
			
			Deactivate();
		}	
	}
	
	
	private void Deactivate()
	{
		foreach(GameObject go in parents)
		{
			go.SetActiveRecursively(false);
		}
		
		parents[curParentObject].SetActiveRecursively(true);			
	}
}
