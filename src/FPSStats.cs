/*
 * Measures real time between frames with realtimeSinceStartup, so the figure ignores timeScale. A
 * 0.02 s frame shows as 20.0 ms (50 fps).
 */
using UnityEngine;

public class FPSStats : MonoBehaviour {

	private float deltaTime;
	private float ultimoTiempo;
	private float msec;
	private float fps;
	
	void Awake()
	{
		ultimoTiempo = Time.realtimeSinceStartup;
	}
	
	void Update () 
	{
		deltaTime = Time.realtimeSinceStartup - ultimoTiempo;
		msec = deltaTime * 1000.0f;
		fps = 1.0f / deltaTime;
		ultimoTiempo = Time.realtimeSinceStartup;
	}

	void OnGUI()
	{
		GUI.color = Color.black;
		// The black label is drawn one pixel down and right of the white one and acts as its
		// shadow.
		GUI.Label(new Rect(21, 21, 400, 20), string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps));

		GUI.color = Color.white;
		GUI.Label(new Rect(20, 20, 400, 20), string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps));
	}
}
