using UnityEngine;

/// <summary>
/// Fires the Source's FireWeapon up to maxPower times, one shot per Recoil seconds, then refills
/// Power.
/// </summary>
public class AIWeaponTrigger : MonoBehaviour {
	
	public GameObject Source;
	public float Recharge = 10.0f;
	public float Recoil = 1.0f;
	public int maxPower = 10;
	private int Power;
	private float timeStamp;
	private float recoilTime;
	private FireWeapon gun;
	
	// Use this for initialization
	void Start () {
		timeStamp = Time.time + Recharge;
		recoilTime = Time.time + Recoil;
		Power = maxPower;
	}
	
	// Update is called once per frame
	void Update () {
		if (timeStamp <= Time.time) {
			Power = maxPower;
			timeStamp = Time.time + Recharge;
		}
		
		gun = Source.GetComponent(typeof(FireWeapon)) as FireWeapon;
		if (Power > 0) {
			if (recoilTime <= Time.time) {
			gun.Fire();
			Power--;
			// Each shot pushes back the refill, so with Recharge 10 the refill comes 10 seconds
			// after the last shot.
			timeStamp = Time.time + Recharge;
			recoilTime = Time.time + Recoil;
			}
		}
	}
}
