// Stand-in for Unity's uGUI (UnityEngine.UI): the components as plain value holders; toggles keep their group's rule.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public override string Describe() { return "text=\"" + text + "\""; }
	}

	public class Image : MonoBehaviour
	{
		Sprite m_Override;
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return m_Override != null ? m_Override : sprite; } set { m_Override = value; } }
		public override string Describe() { return overrideSprite != null ? "sprite=" + overrideSprite.name : base.Describe(); }
	}

	/// <summary>
	/// Unlike Unity's Button, this stub has no onClick event.
	/// </summary>
	public class Button : MonoBehaviour { }

	public class ScrollRect : MonoBehaviour { }

	public class Toggle : MonoBehaviour
	{
		bool m_IsOn;
		ToggleGroup m_Group;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (m_Group != null) { m_Group.toggles.Add(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
			}
		}

		// As in Unity: in an active group that may not be switched off, the last toggle on stays on.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				// Unlike Unity's Toggle, changing isOn raises no onValueChanged event here,
				// because this stub has no such event.
				m_IsOn = value;
				if (m_Group != null && enabled && gameObject.activeInHierarchy
					&& (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
			}
		}

		internal void SetOff() { m_IsOn = false; }

		public override string Describe() { return "isOn=" + m_IsOn; }
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff { get; set; }

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

		internal void NotifyToggleOn(Toggle on)
		{
			foreach (Toggle t in toggles)
				if (t != on) t.SetOff();
		}
	}
}
