/*
 * Holds game-wide tuning data in one ScriptableObject asset and exposes each field through a
 * static read-only property. Every property goes through the private Instance getter. On first
 * use, that getter loads the asset named GameSettings from a Resources folder and caches it in a
 * static field, so later reads do not load it again. If no such asset is found, a fresh in-memory
 * object holding the field defaults below is used instead. The nested serializable classes
 * describe the rows of the content tables that are edited as arrays in the Inspector: modes,
 * stats, skills, boosts, items, equipment, rewards, quests and achievements.
 */
using UnityEngine;

public class GameSettings : ScriptableObject {
	
	private const string GAMESettingsAssetName = "GameSettings";
	private const string GAMESettingsPath = "Resources";
	private const string GAMESettingsAssetExtension = ".asset";
	
	/// <summary>
	/// Cached result of the Instance getter; it stays null until the first static property is read.
	/// </summary>
	private static GameSettings instance = null;
	
	[Header("Game Settings")]
	public string bundleIdentifier = "com.xxx.xxx";
	public Texture2D socialShareTexture;
	[Multiline] public string socialShareMessage;

	[Header("Level Settings")]
	public int maxStage = 11;
	public int coinStart;
	/// <summary>
	/// Range attributes only clamp these values in the Inspector slider; code that assigns the
	/// fields directly is not limited by them.
	/// </summary>
	[Range(0.1f, 100.0f)] public float coinMultiple = 1.0f;
	public int diamondStart;
	[Range(0.1f, 100.0f)] public float diamondMultiple = 1.0f;
	[Range(0.1f, 100.0f)] public float damageMultiple = 1.0f;
	public bool showDamage = true;
	
	[Header("Player Settings")]
	public int playerBaseHp = 100;
	public int playerBaseAtk = 10;
	public float playerBaseCriRate = 5.0f;
	public float playerBaseCriDmg = 1.5f;
	public float playerBaseBlockRate = 5.0f;
	public float playerBaseDodgeRate = 5.0f;
	
	/// <summary>
	/// These array sizes are only the defaults for a newly created object; a loaded asset's
	/// serialized arrays replace them, so the real lengths come from the asset.
	/// </summary>
	public Mode[] playerMode = new Mode[5];
	public Status[] playerStatus = new Status[6];
	public Skill[] playerSkill = new Skill[4];
	public Boost[] boost = new Boost[4];
	public Item[] item = new Item[1];
	public Equipment[] equipment = new Equipment[66];
	public Reward[] reward = new Reward[3];
	public BattleQuest[] battleQuest = new BattleQuest[47];
	public Achievement[] achievement = new Achievement[28];

	/// <summary>
	/// Each static property reads through Instance, so the first access to any one of them triggers
	/// the Resources load.
	/// </summary>
	public static string BundleIdentifier { get { return Instance.bundleIdentifier; } }
	public static Texture2D SocialShareTexture { get { return Instance.socialShareTexture; } }
	public static string SocialShareMessage { get { return Instance.socialShareMessage; } }
	public static int MaxStage { get { return Instance.maxStage; } }
	public static int CoinStart { get { return Instance.coinStart; } }
	public static float CoinMultiple { get { return Instance.coinMultiple; } }
	public static int DiamondStart { get { return Instance.diamondStart; } }
	public static float DiamondMultiple { get { return Instance.diamondMultiple; } }
	public static float DamageMultiple { get { return Instance.damageMultiple; } }
	public static bool ShowDamage { get { return Instance.showDamage; } }
	public static int PlayerBaseHp { get { return Instance.playerBaseHp; } }
	public static int PlayerBaseAtk { get { return Instance.playerBaseAtk; } }
	public static float PlayerBaseCriRate { get { return Instance.playerBaseCriRate; } }
	public static float PlayerBaseCriDmg { get { return Instance.playerBaseCriDmg; } }
	public static float PlayerBaseBlockRate { get { return Instance.playerBaseBlockRate; } }
	public static float PlayerBaseDodgeRate { get { return Instance.playerBaseDodgeRate; } }
	public static Mode[] PlayerMode { get { return Instance.playerMode; } }
	public static Status[] PlayerStatus { get { return Instance.playerStatus; } }
	public static Skill[] PlayerSkill { get { return Instance.playerSkill; } }
	public static Boost[] Boosts { get { return Instance.boost; } }
	public static Item[] Items { get { return Instance.item; } }
	public static Equipment[] Equipments { get { return Instance.equipment; } }
	public static Reward[] Rewards { get { return Instance.reward; } }
	public static BattleQuest[] BattleQuests { get { return Instance.battleQuest; } }
	public static Achievement[] Achievements { get { return Instance.achievement; } }
	
	private static GameSettings Instance
	{
		get
		{
			if(instance == null)
			{
				// Resources.Load returns null when no asset of that name exists, and the as cast
				// also yields null if the asset is of another type.
				instance = Resources.Load(GAMESettingsAssetName) as GameSettings;
				
				if(instance == null)
				{
					// The fallback keeps callers from ever getting null. It is cached as well, so
					// a missing asset is not looked up again and the defaults stay in use for the
					// rest of the session.
					instance = CreateInstance<GameSettings>();
				}
			}
			
			return instance;
		}
	}
	
	[System.Serializable]
	public class Mode
	{
		public string name = "???";
		/// <summary>
		/// Five multipliers by default, all 1, so an untouched mode scales nothing.
		/// </summary>
		public float[] multiple = { 1, 1, 1, 1, 1 };
	}
	
	[System.Serializable]
	public class Status
	{
		public string name = "???";
		public int maxlv = 10;
	}
	
	[System.Serializable]
	public class Skill
	{
		public string name = "???";
		public int maxlv = 10;
	}
	
	[System.Serializable]
	public class Boost
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
	}
	
	[System.Serializable]
	public class Item
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
		public int maxAmount = 1;
	}
	
	[System.Serializable]
	public class Equipment
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
		public EquipmentTypes type;
		public GameObject effectPrefab;
		/// <summary>
		/// The header marks these bonuses as percentages, so a value of 10 reads as +10% rather
		/// than a flat 10.
		/// </summary>
		[Header("Bonus Percent (%)")]
		public float bonusAtk = 0.0f;
		public float bonusHp = 0.0f;
		public float bonusCriRate = 0.0f;
		public float bonusCriDmg = 0.0f;
		public float bonusDodgeRate = 0.0f;
		public float bonusBlockRate = 0.0f;
	}
	
	[System.Serializable]
	public class Reward
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
		public MoneyTypes rewardType;
		public int rewardAmount = 1;
	}
	
	[System.Serializable]
	public class BattleQuest
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
		public Enemy enemy;
		public int requestUnlock = 0;
		public MoneyTypes rewardType;
		public int rewardAmount = 1;
	}
	
	[System.Serializable]
	public class Achievement
	{
		public string name = "???";
		[Multiline] public string description = "Description ???";
		public AchievementTypes achievenmentType;
		public int requestUnlock = 10;
		public MoneyTypes rewardType;
		public int rewardAmount = 1;
	}
}
