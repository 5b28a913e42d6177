/*
 * Pairs a position with a collision range, both set in the constructor.
 */
using UnityEngine;

public class DeStackingInfo {
	public Vector3 position;
	public float collisionRange;

	public DeStackingInfo(Vector3 pos, float collision) {
		position = pos;
		collisionRange = collision;
	}
}
