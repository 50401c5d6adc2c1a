using UnityEngine;

public class PlayerMove : MonoBehaviour {
	public float speed = 1;
	public float jumpStrength = 1;
	private float forwardSpeed;
	private float strafeSpeed;
	private float liftSpeed = 0;
	
	
	// FixedUpdate is called once per physics step, so the push does not depend on frame rate.
	void FixedUpdate () {
		// Reset each step so released keys stop adding force.
		forwardSpeed = 0;
		strafeSpeed = 0;
		liftSpeed = 0;
		if (Input.GetKey(KeyCode.W)) {
			forwardSpeed = speed;
		}
		// Later checks win: holding W and S together gives backward, A and D gives right.
		if (Input.GetKey(KeyCode.S)) {
			forwardSpeed = -speed;
		}
		if (Input.GetKey(KeyCode.A)) {
			strafeSpeed = -speed;
		}
		if (Input.GetKey(KeyCode.D)) {
			strafeSpeed = speed;
		}
		if (Input.GetKey(KeyCode.Space)) {
			liftSpeed = jumpStrength;
		}
		
		// Components are placed as (strafe, lift, forward): W/S drive local z, A/D local x.
		Vector3 moveForce = new Vector3(strafeSpeed, liftSpeed, forwardSpeed);
		GetComponent<Rigidbody>().AddRelativeForce(moveForce);
	}
}
