/*
 * Holds a gizmo colour and radius; its drawing callback draws nothing.
 */
using UnityEngine;

public class VisualSphere : MonoBehaviour {
	public Color colorZone = Color.red;
	public float SphereRadius = 1f;

	void OnDrawGizmos () {
	}
}
