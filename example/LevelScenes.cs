// The level scenes as Unity would deserialize them: a root named after the scene, built inactive, LevelUI before
// the level (the level's Awake calls LevelUI), every field assigned, then the root activated.
using System;
using UnityEngine;
using Guide = Level_Tutorial.InputGuide;

public static class LevelScenes
{
	/// <summary>
	/// Built once in Register and shared by every later load of each level. Register must therefore
	/// run before any level loads.
	/// </summary>
	static tk2dSpriteAnimation stageAnimation;
	static tk2dSpriteAnimation healthBarAnimation;
	static tk2dSpriteAnimation powerBarAnimation;

	public static void Register()
	{
		stageAnimation = Prefabs.Library("StageAnimation", new[] { "stage01", "stage02", "stage03", "bg01", "bg02", "bg03" });
		healthBarAnimation = Prefabs.Library("HealthBarAnimation", new[] { "HealthBarDefault" }, "HealthBar");
		powerBarAnimation = Prefabs.Library("PowerBarAnimation", new[] { "PowerBarDefault" }, "PowerBar");

		// Each lambda builds its scene from scratch when it loads, and Open then activates it.
		Application.RegisterLevel("Level_StoryMode", () => Open(Scene<Level_Story>(Story)));
		Application.RegisterLevel("Level_InfinityMode", () => Open(Scene<Level_Infinity>(Infinity)));
		Application.RegisterLevel("Level_BattleQuestMode", () => Open(Scene<Level_BattleQuest>(level =>
		{
			level.rewardExp = Prefabs.Exp;
			level.enemy = Prefabs.EnemyMelee; // InitLevel takes the quest's own enemy from GameSettings
		})));
		Application.RegisterLevel("Level_DailyBattleMode", () => Open(Scene<Level_DailyBattle>(level =>
		{
			level.rewardExp = Prefabs.Exp;
			level.enemy = new Enemy[] { Prefabs.EnemyBoss, Prefabs.EnemyBossRanged };
		})));
		Application.RegisterLevel("Level_TournamentMode", () => Open(Scene<Level_Tournament>(level =>
		{
			level.rewardExp = Prefabs.Exp;
			level.enemy = new Enemy[] { Prefabs.EnemyMelee, Prefabs.EnemyRanged, Prefabs.EnemyBoss, Prefabs.EnemyMelee, Prefabs.EnemyBossRanged };
		})));
		// Registered without Open, because the tutorial sets its steps after Scene's Fill and
		// opens itself afterwards.
		Application.RegisterLevel("Level_Tutorial", Tutorial);
	}

	#region Scene

	// The level object ("Level") and its world: the player stands still while the parallax scrolls by Level.direction.
	static T Scene<T>(Action<T> content) where T : Level
	{
		// Named from Application.loadedLevelName, which is how Host.Show finds the root again.
		// Prefabs.Root leaves it inactive, so nothing added here wakes until Open.
		Transform root = Prefabs.Root(Application.loadedLevelName).transform;
		LevelUI ui = Prefabs.Add<LevelUI>(root, "LevelUI");
		T level = Prefabs.Add<T>(root, "Level");
		BuildUI(ui, level);

		// Enemies and items go under parallax and move with its scroll. Effects and fires hang
		// directly under environment and do not.
		Transform environment = Prefabs.Child(level.transform, "environment").transform;
		Transform parallax = Prefabs.Child(environment, "parallax").transform;
		level.enemyParent = Prefabs.Child(parallax, "enemyParent").transform;
		level.itemParent = Prefabs.Child(parallax, "itemParent").transform;
		level.effectParent = Prefabs.Child(environment, "effectParent").transform;
		level.fireParent = Prefabs.Child(environment, "fireParent").transform;
		// These fields are not public, so they go through reflection. Stage and background share
		// one library.
		Prefabs.Set(level, "environment", environment, "parallax", parallax, "player", Prefabs.Player,
			"stage", Prefabs.Animator(Prefabs.Child(environment, "stage"), stageAnimation),
			"background", Prefabs.Animator(Prefabs.Child(environment, "background"), stageAnimation));
		level.levelMusic = AudioClip.Create("levelMusic", 60);
		level.completeMusic = AudioClip.Create("completeMusic", 5);
		level.failMusic = AudioClip.Create("failMusic", 5);

		// The mode-specific content runs before Fill. Whatever it sets is kept, and any
		// scene-object field it leaves null gets a blank.
		content(level);
		Blank.Fill(level);
		return level;
	}

	static void Open(Level level)
	{
		// A level's parent is the scene root, so this wakes the whole scene at once.
		level.transform.parent.gameObject.SetActive(true);
	}

