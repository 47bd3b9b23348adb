/*
 * Hides the cursor whenever it is outside a rectangle set by LimitMouseMovement, checking on every
 * OnGUI pass. StopMouseLimit restores the cursor and resets the rectangle to the full screen.
 */
using UnityEngine;

public class CMouseLimit : MonoBehaviour
{
	public static CMouseLimit Instance;

	public bool _limit;
	public float minX;
	public float minY;
	public float maxX;
	public float maxY;
	
	public bool IsLimiting {
		get {
			return _limit;
		}
	}

	private CMouseLimit()
	{
		Instance = this;
	}

	void Start()
	{
		ResetLimit();
	}

	void OnGUI()
	{
		if (_limit)
		{
			Vector2 pos = Event.current.mousePosition;
			// Bounds are inclusive and in GUI coordinates, with y growing downward; with a max of
			// (800, 600), x 800 shows the cursor and 800.5 hides it.
			if (pos.x < minX || pos.x > maxX || pos.y < minY || pos.y > maxY)
			{
				Screen.showCursor = false;
			}
			else
			{
				Screen.showCursor = true;
			}
		}
	}

	public void ResetLimit()
	{
		minX = minY = 0;
		maxX = Screen.width;
		maxY = Screen.height;
	}

	public void LimitMouseMovement(Vector2 min, Vector2 max)
	{
		minX = min.x;
		minY = min.y;
		maxX = max.x;
		maxY = max.y;

		_limit = true;
	}

	public void StopMouseLimit()
	{
		_limit = false;

		Screen.showCursor = true;

		ResetLimit();
	}
}
