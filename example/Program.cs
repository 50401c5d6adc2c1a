// Does the engine's part: builds one level in code and plays it, holding the keys (W, A, S, D,
// Space) and axis values ("Mouse X=0.5") named on the command line for the whole run.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Each argument is either an axis value, only for "Mouse X" or "Mouse Y" and parsed with the
// invariant culture so "Mouse X=0.5" gives 0.5 in any locale, or a KeyCode name such as "Space";
// an axis name with its space must be quoted as one argument.
foreach (var word in args) {
	var axis = word.Split('=');
	if (axis.Length == 2 && axis[0] is "Mouse X" or "Mouse Y" && float.TryParse(axis[1], CultureInfo.InvariantCulture, out var value))
		Input.axes[axis[0]] = value;
	else if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
		Input.keys.Add(key);
	else {
		// Any other word ends the run with exit code 1 before the level is built.
		Console.WriteLine($"Neither a key nor an axis value: {word}");
		return 1;
	}
}

new GameObject("levelManager").AddComponent<NewLevelTrigger>().wait = 1;

var player = Body(new GameObject("Player"), 2);
var health = player.AddComponent<Health>();
health.health = 200;
player.AddComponent<PlayerMove>().speed = 0.5f;
player.AddComponent<PlayerLook>();
var gun = player.AddComponent<FireWeapon>();
gun.Bullet = Bullet(false, 0.3f);
gun.projectileSpeed = 3000;
gun.Recoil = 0.3f;

var hud = new GameObject("HUD");
var bar = hud.AddComponent<HealthBar>();
bar.player = player;
bar.healthBar = hud.AddComponent<Image>();

// Just below the flight line, so that only the player's hull reaches it.
var node = new GameObject("PowerNode");
// With bodies flying at y = 0, the player's radius 2 plus the node's 0.5 gives 2.5, more than the
// 2.2 gap, while an enemy's 1 plus 0.5 gives only 1.5.
node.transform.position = new Vector3(0, -2.2f, 5);
var trigger = node.AddComponent<Collider>();
trigger.radius = 0.5f;
trigger.isTrigger = true;
var renderer = node.AddComponent<Renderer>();
var power = node.AddComponent<PowerNode>();
power.Source = player;
power.maxPower = 60;
power.Recharge = 30;
power.nodeOn = new Material { name = "nodeOn" };
power.nodeOff = new Material { name = "nodeOff" };

// Health 60 falls to two player bullets of 35, the kamikaze's 30 to one.
var enemy = Enemy("Enemy", 60, 5);
var enemyGun = enemy.AddComponent<FireWeapon>();
enemyGun.Bullet = Bullet(true, 0.2f);
enemyGun.projectileSpeed = 1000;
var weapon = enemy.AddComponent<AIWeaponTrigger>();
weapon.Source = enemy;
// Fires three shots one second apart, then waits two seconds before the next burst.
weapon.Recoil = 1;
weapon.Recharge = 2;
weapon.maxPower = 3;
// A spawner 50 ahead on z sends two waves of two, eight seconds apart, each within 3 of it on x
// and z.
Spawn(enemy, 50, 2, 2);

var kamikaze = Enemy("Kamikaze", 30, 6);
kamikaze.AddComponent<AIKamakazi>().Damage = 50;
Spawn(kamikaze, 45, 1, 1);

// 3000 steps of 0.02 s cap the run at 60 game seconds, reporting once a second; a step that
// returns true ends it early.
for (int frame = 1; frame <= 3000; frame++) {
	if (Engine.Step(0.02f))
		return 0;
	if (frame % 50 == 0)
		Console.WriteLine($"{Time.time:F0}s position {player.transform.position} forward {player.transform.forward} health {health.GetHealthPercent():F2} fill {bar.healthBar.fillAmount:F2} enemies {Engine.scene.OfType<AIFollow>().Count()} node {renderer.sharedMaterial.name}");
}
return 0;

static GameObject Body(GameObject g, float radius) {
	g.AddComponent<Rigidbody>();
	g.AddComponent<Collider>().radius = radius;
	return g;
}

static GameObject Bullet(bool isTargetPlayer, float radius) {
	var bullet = Body(GameObject.Prefab("Bullet"), radius);
	var impact = bullet.AddComponent<BulletImpact>();
	impact.isTargetPlayer = isTargetPlayer;
	impact.BulletLife = 3;
	impact.Damage = isTargetPlayer ? 20 : 35;
	return bullet;
}

static GameObject Enemy(string name, int health, float shipSpeed) {
	var enemy = Body(GameObject.Prefab(name), 1);
	enemy.AddComponent<Health>().health = health;
	var follow = enemy.AddComponent<AIFollow>();
	follow.shipSpeed = shipSpeed;
	follow.chasePause = 0.5f;
	return enemy;
}

static void Spawn(GameObject prefab, float ahead, params int[] waves) {
	var spawner = new GameObject(prefab.name + "Spawner").AddComponent<Spawner>();
	spawner.transform.position = new Vector3(0, 0, ahead);
	spawner.EnemyObject = prefab;
	spawner.spawncount = waves;
	spawner.wavetimer = 8;
	spawner.spawnRange = 3;
}
