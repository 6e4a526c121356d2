// The menu scenes (Check, Load, Home, Main) as Unity would deserialize them: built under an inactive root, then activated.
using System;
using UnityEngine;

/// <summary>
/// Builds the four menu scenes in code. Each builder makes an inactive root named after its scene,
/// hangs named children and components under it, sets their fields, fills the rest with blanks, and
/// activates the root last. Register must run before any of these scenes is loaded.
/// </summary>
public static class MenuScenes
{
	/// <summary>
	/// The order fixes the page indexes BuildShop uses, with pages[3] being Upgrades. Each name
	/// also makes a "Tab" child and a "Page" child, such as TabItems and PageItems.
	/// </summary>
	static readonly string[] ShopTabs = { "Items", "Boosts", "Equipment", "Upgrades" };
	/// <summary>
	/// Shared by the Equip and Unequip entries, where index i gives equipmentId and unequipType i +
	/// 1, so Aura gets 1 and Accessory gets 3.
	/// </summary>
	static readonly string[] EquipmentNames = { "Aura", "Armor", "Accessory" };

	public static void Register()
	{
		Application.RegisterLevel("Check", BuildCheck);
		Application.RegisterLevel("Load", BuildLoad);
		Application.RegisterLevel("Home", BuildHome);
		Application.RegisterLevel("Main", BuildMain);
	}

	#region Scenes

	static void BuildCheck()
	{
		Transform root = Root("Check");
		Scene_Check check = root.gameObject.AddComponent<Scene_Check>();
		check.loading = Child(root, "Loading");
		Text(check.loading.transform, "LoadingText", "Loading...");
		// Built inactive, so only Loading shows when the scene wakes.
		check.message = Child(root, "Message", false);
		Text(check.message.transform, "MessageText", "Please download the original game from Google Play");
		Activate(check);
	}

	static void BuildLoad()
	{
		Transform root = Root("Load");
		Text(root, "LoadingText", "Loading...");
		Activate(root.gameObject.AddComponent<Scene_Load>());
	}

	static void BuildHome()
	{
		Transform root = Root("Home");
		Scene_Home home = root.gameObject.AddComponent<Scene_Home>();
		home.startDialog = Anim(root, "StartDialog");
		Text(home.startDialog.transform, "StartText", "TAP TO START");
		Activate(home);
	}

	/// <summary>
	/// Each new child sits one unit below the one before it, so moving a line here shifts the
	/// places the guide pointer is sent to. Of the root's direct children, only the UI camera and
	/// the title start active.
	/// </summary>
	static void BuildMain()
	{
		Transform root = Root("Main");
		Scene_Main main = root.gameObject.AddComponent<Scene_Main>();
		main.uiControl = Add<tk2dUICamera>(root, "UICamera");
		main.titleText = Text(root, "Title", "SELECT MODE");

		main.frame = Anim(root, "Frame", false);
		// Each frame half gets a library named after it, such as TopFrameAnimation, holding
		// FrameBlue and FrameRed.
		main.topFrame = Animator(Anim(main.frame.transform, "TopFrame").gameObject, "FrameBlue", "FrameRed");
		main.bottomFrame = Animator(Anim(main.frame.transform, "BottomFrame").gameObject, "FrameBlue", "FrameRed");
		main.mainMenu = Anim(root, "MainMenu", false);
		Entries<GEAnim>(main.mainMenu.transform, "", new[] { "StoryModeButton", "InfinityModeButton", "OptionButton", "CreditButton" }, null);
		main.subMenu = Anim(root, "SubMenu", false);
		// subButtons[0], the ShopButton, is the place the guides point to for the shop dialog.
		GameObject[] subButtons = Array.ConvertAll(new[] { "ShopButton", "FreeCoinButton", "BattleQuestButton", "AchievementButton", "BackButton" }, name => Child(main.subMenu.transform, name));

		main.stageSelectDialog = Anim(root, "StageSelect", false);
		// Numbers(1, 3) gives Stage1 to Stage3, with stage numbers 1 to 3.
		Entries<StageButton>(main.stageSelectDialog.transform, "Stage", Numbers(1, 3), (stage, i) => stage.stage = i + 1);
		main.infinityDialog = BuildInfinity(root);
		main.dailyRewardDialog = BuildDailyReward(root);
		BuildShop(main, subButtons[0].transform);

		main.freeCoinDialog = Anim(root, "FreeCoin", false);
		Entries<ActionVideo>(main.freeCoinDialog.transform, "FreeCoin", new[] { "Video" }, (video, i) => video.zoneID = "rewardedVideo");
		main.battleQuestDialog = Anim(root, "BattleQuests", false);
		Entries<BattleQuest>(main.battleQuestDialog.transform, "Quest", Numbers(0, 3), (quest, i) => quest.battleQuestId = i);
		main.achievementDialog = Anim(root, "Achievements", false);
		// Achievement0 to Achievement5 read GameSettings.Achievements[0] to [5], so that table
		// needs at least six entries.
		Entries<Achievement>(main.achievementDialog.transform, "Achievement", Numbers(0, 6), (achievement, i) =>
		{
			achievement.achievementId = i;
			// Entries runs the setup before Blank.Fill, so the fill keeps this text child.
			achievement.descText = Text(achievement.transform, "descText", GameSettings.Achievements[i].description);
		});

		main.previewDialog = Anim(root, "Preview", false);
		Blank.Fill(main.previewDialog.gameObject.AddComponent<PreviewDialog>());
		main.optionDialog = Anim(root, "Option", false);
		Blank.Fill(main.optionDialog.gameObject.AddComponent<OptionDialog>());
		main.creditDialog = Anim(root, "Credit", false);

		main.guidePointer = Add<GuidePointer>(root, "GuidePointer", false);
		main.guidePointer.text = Text(main.guidePointer.transform, "GuideText", "TAP");
		Activate(main);
	}

