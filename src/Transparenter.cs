/*
 * Swaps a renderer's materials for QuizController's transparent one and back. Init must run first,
 * because it records the originals whose count Transparent uses and which Restore puts back.
 */
using UnityEngine;

public class Transparenter : MonoBehaviour 
{
	private Material[] original;
	
	public Transparenter ()
	{}
	
	
	void Start () 
	{
				
	}
	
	public void Init ()
	{
		if (renderer != null)
		{
			original = renderer.materials;
		}
	}
	
	public void Transparent ()
	{
		if (renderer != null)
		{
			Material[] mats = new Material[original.Length];
			for (int i=0; i<mats.Length; i++)
			{
				mats[i] = QuizController.Instance.TransparentMaterial;
			}
			
			renderer.materials = mats;
		}
	}
	
	public void Restore ()
	{
		if (renderer != null)
		{
			renderer.materials = original;
		}
	}
	
}
