// Stand-in for the Unity engine: Time, Input, KeyCode and Physics, all fed by the host's simulated frames and pointer.
namespace UnityEngine
{
	public static class Time
	{
		public static float time => Engine.Time;
		public static float deltaTime => Engine.FrameStep;
		public static int frameCount => Engine.FrameCount;
		public static float realtimeSinceStartup => Engine.Time;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	// Keys and taps come from the host's queue: down for one frame, up the next.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButton(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		// Over a pointed object: (Screen.width/2 + x*50, Screen.height/2 + y*50, 0) of its world position; else the screen centre.
		public static Vector3 mousePosition => Engine.MousePosition;
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	// No physics: a ray hits the object the host put under the pointer.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask = -1)
		{
			hitInfo = new RaycastHit();
			GameObject p = Engine.PointerObject;
			if (!p || !p.activeInHierarchy) return false;
			hitInfo.transform = p.transform;
			hitInfo.collider = p.GetComponent<Collider>();
			hitInfo.point = p.transform.position;
			hitInfo.distance = Vector3.Distance(ray.origin, hitInfo.point);
			return true;
		}
	}
}
