// The prefabs and animation libraries: inactive objects outside the scene, registered with Resources by name,
// and the small builders the scenes share.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
	/// <summary>
	/// Host names these layers "Player" and "Enemy". Masks are built from them by shifting, for
	/// example 1 &lt;&lt; 9 = 512 for enemies.
	/// </summary>
	public const int PlayerLayer = 8;
	public const int EnemyLayer = 9;

	/// <summary>
	/// Null until Register runs. LevelScenes and Host read them afterwards.
	/// </summary>
	public static Player Player;
	public static Exp Exp;
	public static DamagePopup DamagePopup;
	public static Coin Coin;
	public static Diamond Diamond;
	public static HealPotion HealPotion;
	public static HealBuff HealBuff;
	public static Buff Buff;
	public static SpecialBuff SpecialBuff;
	public static AI EnemyMelee;
	public static AI EnemyRanged;
	public static AI EnemyBoss;
	public static AI EnemyBossRanged;

	static tk2dSpriteAnimation playerAnimation;
	static tk2dSpriteAnimation enemyAnimation;

	public static void Register()
	{
		// Clips("atk", 8, …) yields atk1 to atk8 followed by the named one-shots, while the first
		// array's clips loop.
		playerAnimation = Library("PlayerAnimation", new[] { "idle", "move", "guard", "charge" }, Clips("atk", 8,
			"fire", "strike", "spiritbomb", "ultimate", "ultimate_charge", "superfire", "dashstrike", "solarflare",
			"transform", "blink", "block", "dodge", "damage", "die"));
		enemyAnimation = Library("EnemyAnimation", new[] { "idle", "move", "move_back", "guard", "charge" }, Clips("atk", 7,
			"fire", "strike", "melee1", "melee2", "melee_ultimate", "ranged1", "ranged2", "ranged_ultimate",
			"transform", "blink", "block", "dodge", "damage", "die"));

		// Exp and DamagePopup come first because every item and fire built later copies them into
		// its own fields.
		Exp = Root("Exp").AddComponent<Exp>();
		Exp.animator = Animator(Exp.gameObject, Library("ExpAnimation", null, "exp"));
		// Prefab hands back the same component after filling and registering it.
		Exp = Prefab("Exp", Exp);
		DamagePopup = Root("DamagePopup").AddComponent<DamagePopup>();
		DamagePopup.text = Add<tk2dTextMesh>(DamagePopup.transform, "DamageText");
		DamagePopup = Prefab("DamagePopup", DamagePopup);
		// Only a Transform, so Prefab registers it without Fill.
		Prefab("AuraEffect", Root("AuraEffect").transform);

		// Items come before enemies because Drop reads Coin, Diamond, HealPotion and the buffs.
		BuildItems();
		Player = BuildPlayer();
		BuildEnemies();
	}

	static void BuildItems()
	{
		Coin = ItemPrefab<Coin>("Coin");
		Diamond = ItemPrefab<Diamond>("Diamond");
		HealPotion = ItemPrefab<HealPotion>("HealPotion");
		HealBuff = ItemPrefab<HealBuff>("HealBuff", buff => buff.healRate = 10);
		Buff = ItemPrefab<Buff>("Buff", buff =>
		{
			buff.healChance = buff.powerChance = buff.attackBonuChance = buff.barrierChance = 20;
			buff.superHealChance = buff.superPowerChance = 10;
			buff.healExp = buff.superHealExp = buff.powerExp = buff.superPowerExp = buff.attackBuffExp = buff.barrierBuffExp = Exp;
		});
		SpecialBuff = ItemPrefab<SpecialBuff>("SpecialBuff", buff =>
		{
			buff.superChargeChance = buff.superFireChance = buff.dashStrikeChance = buff.solarFlareChance = 25;
			buff.superChargeDuration = buff.superFireDuration = buff.dashStrikeDuration = buff.solarFlareDuration = 10;
		});
	}

	static T ItemPrefab<T>(string name, Action<T> setup = null) where T : Item
	{
		// setup runs before Prefab, so the values it assigns are kept and never blanked.
		T item = Root(name).AddComponent<T>();
		item.gameObject.AddComponent<AudioSource>();
		item.hitExp = Exp;
		if (setup != null)
		{
			setup(item);
		}
		return Prefab(name, item);
	}

	#region Player

	static Player BuildPlayer()
	{
		Player player = Body("Player", PlayerLayer).AddComponent<Player>();
		Transform self = player.transform;
		Set(player, "animator", Animator(player.gameObject, playerAnimation), "controller", Add<tk2dUIItem>(self, "CustomControl"));
		// Points sit 50 to the right of the player, and at −50 on enemies, mirroring each other.
		player.attackPoint = Point(self, "attackPoint", 50);
		player.touchPoint = Point(self, "touchPoint", 50);
		player.touchLayer = 1 << EnemyLayer;
		player.MaxSp = 1000;
		player.knockedBackEffect = new[] { Add<ParticleSystem>(self, "knockedBackFront"), Add<ParticleSystem>(self, "knockedBackBack") };

		// Melee reach traced: attack 1000 × 0.15 = 150, the same as the enemies' attackRange of
		// 150.
		Fire attack = FirePrefab("PlayerAttack", "FirePlayer", 1, 1000, 0.15f, 30);
		Fire bullet = FirePrefab("PlayerEnergyBullet", "FirePlayer", 2, 800, 1, 30);
		Fire strike = FirePrefab("PlayerBlinkStrike", "FirePlayer", 3, 1000, 0.15f, 40);
		Fire ultimate = FirePrefab("PlayerUltimate", "FirePlayer", 4, 800, 1.5f, 80, 3, true);
		Fire superFire = FirePrefab("PlayerSuperFire", "FirePlayer", 4, 800, 1.5f, 60, 2, true);
		Fire spiritBomb = FirePrefab("PlayerSpiritBomb", "FirePlayer", 5, 400, 3, 100, 5, true);
		Fire dashStrike = FirePrefab("PlayerDashStrike", "FirePlayer", 5, 0, 1, 60, 1, true);
		player.setting = new List<Player.Setting>();
		// Five identical settings for mode indexes 0 to 4, all sharing the same fire prefabs.
		for (int mode = 0; mode < 5; mode++)
		{
			player.setting.Add(new Player.Setting
			{
				animLib = playerAnimation,
				attackPrefab = attack, firePrefab = bullet, blinkStrikePrefab = strike, ultimatePrefab = ultimate,
				superFirePrefab = superFire, spiritbombPrefab = spiritBomb, dashStrikePrefab = dashStrike,
				fireSp = 50, ultimateSp = 100, spiritbombSp = 250, blinkStrikeSp = 100,
				ultimateAnime = 0.3f, spiritbombAnime = 0.3f
			});
		}
		return Prefab("Player", player);
	}

	#endregion

	#region Enemies

	static void BuildEnemies()
	{
		Fire attack = FirePrefab("EnemyAttack", "FireEnemy", 1, 1000, 0.15f, 30);
		Fire bullet = FirePrefab("EnemyEnergyBullet", "FireEnemy", 2, 600, 1.5f, 30);
		Fire skill = FirePrefab("EnemySkill", "FireEnemy", 3, 800, 1, 60, 1, true);
		// Only the enemy skill fire stuns.
		skill.stunDuration = 0.5f;

		// Drop(Coin, null, 100, 10) always drops a coin worth 10. A null item falls back to
		// HealPotion.
		Enemy.DropItem[] drops =
		{
			Drop(Enemy.DropType.Coin, null, 100, 10),
			Drop(Enemy.DropType.Diamond, null, 20, 1),
			Drop(Enemy.DropType.Item, HealPotion, 10),
			Drop(Enemy.DropType.Item, HealBuff, 10),
			Drop(Enemy.DropType.Item, Buff, 20),
			Drop(Enemy.DropType.Item, SpecialBuff, 10)
		};
		Enemy.DropItem[] bossDrops = { Drop(Enemy.DropType.Coin, null, 100, 50), Drop(Enemy.DropType.Diamond, null, 100, 3), Drop(Enemy.DropType.Item, SpecialBuff, 50) };

		EnemyMelee = EnemyPrefab("EnemyMelee", 40, 1.25f, 7.5f, 200, drops,
			new[] { Enemy.MeleeActions.Attack, Enemy.MeleeActions.Attack, Enemy.MeleeActions.Guard, Enemy.MeleeActions.Idle },
			new[] { Enemy.RangedActions.Forward },
			Mode(attack, bullet, skill, 1.5f, false));
		EnemyRanged = EnemyPrefab("EnemyRanged", 40, 1, 7.5f, 150, drops,
			new[] { Enemy.MeleeActions.Attack, Enemy.MeleeActions.Backward },
			new[] { Enemy.RangedActions.Forward, Enemy.RangedActions.Forward, Enemy.RangedActions.EnergyBullet },
			Mode(attack, bullet, skill, 1.5f, false));
		// Bosses get two modes; the first transforms on its own at 50 % hp and strikes with
		// multiple 1 rather than 1.5.
		EnemyBoss = EnemyPrefab("EnemyBoss", 100, 2, 5, 250, bossDrops,
			new[] { Enemy.MeleeActions.Attack, Enemy.MeleeActions.ContinuiusAttack, Enemy.MeleeActions.Guard, Enemy.MeleeActions.Idle },
			new[] { Enemy.RangedActions.Forward, Enemy.RangedActions.Dash, Enemy.RangedActions.EnergyBullet },
			Mode(attack, bullet, skill, 1, true), Mode(attack, bullet, skill, 1.5f, false));
		EnemyBossRanged = EnemyPrefab("EnemyBossRanged", 100, 2, 5, 200, bossDrops,
			new[] { Enemy.MeleeActions.Attack, Enemy.MeleeActions.KnockedStrike, Enemy.MeleeActions.Idle },
			new[] { Enemy.RangedActions.Forward, Enemy.RangedActions.EnergyBullet, Enemy.RangedActions.Blink },
			Mode(attack, bullet, skill, 1, true), Mode(attack, bullet, skill, 1.5f, false));
		// Only the two bosses show a health bar; the field is not public.
		Blank.Set(EnemyBoss, "showHealthbar", true);
		Blank.Set(EnemyBossRanged, "showHealthbar", true);
	}

	static AI EnemyPrefab(string name, int powerLevel, float hpMultiple, float atkMultiple, float moveSpeed, Enemy.DropItem[] drops,
		Enemy.MeleeActions[] melee, Enemy.RangedActions[] ranged, params Enemy.Setting[] modes)
	{
		AI enemy = Body(name, EnemyLayer).AddComponent<AI>();
		Transform self = enemy.transform;
		Set(enemy, "animator", Animator(enemy.gameObject, enemyAnimation), "controller", Add<tk2dUIItem>(self, "EnemyControl"),
			"attackPoint", Point(self, "attackPoint", -50), "touchPoint", Point(self, "touchPoint", -50),
			"touchLayer", (LayerMask)(1 << PlayerLayer), "meleeAction", melee, "rangedAction", ranged,
			"powerLevel", powerLevel, "hpMultiple", hpMultiple, "atkMultiple", atkMultiple, "attackRange", 150f, "moveSpeed", moveSpeed);
		enemy.dropItem = drops;
		// The list copies the params array, so each enemy owns its own list of modes.
		enemy.setting = new List<Enemy.Setting>(modes);
		return Prefab(name, enemy);
	}

	// One mode: its fires (every skill without a fire of its own uses the skill fire) and how often it strikes.
	public static Enemy.Setting Mode(Fire attack, Fire bullet, Fire skill, float multiple, bool autoTransform)
	{
		Enemy.Setting mode = new Enemy.Setting
		{
			animLib = enemyAnimation, autoTransform = autoTransform, autoTransformHpRate = 50,
			attackPrefab = attack, energyBulletPrefab = bullet, attackMultiple = multiple, energyBulletMultiple = multiple,
			attackDelay = 1, energyBulletDelay = 2, guardDuration = 0.3f, idleDuration = 0.5f
		};
		mode.behindAttackPrefab = mode.blinkAttackPrefab = mode.knockedStrikePrefab = mode.blinkStrikePrefab = skill;
		mode.meleeSkill1Prefab = mode.meleeSkill2Prefab = mode.meleeUltimatePrefab = skill;
		mode.rangedSkill1Prefab = mode.rangedSkill2Prefab = mode.rangedUltimatePrefab = skill;
		return mode;
	}

	// Every drop names all three prefabs (its type picks one), so no blank stands in for them.
	static Enemy.DropItem Drop(Enemy.DropType type, Item item, float chance, int value = 1)
	{
		return new Enemy.DropItem
		{
			type = type, chance = chance, coinValue = value, diamondValue = value,
			itemPrefab = item ?? HealPotion, coinPrefab = Coin, diamondPrefab = Diamond
		};
	}

	#endregion

	#region Builders

	// A fire: melee ones reach about speed x duration ahead of the attack point.
	static Fire FirePrefab(string name, string tag, int level, float speed, float duration, float radius, int hits = 1, bool pierce = false)
	{
		// Fires use layer 0, and their tag tells player fires from enemy fires.
		GameObject body = Body(name, 0, radius);
		body.tag = tag;
		Fire fire = body.AddComponent<Fire>();
		fire.level = level;
		fire.speed = speed;
		fire.duration = duration;
		fire.damageHit = hits;
		fire.isPierceAttack = pierce;
		// Traced: the spirit bomb at level 5 gets a knockbackRange of 100, the basic attack at
		// level 1 gets 20.
		fire.knockbackRange = 20 * level;
		fire.superCriticalRate = 10;
		fire.hitExp = fire.criticalExp = fire.superCriticalExp = Exp;
		fire.damagePopup = DamagePopup;
		return Prefab(name, fire);
	}

	static GameObject Body(string name, int layer, float radius = 50)
	{
		GameObject body = Root(name);
		body.layer = layer;
		body.AddComponent<AudioSource>();
		body.AddComponent<Collider2D>().radius = radius;
		// Gravity 0 keeps bodies from falling in the flat 2D field.
		body.AddComponent<Rigidbody2D>().gravityScale = 0;
		return body;
	}

	// Blanks for the art left unset, then out of the scene: a prefab.
	static T Prefab<T>(string name, T main) where T : Component
	{
		if (main is MonoBehaviour)
		{
			// A bare Transform or other component is registered without blanks.
			Blank.Fill(main);
		}
		// Registered while its root stays inactive, so the prefab object itself never wakes.
		Resources.Register(name, main.gameObject);
		return main;
	}

	// Blank.Set for each name / value pair.
	public static void Set(object target, params object[] fields)
	{
		// Arguments go name, value, name, value. An odd count throws IndexOutOfRangeException on
		// the last name, and a name that is not a string throws InvalidCastException.
		for (int i = 0; i < fields.Length; i += 2)
		{
			Blank.Set(target, (string)fields[i], fields[i + 1]);
		}
	}

	public static GameObject Root(string name)
	{
		GameObject root = new GameObject(name);
		// Inactive from creation, so no Awake or OnEnable runs while the object is assembled.
		root.SetActive(false);
		return root;
	}

	public static GameObject Child(Transform parent, string name, bool active = true)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		// Active by default, yet still dormant while any ancestor is inactive.
		child.SetActive(active);
		return child;
	}

	public static T Add<T>(Transform parent, string name, bool active = true) where T : Component
	{
		return Child(parent, name, active).AddComponent<T>();
	}

	public static Transform Point(Transform parent, string name, float x)
	{
		Transform point = Child(parent, name).transform;
		point.localPosition = new Vector3(x, 0, 0);
		return point;
	}

	public static tk2dSpriteAnimator Animator(GameObject owner, tk2dSpriteAnimation library)
	{
		tk2dSpriteAnimator animator = owner.AddComponent<tk2dSpriteAnimator>();
		animator.Library = library;
		return animator;
	}

	// An animation library asset: looping clips first, then one-shots of 0.3 s.
	public static tk2dSpriteAnimation Library(string name, string[] loops, params string[] clips)
	{
		List<tk2dSpriteAnimationClip> all = new List<tk2dSpriteAnimationClip>();
		// loops may be null, as with the Exp library.
		foreach (string clip in loops ?? new string[0])
		{
			all.Add(new tk2dSpriteAnimationClip { name = clip, duration = 1, loop = true });
		}
		foreach (string clip in clips)
		{
			all.Add(new tk2dSpriteAnimationClip { name = clip, duration = 0.3f });
		}
		// Traced: ("HealthBarAnimation", {"HealthBarDefault"}, "HealthBar") gives one looping clip
		// of 1 and one 0.3 one-shot.
		tk2dSpriteAnimation library = Root(name).AddComponent<tk2dSpriteAnimation>();
		library.clips = all.ToArray();
		Resources.Register(name, library.gameObject);
		return library;
	}

	// "atk", 3 -> atk1, atk2, atk3
	public static string[] Clips(string prefix, int count, params string[] more)
	{
		List<string> names = new List<string>();
		// A count of 0 leaves only the extra names.
		for (int i = 1; i <= count; i++)
		{
			names.Add(prefix + i);
		}
		names.AddRange(more);
		return names.ToArray();
	}

	#endregion
}
