using UnityEngine;

public class PressAnyButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Any key or gamepad button moves on to scene index 1.
        if (Input.anyKeyDown) Application.LoadLevel(1);
	}
}
