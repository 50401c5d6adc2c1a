/*
 * Each test builds a small scene in code, advances the engine in 0.02 s frames through Run and
 * checks one component by positions, velocities, health fractions or counts of "Name(Clone)"
 * objects. The constructor resets the engine and adds a level manager before every test, and the
 * two scene-loading tests check that manager's fate. Run reports whether any frame's Step returned
 * true, and Named finds objects by exact name across every Transform in the scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one after another on the stand-in's shared scene.
public class GameTests {
	NewLevelTrigger level;

	public GameTests() {
		Engine.Reset();
		level = new GameObject("levelManager").AddComponent<NewLevelTrigger>();
	}

	static bool Run(float seconds) {
		bool loaded = false;
		// Steps round(seconds / 0.02) frames, so 0.1 gives 5, and ORs the results so a true from
		// an early frame survives later false ones.
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
			loaded |= Engine.Step(0.02f);
		return loaded;
	}

	static GameObject Body(GameObject g, Vector3 at, float radius) {
		g.transform.position = at;
		g.AddComponent<Rigidbody>();
		g.AddComponent<Collider>().radius = radius;
		return g;
	}

	static GameObject Bullet(bool isTargetPlayer) {
		var b = Body(GameObject.Prefab("Bullet"), new Vector3(), 0.1f);
		b.AddComponent<BulletImpact>().isTargetPlayer = isTargetPlayer;
		return b;
	}

	static GameObject[] Named(string name) => Engine.scene.OfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();

	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

	[Fact]
	public void PlayerMovePushesAlongItsOwnForwardAndRight() {
		var player = Body(new GameObject("Player"), new Vector3(), 1);
		// Yawed 90°, forward is +x and right is -z, so W must drive along +x and D along -z.
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		player.AddComponent<PlayerMove>();
		var body = player.GetComponent<Rigidbody>();
		Input.keys.Add(KeyCode.W);
		Run(0.1f);
		Near(new Vector3(1, 0, 0), body.velocity.normalized);
		Input.keys.Clear();
		Input.keys.Add(KeyCode.D);
		Run(0.02f);
		body.velocity = new Vector3();
		Run(0.1f);
		Near(new Vector3(0, 0, -1), body.velocity.normalized);
		body.velocity = new Vector3();
		// Ten 0.01 s steps must add up to a velocity of 0.1 along -z.
		for (int i = 0; i < 10; i++)
			Engine.Step(0.01f);
		Near(new Vector3(0, 0, -0.1f), body.velocity);
	}

	[Fact]
	public void PlayerLookTurnsAboutUpWithMouseX() {
		var player = new GameObject("Player");
		player.AddComponent<PlayerLook>();
		Input.axes["Mouse X"] = 1;
		Run(0.9f);
		// 0.9 s of Mouse X at 1 must turn forward a quarter turn, from +z to +x.
		Near(new Vector3(1, 0, 0), player.transform.forward);
	}

	[Fact]
	public void FireWeaponFiresBoostedPowerOnePerRecoilAlongItsForward() {
		var gun = new GameObject("Gun");
		gun.transform.rotation = Quaternion.Euler(0, -90, 0);
		var weapon = gun.AddComponent<FireWeapon>();
		weapon.Bullet = Bullet(true);
		weapon.projectileSpeed = 500;
		weapon.Recoil = 0.5f;
		weapon.boostPower(3);
		// Select is lazy, so each Run happens only as Assert.Equal enumerates it, at cumulative
		// 0.1, 0.6, 1.6 and 3.6 s; three boosted shots 0.5 apart give 1, 2, 3, then no more.
		var counts = new[] { 0.1f, 0.5f, 1, 2 }.Select(t => { Run(t); return Named("Bullet(Clone)").Length; });
		Assert.Equal(new[] { 1, 2, 3, 3 }, counts);
		// With forward -x, projectileSpeed 500 comes out as a velocity of 10, that is 500 × 0.02.
		foreach (var b in Named("Bullet(Clone)"))
			Near(new Vector3(-10, 0, 0), b.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void PowerNodeHandsItsChargeToSourceAndRelightsAfterRecharge() {
		var player = new GameObject("Player");
		player.AddComponent<FireWeapon>().Bullet = Bullet(true);
		var node = Body(new GameObject("Node"), new Vector3(0, 0, 5), 1);
		node.GetComponent<Collider>().isTrigger = true;
		var renderer = node.AddComponent<Renderer>();
		var power = node.AddComponent<PowerNode>();
		power.Source = player;
		power.maxPower = 2;
		power.Recharge = 1;
		power.nodeOn = new Material { name = "on" };
		power.nodeOff = new Material { name = "off" };
		var visitor = Body(new GameObject("Visitor"), new Vector3(0, 0, 10), 0.5f);
		Run(0.1f);
		Assert.Same(power.nodeOn, renderer.sharedMaterial);
		// From 5 apart to 0.5 apart, inside the radii 1 + 0.5; the visitor is not the Source, yet
		// both charges leave as bullets from the Source's weapon.
		visitor.transform.position = new Vector3(0, 0, 5.5f);
		Run(0.5f);
		Assert.Same(power.nodeOff, renderer.sharedMaterial);
		Assert.Equal(2, Named("Bullet(Clone)").Length);
		Run(1);
		Assert.Same(power.nodeOn, renderer.sharedMaterial);
	}

	[Fact]
	public void BulletImpactDamagesItsTargetAndIsAlwaysSpent() {
		var enemy = Body(new GameObject("Enemy"), new Vector3(0, 0, 3), 1);
		var health = enemy.AddComponent<Health>();
		var shot = Body(new GameObject("Shot"), new Vector3(), 0.1f);
		shot.AddComponent<BulletImpact>().isTargetPlayer = false;
		shot.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		var stray = Body(new GameObject("Stray"), new Vector3(0, 0, 6), 0.1f);
		stray.AddComponent<BulletImpact>();
		stray.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
		var idle = Body(new GameObject("Idle"), new Vector3(0, 0, 50), 0.1f);
		idle.AddComponent<BulletImpact>().BulletLife = 1;
		Body(new GameObject("Player"), new Vector3(0, 0, -50), 1);
		Run(0.5f);
		// Unity's == reports destroyed objects as null: shot and stray are gone after reaching the
		// enemy, while the idle bullet, with BulletLife 1, outlasts 0.5 s.
		Assert.True(shot == null && stray == null && idle != null);
		// Only one 35-point hit counts, though the stray also reaches the enemy.
		Assert.Equal(0.65f, health.GetHealthPercent(), 3);
		Run(0.6f);
		Assert.True(idle == null);
	}

	[Fact]
	public void HealthDiesOnTheThirdHitAndThePlayersDeathReloadsTheScene() {
		var enemy = new GameObject("Enemy");
		var health = enemy.AddComponent<Health>();
		Run(0.02f);
		health.TakeDamage(35);
		health.TakeDamage(35);
		Assert.False(Run(0.02f));
		// Two 35-point hits leave 0.3 of full health.
		Assert.Equal(0.3f, health.GetHealthPercent(), 3);
		health.TakeDamage(35);
		// The third hit removes the enemy without Step returning true; only the player's death
		// below reloads, destroying the level manager too.
		Assert.False(Run(0.02f));
		Assert.True(enemy == null);
		var player = new GameObject("Player").AddComponent<Health>();
		Run(0.02f);
		for (int i = 0; i < 3; i++)
			player.TakeDamage(35);
		Assert.True(Run(0.02f));
		Assert.Equal("Scene0", SceneManager.GetActiveScene().name);
		Assert.True(player == null && level == null);
	}

	[Fact]
	public void HealthBarFillsWithThePlayersHealthFraction() {
		var player = new GameObject("Player").AddComponent<Health>();
		var hud = new GameObject("HUD");
		var bar = hud.AddComponent<HealthBar>();
		bar.player = player.gameObject;
		bar.healthBar = hud.AddComponent<Image>();
		Run(0.04f);
		player.TakeDamage(35);
		Run(0.02f);
		Assert.Equal(0.65f, bar.healthBar.fillAmount, 3);
	}

	[Fact]
	public void SpawnerSpawnsEachWaveWithinRangeAndStopsAfterTheLast() {
		var spawner = new GameObject("Spawner");
		spawner.transform.position = new Vector3(100, 0, 0);
		var spawn = spawner.AddComponent<Spawner>();
		spawn.EnemyObject = GameObject.Prefab("Enemy");
		spawn.spawncount = new[] { 2, 3 };
		spawn.wavetimer = 1;
		spawn.spawnRange = 5;
		var counts = new[] { 0.1f, 1, 3 }.Select(t => { Run(t); return Named("Enemy(Clone)").Length; });
		// Cumulative 0.1, 1.1 and 4.1 s: the wave of 2 comes at once, the wave of 3 within the 1 s
		// wavetimer, then none.
		Assert.Equal(new[] { 2, 5, 5 }, counts);
		foreach (var e in Named("Enemy(Clone)")) {
			var offset = e.transform.position - spawner.transform.position;
			Assert.True(Math.Abs(offset.x) <= 5 && offset.y == 0 && Math.Abs(offset.z) <= 5);
		}
	}

	[Fact]
	public void NewLevelTriggerLoadsTheNextSceneOnceTheFinalWaveIsKilled() {
		level.wait = 0.1f;
		var enemy = GameObject.Prefab("Enemy");
		enemy.AddComponent<Health>();
		var spawn = new GameObject("Spawner").AddComponent<Spawner>();
		spawn.EnemyObject = enemy;
		spawn.spawncount = new[] { 1 };
		// The level manager comes after the spawner in the scene.
		Engine.scene.Remove(level);
		// Remove then Add re-appends the manager, which the constructor added before the spawner.
		Engine.scene.Add(level);
		Assert.False(Run(1));
		// Nothing loads while the wave lives; after the kill, the 0.1 s wait fits inside the next
		// 0.2 s.
		Named("Enemy(Clone)")[0].GetComponent<Health>().TakeDamage(200);
		Assert.True(Run(0.2f));
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void AIFollowFliesAtThePlayerAndKeepsItsHeadingUntilChasePause() {
		var player = new GameObject("Player");
		var enemy = Body(new GameObject("Enemy"), new Vector3(0, 0, 20), 1);
		var follow = enemy.AddComponent<AIFollow>();
		follow.shipSpeed = 5;
		follow.chasePause = 1;
		var body = enemy.GetComponent<Rigidbody>();
		Run(0.1f);
		Near(new Vector3(0, 0, -5), body.velocity);
		// The new heading must wait for chasePause: still -z at 0.6 s, turned toward +x by 1.2 s
		// with speed 5 kept.
		player.transform.position = new Vector3(20, 0, 0);
		Run(0.5f);
		Near(new Vector3(0, 0, -5), body.velocity);
		Run(0.6f);
		Assert.True(body.velocity.x > 2 && Math.Abs(body.velocity.magnitude - 5) < 0.01f);
	}

	[Fact]
	public void AIWeaponTriggerFiresItsMagazineRecoilApartThenWaitsForRecharge() {
		var prefab = GameObject.Prefab("Enemy");
		prefab.AddComponent<FireWeapon>().Bullet = Bullet(true);
		var trigger = prefab.AddComponent<AIWeaponTrigger>();
		trigger.Source = prefab;
		trigger.maxPower = 2;
		trigger.Recoil = 0.5f;
		trigger.Recharge = 2;
		UnityEngine.Object.Instantiate(prefab, new Vector3(5, 0, 0), Quaternion.identity);
		// Cumulative 0.3, 0.8, 1.3, 2.8 and 3.2 s fit shots near 0.5 and 1.0 s, then, after the 2
		// s recharge, near 3.0 s.
		var counts = new[] { 0.3f, 0.5f, 0.5f, 1.5f, 0.4f }.Select(t => { Run(t); return Named("Bullet(Clone)").Length; });
		Assert.Equal(new[] { 0, 1, 2, 2, 3 }, counts);
		// The first bullet starts at the clone's position, x = 5.
		Near(new Vector3(5, 0, 0), Named("Bullet(Clone)")[0].transform.position);
	}

	[Fact]
	public void AIKamakaziRamsOnlyThePlayer() {
		var player = Body(new GameObject("Player"), new Vector3(), 1);
		var health = player.AddComponent<Health>();
		Body(new GameObject("Rock"), new Vector3(0, 0, 10), 1);
		var kamikaze = Body(new GameObject("Kamikaze"), new Vector3(0, 0, 5), 0.5f);
		kamikaze.AddComponent<AIKamakazi>();
		Run(0.04f);
		// At 9.5 the kamikaze's 0.5 radius meets the rock's 1, yet it survives and deals nothing;
		// at 0.5 it meets the player, is destroyed and cuts health to 0.65.
		kamikaze.transform.position = new Vector3(0, 0, 9.5f);
		Run(0.04f);
		Assert.True(kamikaze != null);
		Assert.Equal(1, health.GetHealthPercent());
		kamikaze.transform.position = new Vector3(0, 0, 0.5f);
		Run(0.04f);
		Assert.True(kamikaze == null);
		Assert.Equal(0.65f, health.GetHealthPercent(), 3);
	}
}
