/*
 * Pressing the 5 key starts a coroutine that widens the camera's orthographic size linearly from
 * startOrtho to endOrtho over eight seconds.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class CameraOrthoSize : MonoBehaviour {

    public Camera cam;

    public float startOrtho = 240f;
    public float endOrtho = 450f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Alpha5)) {
            StartCoroutine(StartZoomOut());
        }
	}

    private IEnumerator StartZoomOut() {
        float t = 0;
        float duration = 8f;
        while( t < duration) {

            t += Time.deltaTime;

            if (t > duration)
                t = duration;

            // With the default values, at t = 4 the size is 240 + 210 * 4 / 8 = 345.
            cam.orthographicSize = startOrtho + ((endOrtho - startOrtho) * t / duration);
            yield return null;
        }
    }


}
