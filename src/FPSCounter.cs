/*
 * Measures frames per second by counting frames over each frequency-second span of unscaled real
 * time and shows the result on the attached GUIText.
 */
using UnityEngine;
using System.Collections;

// Attach this GUIText to a GameObject to make a frames/second indicator.
// 
//It calculates frames/second over each updateInterval,
// so the display does not keep changing wildly.
//
[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
	public int FramesPerSec { get; protected set; }
	public float frequency = 0.5f;
	
	void Start()
	{
		StartCoroutine(FPS());
	}
	
	private IEnumerator FPS()
	{
		for(;;){
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			// Divides by the measured span instead of frequency, so pauses count. For example, 30
			// frames in 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			
			// Display it
			gameObject.guiText.text = FramesPerSec.ToString()+" fps";
		}
	}
}
