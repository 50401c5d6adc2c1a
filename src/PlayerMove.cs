using UnityEngine;

public class PlayerMove : MonoBehaviour {
	public float speed = 1;
	public float jumpStrength = 1;
	private float xspeed;
	private float yspeed;
	private float zspeed = 0;
	
	
	// FixedUpdate is called once per physics step, so the push does not depend on frame rate.
	void FixedUpdate () {
		// Reset each step so released keys stop adding force.
		xspeed = 0;
		yspeed = 0;
		zspeed = 0;
		if (Input.GetKey(KeyCode.W)) {
			xspeed = speed;
		}
		// Later checks win: holding W and S together gives backward, A and D gives right.
		if (Input.GetKey(KeyCode.S)) {
			xspeed = -speed;
		}
		if (Input.GetKey(KeyCode.A)) {
			yspeed = -speed;
		}
		if (Input.GetKey(KeyCode.D)) {
			yspeed = speed;
		}
		if (Input.GetKey(KeyCode.Space)) {
			zspeed = jumpStrength;
		}
		
		// Components are placed as (strafe, lift, forward): W/S drive local z, A/D local x.
		Vector3 strafeForce = new Vector3(yspeed, zspeed, xspeed);
		GetComponent<Rigidbody>().AddRelativeForce(strafeForce);
	}
}