	// The HUD and dialogs; the level's touch controls sit on the panel, the spirit bomb and strike buttons are two of them.
	static void BuildUI(LevelUI ui, Level level)
	{
		Transform self = ui.transform;
		ui.frame = Prefabs.Add<GEAnim>(self, "frame");
		Prefabs.Add<GEAnim>(ui.frame.transform, "frameBorder");
		ui.panel = Prefabs.Add<GEAnim>(self, "panel");
		ui.optionDialog = Prefabs.Add<GEAnim>(self, "optionDialog");
		// Filled right away, so the dialog's three text meshes become blank children of
		// optionDialog.
		Blank.Fill(ui.optionDialog.gameObject.AddComponent<OptionDialog>());

		Transform panel = ui.panel.transform;
		tk2dUIItem special = Prefabs.Add<tk2dUIItem>(panel, "SpecialControl");
		// The strike control starts hidden, unlike the special control.
		tk2dUIItem strike = Prefabs.Add<tk2dUIItem>(panel, "StrikeControl", false);
		Prefabs.Set(level, "leftControl", Prefabs.Add<tk2dUIItem>(panel, "LeftControl"), "rightControl", Prefabs.Add<tk2dUIItem>(panel, "RightControl"),
			"specialControl", special, "strikeControl", strike);
		ui.spiritBombButton = special.gameObject;
		ui.strikeButton = strike.gameObject;
		ui.healButton = Prefabs.Child(self, "healButton", false);
		ui.superChargeButton = Prefabs.Child(self, "superChargeButton", false);
		ui.superFireButton = Prefabs.Child(self, "superFireButton", false);
		ui.dashStrikeButton = Prefabs.Child(self, "dashStrikeButton", false);
		ui.solarFlareButton = Prefabs.Child(self, "solarFlareButton", false);

		ui.messagePanel = Prefabs.Add<GEAnim>(self, "messagePanel");
		ui.messageTitle = Prefabs.Add<tk2dTextMesh>(ui.messagePanel.transform, "messageTitle");
		ui.messageSubTitle = Prefabs.Add<tk2dTextMesh>(ui.messagePanel.transform, "messageSubTitle");
		ui.messageText = Prefabs.Add<tk2dTextMesh>(ui.messagePanel.transform, "messageText");
		ui.bossPanel = Prefabs.Add<GEAnim>(self, "bossPanel");
		ui.bossHealthBarText = Prefabs.Add<tk2dTextMesh>(ui.bossPanel.transform, "bossHealthBarText");
		ui.damagePanel = Prefabs.Add<GEAnim>(self, "damagePanel");
		ui.damageText = Prefabs.Add<tk2dTextMesh>(ui.damagePanel.transform, "damageText");
		ui.untiCdText = Prefabs.Add<tk2dTextMesh>(ui.damagePanel.transform, "untiCdText");
		ui.healthBarAnimator = Prefabs.Animator(Prefabs.Child(self, "healthBarAnimator"), healthBarAnimation);
		ui.powerBarAnimator = Prefabs.Animator(Prefabs.Child(self, "powerBarAnimator"), powerBarAnimation);

		// Fill runs after the explicit assignments and only adds what is still missing. The four
		// boost icons are set by it alone here, and the loop would meet null without this call.
		Blank.Fill(ui);
		foreach (tk2dSprite icon in new[] { ui.hpBoostIcon, ui.powerBoostIcon, ui.dodgeBoostIcon, ui.reviveIcon })
		{
			icon.gameObject.SetActive(false);
		}
	}

	#endregion

	#region Content

	// Three stages of two waves; clearing the first wave of stage 1 and of stage 2 unlocks battle quests 1 and 2.
	static void Story(Level_Story level)
	{
		Enemy melee = Prefabs.EnemyMelee, ranged = Prefabs.EnemyRanged;
		// The field is not public, hence Blank.Set.
		Blank.Set(level, "levels", new[]
		{
			Stage(level, 1, Wave(1, melee), Wave(0, melee, ranged)),
			Stage(level, 2, Wave(2, ranged), Wave(0, melee, melee)),
			Stage(level, 3, Wave(0, melee, ranged), Wave(0, Prefabs.EnemyBoss))
		});
	}

	/// <summary>
	/// For example, stage 2 gets an inactive child "levelEffect2" under the level and a clip named
	/// "stageMusic2".
	/// </summary>
	static Level_Story.Levels Stage(Level level, int stage, params Level_Story.Waves[] waves)
	{
		return new Level_Story.Levels
		{
			levelEffect = Prefabs.Child(level.transform, "levelEffect" + stage, false),
			levelMusic = AudioClip.Create("stageMusic" + stage, 60),
			waves = waves
		};
	}

