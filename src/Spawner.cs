using UnityEngine;

/// <summary>
/// Spawns one wave of enemies per wavetimer seconds at random offsets. Each spawned enemy is
/// counted in the level manager.
/// </summary>
public class Spawner : MonoBehaviour {
	
		public GameObject EnemyObject;
		public float wavetimer = 40.0f;
		public float spawnRange = 50;
		private GameObject levelManager;
		private int wave;
		public int[] spawncount;
		private float timeStamp;
		private int curwave;
		private NewLevelTrigger setEnd;
		
   // Use this for initialization
    void Start () {
		levelManager = GameObject.Find("levelManager");
		curwave = 0;
		// Index of the last wave: with spawncount {3, 5}, the value is 1.
		wave = spawncount.Length-1;
		setEnd = levelManager.GetComponent<NewLevelTrigger>();
		setEnd.SetFinalWave(wave);
		
    }
// Update is called once per frame
   void Update () {
		// timeStamp starts at 0, so the first wave spawns on the first Update.
		if (timeStamp <= Time.time) {
			timeStamp = wavetimer + Time.time;
			if (curwave <= wave) {
				setEnd.SetCurrentWave(curwave);
				for (int i = 0; i < spawncount[curwave]; i++) {
					Vector3 spawnPosition = new Vector3 (Random.Range(-spawnRange, spawnRange), 0.0f, Random.Range(-spawnRange, spawnRange));
					Instantiate(EnemyObject, transform.position + spawnPosition, transform.rotation);
					setEnd.AddEnemy();
				}
				curwave += 1;
			}
		}
   }  
}
