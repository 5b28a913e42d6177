using UnityEngine;
 
/// <summary>
/// Every method only logs in the editor, and on device builds each returns without doing anything.
/// </summary>
public class FiksuiOS {
    public static void Init() {
       if (Application.isEditor) {
          UnityEngine.Debug.Log("Fiksu:Launch");
       }
    }
  
    public static void Resume() {
       if (Application.isEditor) {
          UnityEngine.Debug.Log("Fiksu:Resume");
       }
    }
  
    public static void Payment (
          float _amount, string _code) {
       if (Application.isEditor) {
          UnityEngine.Debug.Log("Fiksu:Payment");
       }
    }
}