	/// <summary>
	/// The unlock flag is true exactly when an id is given. Wave(2, ranged) unlocks quest 2, and
	/// Wave(0, …) unlocks nothing. Spawns come every 1 to 2.
	/// </summary>
	static Level_Story.Waves Wave(int battleQuestId, params Enemy[] enemies)
	{
		return new Level_Story.Waves
		{
			battleQuestUnlock = battleQuestId > 0, battleQuestId = battleQuestId,
			enemy = enemies, minNextSpawnTime = 1, maxNextSpwanTime = 2
		};
	}

	// Four timed waves, the third a save point.
	static void Infinity(Level_Infinity level)
	{
		Blank.Set(level, "waves", new[]
		{
			Round(false, Prefabs.EnemyMelee),
			Round(false, Prefabs.EnemyRanged),
			Round(true, Prefabs.EnemyMelee, Prefabs.EnemyRanged),
			Round(false, Prefabs.EnemyBoss)
		});
	}

	/// <summary>
	/// Every round lasts a waveTime of 30; only the flag and the enemies differ.
	/// </summary>
	static Level_Infinity.Waves Round(bool savePoint, params Enemy[] enemies)
	{
		return new Level_Infinity.Waves { savePoint = savePoint, enemy = enemies, minNextSpawnTime = 1, maxNextSpwanTime = 2, waveTime = 30 };
	}

	// Guides for each control, the SP marker, an opening step, then steps that finish by action; step 3 is the one shown while SP is short.
	static void Tutorial()
	{
		Level_Tutorial level = Scene<Level_Tutorial>(tutorial =>
		{
			// Built inside content so they exist before Fill and are not replaced by blanks; every
			// pointer and the SP marker start hidden.
			SpPointer sp = Prefabs.Add<SpPointer>(tutorial.transform, "spPointer", false);
			sp.pointer = Prefabs.Child(sp.transform, "pointer").transform;
			Prefabs.Set(tutorial, "leftPointer", Pointer(tutorial, "leftPointer"), "rightPointer", Pointer(tutorial, "rightPointer"),
				"specialPointer", Pointer(tutorial, "specialPointer"), "strikePointer", Pointer(tutorial, "strikePointer"), "spPointer", sp);
		});
		// After the blanks: a step without an enemy keeps none.
		level.tutorial = new[]
		{
			Step("Welcome", "Learn to fight, one move at a time.", PlayerActions.Idle, 0, Guide.Non, Guide.Non),
			Step("Attack", "Tap the right side to attack.", PlayerActions.Attack, 0, Guide.Non, Guide.Tap),
			Step("Guard", "Hold the left side to guard.", PlayerActions.Guard, 0, Guide.Hold, Guide.Non),
			Step("Charge", "Hold the right side to charge your SP.", PlayerActions.Charge, 0, Guide.Non, Guide.Hold),
			Step("Energy Bullet", "Tap both sides together to fire an energy bullet.", PlayerActions.SkillFire, 50, Guide.Tap, Guide.Tap),
			Step("Ultimate", "Hold both sides, then release to unleash the ultimate.", PlayerActions.SkillUltimate, 100, Guide.Hold, Guide.Hold),
			Step("Fight", "Defeat the enemy!", PlayerActions.Attack, 0, Guide.Non, Guide.Tap, Prefabs.EnemyMelee)
		};
		level.tutorial[0].duration = 2; // the opening step ends on its timer
		// Opened only after the steps are in place, so the level wakes with them.
		Open(level);
	}

	static GuidePointer Pointer(Level level, string name)
	{
		GuidePointer pointer = Prefabs.Add<GuidePointer>(level.transform, name, false);
		// For example, "leftPointer" gets a child text mesh "leftPointerText".
		pointer.text = Prefabs.Add<tk2dTextMesh>(pointer.transform, name + "Text");
		return pointer;
	}

	/// <summary>
	/// killenemies is set only when an enemy is given, every step waits 0.5 before the next, and
	/// the special and strike guides are always Non.
	/// </summary>
	static Level_Tutorial.Tutorials Step(string title, string text, PlayerActions action, float sp, Guide left, Guide right, Enemy enemy = null)
	{
		return new Level_Tutorial.Tutorials
		{
			title = title, text = text, nextStepDelay = 0.5f, requireAction = action, requireSp = sp,
			enemies = enemy, killenemies = enemy != null,
			inputLeft = left, inputRight = right, inputSpecial = Guide.Non, inputStrike = Guide.Non
		};
	}

	#endregion
}
