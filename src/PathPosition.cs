/*
 * One path key as ParsePath stores it: index, position, rotation.
 */
using UnityEngine;

public class PathPosition
{
	public float 		index;
	public Vector3		position;
	public Quaternion	rotation;
}
