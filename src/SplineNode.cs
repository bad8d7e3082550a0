/*
 * One control point on a spline: position, rotation, time, and ease in/out values.
 */
using System;
using UnityEngine;

[Serializable]
public class SplineNode
{
	public Vector3 Point;
	public Quaternion Rot;
	public float Time;

	public Vector2 EaseIO;

	public SplineNode(Vector3 p, Quaternion q, float t, Vector2 io)
	{
		Point = p;
		Rot = q;
		Time = t;
		EaseIO = io;
	}

	/// <summary>
	/// Copy constructor; all four fields are value types, so the new node shares no state with o.
	/// </summary>
	public SplineNode(SplineNode o)
	{
		Point = o.Point;
		Rot = o.Rot;
		Time = o.Time;
		EaseIO = o.EaseIO;
	}
}
