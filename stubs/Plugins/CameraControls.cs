// Stand-in for the camera controls (Standard Assets SmoothFollow, TouchOrbit, TouchController, the project's FingerGestures TBDragOrbit).
using System;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public override string Describe() { return "target=" + (target != null ? target.name : "-"); }
}

public class TouchOrbit : MonoBehaviour { }

public class TouchController : MonoBehaviour
{
	public override string Describe() { return "enabled=" + enabled; }
}

// Orbits the camera around the target (or the origin) plus a pan; a mouse drag turns it unless frozen.
public class TBDragOrbit : MonoBehaviour
{
	public Transform target;
	public Camera cam;
	public float distance = 8f;
	public float degreesPerPixel = 0.2f;
	public Vector3 pan, euler;
	bool frozen, placed, dragging;
	Vector3 lastMouse;

	public bool IsFrozen { get { return frozen; } }

	public void Freeze(bool freeze) { frozen = freeze; dragging = false; }

	public void InitTo(Vector3 pan, Vector3 euler)
	{
		this.pan = pan;
		this.euler = euler;
		Apply();
	}

	public void ResetPanning()
	{
		pan = Vector3.zero;
		if (placed)
			Apply();
	}

	void Apply()
	{
		var c = cam ? cam : Camera.main;
		if (!c)
			return;
		placed = true;
		// the camera looks along its forward at the pivot, `distance` away
		float pitch = euler.x * MathF.PI / 180f, yaw = euler.y * MathF.PI / 180f;
		float fx = MathF.Sin(yaw) * MathF.Cos(pitch), fy = -MathF.Sin(pitch), fz = MathF.Cos(yaw) * MathF.Cos(pitch);
		var pivot = target ? target.position : Vector3.zero;
		c.transform.localRotation = Quaternion.Euler(euler);
		c.transform.localPosition = new Vector3(pivot.x + pan.x - fx * distance, pivot.y + pan.y - fy * distance, pivot.z + pan.z - fz * distance);
	}

	void Update()
	{
		if (frozen || !placed)
			return;
		if (!Input.GetMouseButton(0))
		{
			dragging = false;
			return;
		}
		var m = Input.mousePosition;
		if (dragging && (m.x != lastMouse.x || m.y != lastMouse.y))
		{
			float px = euler.x > 180f ? euler.x - 360f : euler.x;
			euler = new Vector3(Math.Max(-85f, Math.Min(85f, px - (m.y - lastMouse.y) * degreesPerPixel)), euler.y + (m.x - lastMouse.x) * degreesPerPixel, 0f);
			Apply();
		}
		dragging = true;
		lastMouse = m;
	}
}
