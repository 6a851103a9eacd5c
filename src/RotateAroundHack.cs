/*
 * Editor helper: each button press turns the object by angle degrees about rotationAxis through
 * rotatePoint, given in local space; a gizmo marks that point.
 */
using UnityEngine;

public class RotateAroundHack : MonoBehaviour
{
	public Vector3 rotatePoint;

	public Vector3 rotationAxis;

	public float angle;

	[InspectorButton("DoRotateStep")]
	public bool doRotateStep;

	public void DoRotateStep()
	{
		transform.RotateAround(transform.TransformPoint(rotatePoint), rotationAxis, angle);
	}

	private void OnDrawGizmos()
	{
		GizmosExtension.DrawPoint(transform.TransformPoint(rotatePoint), 1f);
	}
}
