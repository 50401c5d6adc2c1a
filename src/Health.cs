using UnityEngine;

/// <summary>
/// Tracks hit points and destroys its object once they fall below zero, telling the levelManager's
/// NewLevelTrigger that an enemy is gone.
/// </summary>
public class Health : MonoBehaviour {

		public int health = 100;
		private int curHealth;
		private NewLevelTrigger setEnd;
		private GameObject levelManager;

    // Use this for initialization
    void Start () {
		curHealth = health;
		levelManager = GameObject.Find("levelManager");
		setEnd = levelManager.GetComponent<NewLevelTrigger>();

    }

   public void TakeDamage (int damage) {
   		curHealth -= damage;
		// Strictly below zero: 100 health taking 35 three times leaves -5 and dies.
		if (curHealth < 0 ) {
			if (gameObject == GameObject.Find("Player")) {
				UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
			setEnd.removeEnemy();
			Destroy(gameObject);
		}
	}
	
	public float GetHealthPercent() {
		float curValue = curHealth;
		float maxValue = health;
		// Float division, so 65 of 100 gives 0.65 rather than integer 0.
		return curValue/maxValue;
	}
}
