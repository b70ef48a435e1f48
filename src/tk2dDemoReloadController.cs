/*
 * Reload restarts the current scene by loading it again by its build index.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour {
	void Reload() {
		Application.LoadLevel(Application.loadedLevel);
	}
}
