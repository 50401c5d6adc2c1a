using UnityEngine;

public class PlayerLook : MonoBehaviour {
	public float horizontalSpeed = 2.0f;
	public float verticalSpeed = 2.0f;
	public float barrelSpeed = 2.0f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Mouse Y is negated so pushing the mouse forward pitches down.
		float h = horizontalSpeed * Input.GetAxis ("Mouse X");
		float v = -verticalSpeed * Input.GetAxis("Mouse Y");
		
		float roll = 0.0f;
		
		
		// Rotation is in local space, so yaw and pitch compound with the current roll.
		transform.Rotate(v, h, roll);
	}
}
