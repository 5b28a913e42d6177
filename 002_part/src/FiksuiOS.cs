using UnityEngine;
 
/// <summary>
/// Every method only logs in the editor, and on device builds each returns without doing anything.
/// </summary>
public class Fiksu {
    public static readonly Fiksu Instance = new Fiksu();
  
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
  
    public void resume() {
       Resume();
    }
  
    // The callers know no currency code for the price, so none is handed on.
    public void purchaseEvent(float _amount) {
       Payment(_amount, string.Empty);
    }
}
