using UnityEngine;

/// <summary>
/// A projectile that destroys itself after BulletLife seconds or on its first contact.
/// </summary>
public class BulletImpact : MonoBehaviour {
	
	public float BulletLife = 10;
	public int Damage = 35;
	private float timeStamp;
	/// <summary>
	/// When true, only the Player object is damaged, but the bullet still dies on any contact.
	/// </summary>
	public bool isTargetPlayer = true;
	private GameObject target;
	private GameObject targetPlayer;
	private Health targethealth;

	// Use this for initialization
	void Start () {
		timeStamp = Time.time + BulletLife;
		targetPlayer = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (timeStamp <= Time.time) {
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (isTargetPlayer) {
		if (targetPlayer == collision.gameObject)
		{
			target = collision.gameObject;
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
			
		} }else {
			// Player-agnostic branch: damages whatever it hit, if that object has a Health
			// component.
			target = collision.gameObject;
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
			
		}
		
		// Reached on every contact, whether or not damage was dealt.
		Destroy(gameObject);
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (isTargetPlayer) {
		if (targetPlayer == other.gameObject)
		{
			target = other.gameObject;
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
			
		} }else {
			target = other.gameObject;
			targethealth = target.GetComponent(typeof(Health)) as Health;
			if (targethealth != null)
			{
				targethealth.TakeDamage(Damage);
			}
			print("Bullet Detonated");
		}
		
		Destroy(gameObject);
		
	}
}