	static GEAnim BuildInfinity(Transform root)
	{
		GEAnim dialog = Anim(root, "Infinity", false);
		InfinityDialog infinity = dialog.gameObject.AddComponent<InfinityDialog>();
		infinity.animatorBackground = Animator(Child(dialog.transform, "Background"), "bg14");
		infinity.animatorStage = Animator(Child(dialog.transform, "StageArt"), "stage14");
		// The fields hidden below are left to Blank.Fill, so the loop must follow it; before the
		// fill they are still unset.
		Blank.Fill(infinity);
		foreach (GameObject hidden in new[] { infinity.firstWaveBtn, infinity.savePointBtn, infinity.infinityStat, infinity.savePoint, infinity.resetTime })
		{
			hidden.SetActive(false);
		}
		return dialog;
	}

	static GEAnim BuildDailyReward(Transform root)
	{
		GEAnim dialog = Anim(root, "DailyReward", false);
		DailyRewardDialog daily = dialog.gameObject.AddComponent<DailyRewardDialog>();
		// Index i is day i + 1. Days 4 and 7 give 5 and 8 diamonds, and every other day gives 100
		// coins times the day, so day 1 gives 100 and day 6 gives 600.
		daily.dailyReward = new DailyRewardDialog.DailyReward[7];
		for (int i = 0; i < daily.dailyReward.Length; i++)
		{
			bool diamond = i == 3 || i == 6;
			daily.dailyReward[i] = new DailyRewardDialog.DailyReward { rewardType = diamond ? MoneyTypes.Diamond : MoneyTypes.Coin, rewardAmount = diamond ? i + 2 : 100 * (i + 1) };
		}
		Blank.Fill(daily);
		return dialog;
	}

	// The shop: a tab each for items, boosts, equipment and upgrades; the guides point into its upgrades tab.
	static void BuildShop(Scene_Main main, Transform shopButton)
	{
		main.shopDialog = Anim(main.transform, "Shop", false);
		TabControl tabs = Add<TabControl>(main.shopDialog.transform, "ShopTabs");
		tabs.tabButtons = Array.ConvertAll(ShopTabs, tab => Add<tk2dUIItem>(tabs.transform, "Tab" + tab));
		tabs.tabPages = Array.ConvertAll(ShopTabs, tab => Child(tabs.transform, "Page" + tab, tab == ShopTabs[0]));
		Transform[] pages = Array.ConvertAll(tabs.tabPages, page => page.transform);

		Entries<ItemsShop>(pages[0], "Item", new[] { "HealPotion" }, (item, i) => item.itemsPrice = 100);
		// Revive (i = 3) costs 5 diamonds, while Hp, Power and Dodge cost 200 coins each.
		Entries<BoostsShop>(pages[1], "Boost", new[] { "Hp", "Power", "Dodge", "Revive" }, (boost, i) =>
		{
			boost.boostsId = i;
			boost.boostsPriceType = i == 3 ? MoneyTypes.Diamond : MoneyTypes.Coin;
			boost.boostsPrice = i == 3 ? 5 : 200;
		});
		// Ids run 1 to 3 and each price is 300 times the id: 300, 600 and 900.
		Entries<EquipmentShop>(pages[2], "Equip", EquipmentNames, (equipment, i) =>
		{
			equipment.equipmentId = i + 1;
			equipment.equipmentPrice = 300 * (i + 1);
		});
		Entries<EquipmentShop>(pages[2], "Unequip", EquipmentNames, (equipment, i) =>
		{
			equipment.unequip = true;
			equipment.unequipType = (EquipmentTypes)(i + 1);
		});

		// The scrollable area is the upgrades page itself; the guides carry it along with their
		// scroll value.
		tk2dUIScrollableArea upgradesArea = pages[3].gameObject.AddComponent<tk2dUIScrollableArea>();
		// The statuses are kept because the first guide points at the Attack entry's
		// upgradeButton, which Blank.Fill sets inside Entries.
		UpgradeStatus[] statuses = Entries<UpgradeStatus>(pages[3], "Upgrade", new[] { "Attack", "Health", "CriRate", "CriDmg", "Block", "Dodge" }, (status, i) => status.upgradeId = i);
		// Only skill 3 sets requestStageClear (stage level 2), and only skill 2 sets
		// requestUpgrade (upgrade 1 at level 2); the other request fields get the same values on
		// all four.
		Entries<UpgradeSkill>(pages[3], "UpgradeSkill", Numbers(0, 4), (skill, i) =>
		{
			skill.upgradeId = i;
			skill.requestStageClear = i == 3;
			skill.requestStageLv = 2;
			skill.requestUpgrade = i == 2;
			skill.requestUpgradeId = 1;
			skill.requestUpgradeLv = 2;
		});
		// UpgradeMode1 to UpgradeMode4 have ids 1 to 4 and a base price of 500 times the id. Each
		// mode after the first requests the one before it, so mode 3 requests id 2.
		UpgradeMode[] modes = Entries<UpgradeMode>(pages[3], "UpgradeMode", Numbers(1, 4), (mode, i) =>
		{
			mode.upgradeId = i + 1;
			mode.baseUpgradePrice = 500 * (i + 1);
			mode.requestUpgrade = i > 0;
			mode.requestUpgradeId = i;
		});

		// Two stage-1 guides: with 200 coins, the Attack upgrade at scroll 0; with 500 coins, mode
		// 1's unlock button at scroll 1, which matches that mode's base price of 500.
		main.guides = new[]
		{
			Guide(shopButton, tabs, upgradesArea, 0, statuses[0].upgradeButton, Scene_Main.GuideAction.UpgradeStatus, 200),
			Guide(shopButton, tabs, upgradesArea, 1, modes[0].unlockButton, Scene_Main.GuideAction.UnlockMode1, 500)
		};
	}

