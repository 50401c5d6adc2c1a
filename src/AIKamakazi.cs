/*
 * Deals Damage to the object named Player on a collision or trigger contact, then destroys itself;
 * contacts with anything else are ignored.
 */
using UnityEngine;

public class AIKamakazi : MonoBehaviour {
	private GameObject target;
	private Health targethealth;
	public int Damage = 35;
	// Use this for initialization
	void Start () {
		target = GameObject.Find("Player");
	
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (target == collision.gameObject)
		{
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (target == other.gameObject)
		{
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
			Destroy(gameObject);
		}
	}

}
