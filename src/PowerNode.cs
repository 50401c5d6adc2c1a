using UnityEngine;

/// <summary>
/// Hands all stored power to the Source's FireWeapon on any trigger contact and shows the nodeOff
/// material. After Recharge seconds it refills and shows nodeOn again.
/// </summary>
public class PowerNode : MonoBehaviour {
	
	
	public GameObject Source;
	public float Recharge = 10.0f;
	public int maxPower = 50;
	private int Power;
	private float timeStamp;
	private FireWeapon gun;
	public Material nodeOn;
	public Material nodeOff;
	private Renderer rend;
	
	// Use this for initialization
	void Start () {
		timeStamp = Time.time + Recharge;
		
		rend = GetComponent<Renderer>();
       	rend.enabled = true;
        rend.sharedMaterial = nodeOn;
		
		Power = maxPower;
	}
	
	// Update is called once per frame
	void Update () {
		if (timeStamp <= Time.time) {
			Power = maxPower;
			timeStamp = Time.time + Recharge;
			rend.sharedMaterial = nodeOn;
		}
	}
	
	void OnTriggerEnter(Collider other)
    {
		gun = Source.GetComponent(typeof(FireWeapon)) as FireWeapon;
		// Power is zero while drained, so repeated contacts give nothing until the refill.
		if (Power > 0) {
			gun.boostPower(Power);
			rend.sharedMaterial = nodeOff;
			Power = 0;
			timeStamp = Time.time + Recharge;
		}
    }
}
