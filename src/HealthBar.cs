/*
 * Each frame copies the player's Health fraction into the Image fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

    public Image healthBar;
	public GameObject player;
	float tmpHealth;
	
// Update is called once per frame
	void Update () {
		Health healthscript;
		healthscript = player.GetComponent<Health>();
		tmpHealth = healthscript.GetHealthPercent();
		healthBar.fillAmount = tmpHealth;
	}
}
