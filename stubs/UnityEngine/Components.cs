// Stand-in for the Unity engine: the built-in components (renderers, colliders, cameras, lights, animation, audio, GUIText).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal Material[] m_Mats = new Material[0];
		public bool enabled { get; set; } = true;

		// The renderer's own material instances (copied on Instantiate).
		public Material material
		{
			get
			{
				if (m_Mats.Length == 0) m_Mats = new[] { new Material { name = "Default-Material" } };
				return m_Mats[0];
			}
			set { if (m_Mats.Length == 0) m_Mats = new[] { value }; else m_Mats[0] = value; }
		}
		/// <summary>
		/// sharedMaterial is the same per-renderer instance as material in this stub. In Unity it
		/// is the shared asset, and reading material makes a copy for the renderer.
		/// </summary>
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => (Material[])m_Mats.Clone(); set => m_Mats = value == null ? new Material[0] : (Material[])value.Clone(); }

		internal override void OnCloned(Dictionary<Object, Object> map) => m_Mats = m_Mats.Select(m => m ? new Material(m) : m).ToArray();
		public override string Describe() => "enabled=" + enabled + " materials=" + string.Join(",", m_Mats.Where(m => m).Select(m => m.name + Engine.C(m.color)));
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Always the opposite of isPlaying here, unlike Unity, where a paused system is neither
		/// playing nor stopped.
		/// </summary>
		public bool isStopped => !isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public override string Describe() => "isPlaying=" + isPlaying;
	}

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		// The first enabled camera tagged MainCamera, else the one named "Main Camera".
		public static Camera main => Engine.MainCamera();

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			cullingMask = other.cullingMask;
			renderingPath = other.renderingPath;
			transform.localPosition = other.transform.localPosition;
			transform.localRotation = other.transform.localRotation;
		}
		/// <summary>
		/// The screen point is ignored: the ray always starts at the camera and runs along its
		/// forward axis, unlike Unity, which aims it through that point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
		public override string Describe() => "enabled=" + enabled + " cullingMask=" + cullingMask;
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Skybox : Behaviour
	{
		public Material material { get; set; }
		public override string Describe() => "enabled=" + enabled;
	}

	public class Avatar : Object
	{
		public bool isValid { get; set; } = true;
		public bool isHuman { get; set; }
	}

	public class Animator : Behaviour
	{
		public Avatar avatar { get; set; }
		// Stand-in extra: the last state passed to Play.
		public string currentState { get; private set; }
		public void Play(string stateName) => currentState = stateName;
		public override string Describe() => "currentState=" + (currentState ?? "-") + (enabled ? "" : " (disabled)");
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float length { get; set; }
	}

	// Legacy animation: a played clip "plays" for its length (1 simulated second); PlayQueued follows the current one.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		string m_Playing, m_Queued;
		double m_End;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		// Stand-in extra: the name of the last clip that started.
		public string lastPlayed { get; private set; }

		void Tick()
		{
			while (m_Playing != null && Engine.now >= m_End - 1e-6)
			{
				string q = m_Queued;
				m_Queued = null;
				if (q == null) m_Playing = null; else Begin(q, m_End);
			}
		}
		void Begin(string n, double at)
		{
			m_Playing = lastPlayed = n;
			m_End = at + GetClip(n).length;
		}
		bool Known(string n)
		{
			if (GetClip(n) != null) return true;
			Debug.LogWarning("The animation state " + n + " could not be played because it couldn't be found!");
			return false;
		}

		public bool isPlaying { get { Tick(); return m_Playing != null; } }
		public bool IsPlaying(string name) { Tick(); return m_Playing == name; }
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			if (!Known(animation)) return false;
			m_Queued = null;
			Begin(animation, Engine.now);
			return true;
		}
		public AnimationState PlayQueued(string animation)
		{
			if (!Known(animation)) return null;
			Tick();
			if (m_Playing == null) Begin(animation, Engine.now); else m_Queued = animation;
			return new AnimationState { name = animation, length = GetClip(animation).length };
		}
		public void Stop() => m_Playing = m_Queued = null;
		public void AddClip(AnimationClip c, string newName) => m_Clips[newName] = c;
		public AnimationClip GetClip(string name)
		{
			AnimationClip c;
			return m_Clips.TryGetValue(name, out c) ? c : clip != null && clip.name == name ? clip : null;
		}

		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			m_Clips = new Dictionary<string, AnimationClip>(m_Clips);
			m_Playing = m_Queued = null;
		}
		public override string Describe() => "lastPlayed=" + (lastPlayed ?? "-") + " isPlaying=" + isPlaying;
	}

	public class AudioSource : Behaviour
	{
		double m_End;
		bool m_Playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		// Stand-in extra: the name of the last clip played (Play or PlayOneShot).
		public string lastPlayed { get; private set; }

		public bool isPlaying => m_Playing && (loop || Engine.now < m_End - 1e-6);
		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_End = Engine.now + clip.length;
			lastPlayed = clip.name;
		}
		public void Stop() => m_Playing = false;
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			lastPlayed = c.name;
			if (!isPlaying) { m_Playing = true; m_End = Engine.now + c.length; }
		}
		public override string Describe() => "lastPlayed=" + (lastPlayed ?? "-") + " isPlaying=" + isPlaying + (clip != null ? " clip=" + clip.name : "");
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public override string Describe() => "text=\"" + text + "\"";
	}

	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public override string Describe() => "texture=" + (texture != null ? texture.name : "-");
	}
}
