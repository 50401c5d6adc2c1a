using UnityEngine;

/// <summary>
/// Fires queued Power as one shot per Recoil interval; PowerNode fills Power.
/// </summary>
public class FireWeapon : MonoBehaviour {

	public GameObject Bullet;
	private GameObject clone;
	public float projectileSpeed = 0f;
	public float Recoil = 0.1f; // Time before next fire
	private float recoilTime;
	private int Power;
	
	/// <summary>
	/// Lowercase start is not a Unity message, so Power relies on its default of zero.
	/// </summary>
	void start() {
		Power = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
        // One shot per Recoil, e.g. Power 50 with Recoil 0.1 empties in about 5 seconds.
        if (Power > 0) {
            if (recoilTime <= Time.time) {
                Fire();
                Power--;
                recoilTime = Time.time + Recoil;
            }
        }
	}
	
	public void boostPower(int addedPower) {
		Power += addedPower;
	}
	
	public void Fire()
	{
		//Shoot out of the muzzle where the trigger was fired
		Vector3 projectileVelocity = new Vector3(0.0f, 0.0f, projectileSpeed);
		clone = (GameObject)Instantiate(Bullet, transform.position, transform.rotation);
		clone.GetComponent<Rigidbody>().AddRelativeForce(projectileVelocity);
	}
}
