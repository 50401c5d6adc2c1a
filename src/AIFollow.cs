/*
 * Flies a rigidbody toward the object named Player, re-aiming only every chasePause seconds.
 * FixedUpdate rolls fresh random offsets each step, then calls Move and Look. Move rebuilds
 * toTarget with the height and offsets only when the timer has expired.
 */
using UnityEngine;

public class AIFollow : MonoBehaviour {
	public float setHeight = 0f;
	public float randomX = 0;
	public float randomZ = 0;
	private float timeStamp;
	private float offsetX = 0;
	private float offsetZ = 0;
	private GameObject target;
	private Vector3 toTarget;
	public float chasePause = 5f;
	public float shipSpeed = 1f;
	
	void Start () {
		target = GameObject.Find("Player");
		timeStamp = Time.time + chasePause;
		RaycastHit hit;
		Vector3 fwd = transform.position-target.transform.position;
		Physics.Raycast(target.transform.position, fwd, out hit);
		Debug.DrawLine(target.transform.position, hit.point, Color.red, 1);
		// The first heading, so the ship moves toward the player during the first pause.
		toTarget = target.transform.position - transform.position;
	}
	
	void FixedUpdate () {
		if (target != null) {
			offsetX = Random.Range(-randomX, randomX);
			offsetZ = Random.Range(-randomZ, randomZ);
			Move();
			// Look runs after Move, so its LookAt replaces the forward that Move set.
			Look();
		}
	}
	
	void Move () {
		RaycastHit hit;
		Vector3 fwd = transform.position-target.transform.position;
		Physics.Raycast(target.transform.position, fwd, out hit);
		Debug.DrawLine(target.transform.position, hit.point, Color.red, 1);
		if (timeStamp <= Time.time) {
			toTarget = target.transform.position - transform.position;
			toTarget.y += setHeight;
			toTarget.x += offsetX;
			toTarget.z += offsetZ;
			timeStamp = Time.time + chasePause;
		}
				
		// Normalizing keeps the speed at shipSpeed at any distance; between re-aims the cached
		// heading is reused.
		gameObject.GetComponent<Rigidbody>().velocity = toTarget.normalized * shipSpeed;
		transform.forward = toTarget.normalized;
	}
	
	void Look () {
		transform.LookAt(target.transform);
	}

}
