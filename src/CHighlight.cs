/*
 * Brightens an object's materials while the mouse is over it. It caches each material's original
 * colour and a doubled copy, keyed by material name, and swaps between the two. Init builds that
 * cache once a renderer is found on the object or its children, and Highlight does nothing until
 * the cache exists. HighlightAlways pins the bright colours whatever the mouse does, and mouse
 * events apply only when HighlightManager.CanHighlight allows.
 */
using UnityEngine;
using System.Collections.Generic;

public class CHighlight : MonoBehaviour
{
	private bool m_MouseOver = false;
	private Dictionary<string, Color> m_Original;
	private Dictionary<string, Color> m_Highlighted;
	private Renderer m_Renderer;
	private bool m_Inited = false;
	private bool m_HighlightAlways = false;
	private float m_ColorMultiplier = 2.0f;
	private bool m_UpdatingColors = false;

	public bool MouseOver	{ get { return m_MouseOver; } set { m_MouseOver = value; } }

	// Use this for initialization
	void Start()
	{
		if (!m_Inited)
			Init();
	}

	void Init()
	{
		GetRenderer();
		if (!m_Renderer)
			return;
		UpdateColors();
		m_Inited = true;
	}

	void GetRenderer()
	{
		m_Renderer = this.gameObject.renderer;
		if( !m_Renderer )
			m_Renderer = this.gameObject.GetComponentInChildren<Renderer>();
	}

	public void UpdateColors()
	{
		if (!m_Renderer)
			GetRenderer();

		if (!m_Renderer)
			return;

		// Only the first material's _Color property is checked, and when it is missing the
		// previous cache, or none, is kept.
		if (m_Renderer.material && m_Renderer.material.HasProperty("_Color"))
		{
			m_UpdatingColors = true;
			m_Original = new Dictionary<string, Color>();
			m_Highlighted = new Dictionary<string, Color>();
			foreach (Material m in m_Renderer.materials)
			{
				// Materials with the same name share one entry.
				m_Original[m.name] = m.color;
				// Red, green and blue are doubled and alpha forced to 1, so (0.3, 0.4, 0.6, 0.5)
				// becomes (0.6, 0.8, 1.2, 1), with no clamping at this point.
				m_Highlighted[m.name] = new Color(m.color.r * m_ColorMultiplier, m.color.g * m_ColorMultiplier,
				                                  m.color.b * m_ColorMultiplier, 1.0f);
			}
			m_UpdatingColors = false;
		}
	}

	public void HighlightBlink()
	{
		
	}
	
	public void HighlightAlways(bool flag)
	{
		m_HighlightAlways = flag;
		Highlight(flag);
	}

	public void Highlight(bool flag)
	{
		// Highlight is skipped while the colour cache is being rebuilt or was never built.
		if (m_UpdatingColors || m_Original == null)
			return;

		bool highlight = flag;
		if (m_Renderer)
		{
			if (m_HighlightAlways)
				highlight = true;

			foreach (Material m in m_Renderer.materials)
			{
				// The lookups expect every current material name to have been cached by the last
				// UpdateColors call.
				m.color = highlight ? m_Highlighted[m.name] : m_Original[m.name];
			}
		}		
	}

	public void OnMouseEnter()
	{
		m_MouseOver = true;
		if (HighlightManager.CanHighlight && m_Renderer) 
		{
			Highlight(true);
		}
	}

	public void OnMouseExit()
	{
		m_MouseOver = false;
		if (HighlightManager.CanHighlight && m_Renderer)
		{
			Highlight(false);
		}
	}
	
	/// <summary>
	/// Lets a CHighlight reference be tested directly in conditions; the comparison uses
	/// UnityEngine.Object's equality, so a destroyed component also counts as false.
	/// </summary>
	public static implicit operator bool(CHighlight highlight)
	{
		return highlight != null;
	}
}
