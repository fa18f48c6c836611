/*
 * A singly linked node holding a position and a reference to the next node.
 */
using UnityEngine;

class Point
{
	public Vector3 p;
	public Point next;
}
