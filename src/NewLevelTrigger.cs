using UnityEngine;

/// <summary>
/// Advances the level once the last wave has spawned and enemies reach zero, checked every wait
/// seconds.
/// </summary>
public class NewLevelTrigger : MonoBehaviour {
	
	private int enemies;
	private int curwave;
	private int finalwave;
	private float timeStamp;
	public float wait = 10;

	// Awake, so that it runs before the spawners' Start sets the final wave.
	void Awake () {
		enemies = 0;
		curwave = 0;
		finalwave = 1;
		timeStamp = wait + Time.time;
	}
	
	public void SetFinalWave(int newFinal) {
		finalwave = newFinal;
	}
	
	public void SetCurrentWave(int newCurrent) {
		curwave = newCurrent;
	}
	
	public void AddEnemy() {
		enemies++;
	}
	
	public void removeEnemy() {
		enemies--;
	}
	
	// Update is called once per frame
	void Update () {
		if (timeStamp <= Time.time) {
			timeStamp = wait + Time.time;
			// Loads the next build index; the last scene in the build list has no next one.
			if (enemies <= 0 && curwave >= finalwave )
        			UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex+1);
			
		}
		
	}
}
