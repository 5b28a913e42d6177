/*
 * Declares an empty MonoBehaviour that can be attached but adds no behavior.
 */
using UnityEngine;

public class EtceteraTwoEventListener : MonoBehaviour
{
}
