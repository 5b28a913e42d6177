using UnityEngine;

/// <summary>
/// The class that helps scale up GUI elements.
/// </summary>
public static class GUIScaleHelper {

  private static Vector3 scale;
  private static Vector3 upMove;
  private static Vector3 downMove;
  private static Matrix4x4 topMatrix;
  private static Matrix4x4 bottomMatrix;

  /// <summary>
  /// Initializes this GUIScaleHelper.
  /// </summary>
  /// <param name='resolution'>
  /// Resolution.
  /// </param>
  public static void Initialize(Vector2 resolution){
    // The argument is overwritten with the current screen size.
    resolution = new Vector2(Screen.width, Screen.height);
    // Uniform scale taken from width only: 1136 px wide gives 1.109 on both axes.
    scale = new Vector3(resolution.x / 1024f, resolution.x / 1024f, 1);
    // Centres the scaled 768 px height. At 1136x640: 852 px tall, so it shifts by -106. downMove
    // shifts by the full -212, lining the bottoms up.
    upMove = new Vector3(0, -(768f * scale.x - resolution.y) * 0.5f, 0);
    downMove = new Vector3(0, -(768f * scale.x - resolution.y), 0);
    topMatrix = Matrix4x4.TRS(upMove, Quaternion.identity, scale);
    bottomMatrix = Matrix4x4.TRS(downMove, Quaternion.identity, scale);
  }

  /// <summary>
  /// Gets the scale.
  /// </summary>
  /// <returns>
  /// The scale.
  /// </returns>
  public static Vector3 GetScale(){ return scale; }

  /// <summary>
  /// Gets the scale matrix.
  /// </summary>
  /// <returns>
  /// The scale matrix.
  /// </returns>
  public static Matrix4x4 GetScaleMatrix(){
    // Scale only, no vertical shift, so elements stay pinned to the top edge.
    return Matrix4x4.Scale(scale);
  }

  /// <summary>
  /// Gets the up move.
  /// </summary>
  /// <returns>
  /// The up move.
  /// </returns>
  public static Vector3 GetUpMove(){ return upMove; }

  /// <summary>
  /// Gets the down move.
  /// </summary>
  /// <returns>
  /// The down move.
  /// </returns>
  public static Vector3 GetDownMove(){ return downMove; }

  /// <summary>
  /// Gets the top matrix.
  /// </summary>
  /// <returns>
  /// The top matrix.
  /// </returns>
  public static Matrix4x4 GetTopMatrix() {return topMatrix;}

  /// <summary>
  /// Gets the bottom matrix.
  /// </summary>
  /// <returns>
  /// The bottom matrix.
  /// </returns>
  public static Matrix4x4 GetBottomMatrix() { return bottomMatrix == Matrix4x4.identity || bottomMatrix == Matrix4x4.zero ? Matrix4x4.identity : bottomMatrix; }
  
  /// <summary>
  /// Gets the youwin matrix, to draw the Victory text.
  /// </summary>
  /// <returns>
  /// The you win matrix.
  /// </returns>
  public static Matrix4x4 GetYouWinMatrix () {
		// 480 px wide screens use their own offsets. Both branches draw at 90% scale.
		if (Screen.width != 480) return Matrix4x4.TRS (new Vector3 ((1024f * scale.x - Screen.width) * 1.111111f + 50f, upMove.y * 1.111111f	+ 50f ),
      Quaternion.identity, new Vector3 (scale.x * 0.9f, scale.y * 0.9f, scale.z));
    else return Matrix4x4.TRS (new Vector3 (1024f * scale.x - Screen.width + 20f, upMove.y + 20f),
      Quaternion.identity, new Vector3 (scale.x * 0.9f, scale.y * 0.9f, scale.z));
	}

  /// <summary>
  /// Gets the youlose matrix, to draw the Defeat text.
  /// </summary>
  /// <returns>
  /// The you lose matrix.
  /// </returns>
  public static Matrix4x4 GetYouLoseMatrix () {
		if (Screen.width != 480)
			return Matrix4x4.TRS (new Vector3 ((1024f * scale.x - Screen.width) * 1.111111f + 50f, upMove.y * 1.111111f, 0),
        Quaternion.identity, new Vector3 (scale.x * 0.9f, scale.y * 0.9f, scale.z));
    else return Matrix4x4.TRS (new Vector3 (1024f * scale.x - Screen.width + 20f, upMove.y, 0),
      Quaternion.identity, new Vector3 (scale.x * 0.9f, scale.y * 0.9f, scale.z));
	}
}