	/// <summary>
	/// The tab index is looked up by name, giving 3 with the current ShopTabs, so the index and the
	/// tab button still match if the tabs are reordered.
	/// </summary>
	static Scene_Main.Guides Guide(Transform dialogButton, TabControl tabs, tk2dUIScrollableArea area, float scroll, GameObject button, Scene_Main.GuideAction action, int coins)
	{
		return new Scene_Main.Guides
		{
			requireStage = 1,
			requireMoneyType = MoneyTypes.Coin,
			requireMoney = coins,
			guideDialog = Scene_Main.GuideDialog.Shop,
			guideDiglogPosition = dialogButton,
			guideTabControl = tabs,
			guideTabIndex = Array.IndexOf(ShopTabs, "Upgrades"),
			guideTabPosition = tabs.tabButtons[Array.IndexOf(ShopTabs, "Upgrades")].transform,
			guideScrollableArea = area,
			guideScrollableAreaValue = scroll,
			guideAction = action,
			guideButtonPosition = button.transform
		};
	}

	#endregion

	#region Helpers

	static Transform Root(string name)
	{
		return Prefabs.Root(name).transform;
	}

	// Art the builder leaves unset becomes blank children, then the scene wakes up.
	static void Activate(Scene scene)
	{
		// Filling comes before SetActive, because components on an inactive object have not woken
		// yet and find their fields complete when they do.
		Blank.Fill(scene);
		scene.gameObject.SetActive(true);
	}

	// Each child one step below the previous one, so the guide pointer's places differ.
	static GameObject Child(Transform parent, string name, bool active = true)
	{
		GameObject child = Prefabs.Child(parent, name, active);
		// childCount already counts the new child, so a parent's first child lands at y 0 and its
		// third at y -2.
		child.transform.localPosition = Vector3.down * (parent.childCount - 1);
		return child;
	}

	static T Add<T>(Transform parent, string name, bool active = true) where T : Component
	{
		return Child(parent, name, active).AddComponent<T>();
	}

	static GEAnim Anim(Transform parent, string name, bool active = true)
	{
		return Add<GEAnim>(parent, name, active);
	}

	static tk2dTextMesh Text(Transform parent, string name, string text)
	{
		tk2dTextMesh mesh = Add<tk2dTextMesh>(parent, name);
		mesh.text = text;
		return mesh;
	}

	static tk2dSpriteAnimator Animator(GameObject owner, params string[] clips)
	{
		// The library is named after its owner, so Background gets BackgroundAnimation holding the
		// one clip bg14.
		return Prefabs.Animator(owner, Prefabs.Library(owner.name + "Animation", clips));
	}

	// One entry per name (prefix + name), set up with its index, its art filled with blanks.
	static T[] Entries<T>(Transform parent, string prefix, string[] names, Action<T, int> setup) where T : Component
	{
		T[] entries = new T[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			entries[i] = Add<T>(parent, prefix + names[i]);
			if (setup != null)
			{
				setup(entries[i], i);
			}
			// The fill runs after the setup, so fields the setup sets are kept and only the rest
			// become blanks.
			Blank.Fill(entries[i]);
		}
		return entries;
	}

	/// <summary>
	/// Numbers(1, 3) gives "1", "2", "3", and a count of 0 gives an empty array.
	/// </summary>
	static string[] Numbers(int first, int count)
	{
		string[] numbers = new string[count];
		for (int i = 0; i < count; i++)
		{
			numbers[i] = (first + i).ToString();
		}
		return numbers;
	}

	#endregion
}
