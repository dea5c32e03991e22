/*
 * Defines the configuration for passive and active items and builds sorted lookups over them. Each
 * item type derives from ItemSetting and reports a fixed category. After Unity deserializes this
 * object, the outer OnAfterDeserialize clears the runtime lists and the dictionary. It then has
 * each of the six item fields register itself, and finally sorts the lists by each item's order
 * value. The static properties read through Instance, so the lookups reflect the most recent
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[SettingsResourcePathAttribute("Settings/Global/ItemSettings")]
public sealed class ItemSettings : SettingsSingleton<ItemSettings>, ISerializationCallbackReceiver
{
	#region ItemSetting

	/// <summary>
	/// Base for every item entry. It compares by order, so List.Sort puts lower orders first.
	/// Unless disabled, it registers itself into the owning ItemSettings collections when
	/// deserialized.
	/// </summary>
	public abstract class ItemSetting : IComparable<ItemSetting>, IComparable, ISerializationCallbackReceiver
	{
		#region Types

		[Serializable]
		public sealed class GuiIcons
		{
			[SerializeField]
			Sprite iconBig;

			public Sprite IconBig { get { return iconBig; } }

			[SerializeField]
			Sprite iconSmall;

			public Sprite IconSmall { get { return iconSmall; } }
		}

		[Serializable]
		public sealed class LocalizationTextKeys
		{
			[SerializeField]
			HashedIdentifier name;

			public HashedIdentifier Name { get { return name; } }

			[SerializeField]
			HashedIdentifier description;

			public HashedIdentifier Description { get { return description; } }
		}

		protected enum ItemCategory
		{
			PassiveItem,
			ActiveItem
		}

		#endregion

		#region Properties

		/// <summary>
		/// Disabled items are skipped during registration, so they appear in none of the sorted
		/// lists or the dictionary. Their own static property, such as ResourcePack, still returns
		/// them.
		/// </summary>
		[Header("Configuration")]
		[SerializeField]
		bool enabled = true;

		public bool Enabled { get { return enabled; } }

		/// <summary>
		/// Decides which sorted list the item joins. Each concrete subclass returns a fixed value.
		/// </summary>
		abstract protected ItemCategory Category { get; }

		/// <summary>
		/// Key in ItemSettingsDictionary. Uniqueness is not checked; see the duplicate case in
		/// OnAfterDeserialize.
		/// </summary>
		[SerializeField]
		HashedIdentifier itemId;

		public HashedIdentifier ItemId { get { return itemId; } }

		/// <summary>
		/// Sort key only. Ties compare equal, and List.Sort is not stable, so items with equal
		/// orders may end up in either relative position.
		/// </summary>
		[SerializeField]
		uint order;

		public uint Order { get { return order; } }

		[SerializeField]
		GuiIcons icons = new GuiIcons();

		public GuiIcons Icons { get { return icons; } }

		[SerializeField]
		LocalizationTextKeys textKeys = new LocalizationTextKeys();

		public LocalizationTextKeys TextKeys { get { return textKeys; } }

		#endregion

		#region Methods

		/// <summary>
		/// Returns -1, 0 or 1 by order alone. For example, order 2 against order 5 gives -1, so the
		/// item with 2 sorts first.
		/// </summary>
		public int CompareTo(ItemSetting other)
		{
			if (order == other.order)
				return 0;

			return order < other.order ? -1 : 1;
		}

		/// <summary>
		/// Non-generic form for APIs that take IComparable. An argument that is not an ItemSetting
		/// fails the cast and throws InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo((ItemSetting)obj);
		}

		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// Adds this enabled item to its category list, to the combined list and to the dictionary
		/// of the object held in instance. It does not sort; the caller does that afterwards. The
		/// dictionary is written with the indexer, so if two items share an itemId, the one
		/// registered last stays in the dictionary while both stay in the lists. For example, if
		/// resourcePack and lifePack had the same id, lifePack would win because it registers after
		/// resourcePack.
		/// </summary>
		public void OnAfterDeserialize()
		{
			if (!enabled)
				return;

			switch (Category)
			{
				case ItemCategory.PassiveItem:
					instance.passiveItemSettingsSorted.Add(this);
					break;

				case ItemCategory.ActiveItem:
					instance.activeItemSettingsSorted.Add(this);
					break;

				// Reached only if Category returns a value outside the enum's two members.
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Every enabled item lands here whatever its category, so this list holds passive and
			// active items together.
			instance.allItemSettingsSorted.Add(this);
			instance.itemSettingsDictionary[itemId] = this;
		}

		#endregion
	}

	#endregion

	#region Properties (Passive Items)

	[Serializable]
	public sealed class StandardCurrencyBoosterSettings : ItemSetting
	{
		#region Properties

		[Header("Settings")]
		[SerializeField]
		uint boostPercentage = 20u;

		public uint BoostPercentage { get { return boostPercentage; } }

		protected override ItemCategory Category { get { return ItemCategory.PassiveItem; } }

		#endregion
	}

	[Serializable]
	public sealed class HeroExperienceBoosterSettings : ItemSetting
	{
		#region Properties

		[Header("Settings")]
		[SerializeField]
		uint boostPercentage = 20u;

		public uint BoostPercentage { get { return boostPercentage; } }

		protected override ItemCategory Category { get { return ItemCategory.PassiveItem; } }

		#endregion
	}

	[Header("Passive Items")]
	[SerializeField]
	StandardCurrencyBoosterSettings standardCurrencyBooster = new StandardCurrencyBoosterSettings();

	public static StandardCurrencyBoosterSettings StandardCurrencyBooster { get { return Instance.standardCurrencyBooster; } }

	[SerializeField]
	HeroExperienceBoosterSettings heroExperienceBooster = new HeroExperienceBoosterSettings();

	public static HeroExperienceBoosterSettings HeroExperienceBooster { get { return Instance.heroExperienceBooster; } }

	#endregion
	#region Properties (Active Items)

	[Serializable]
	public sealed class ResourcePackSettings : ItemSetting
	{
		#region Properties

		[Header("Settings")]
		[SerializeField]
		uint amount = 20u;

		public uint Amount { get { return amount; } }

		protected override ItemCategory Category { get { return ItemCategory.ActiveItem; } }

		#endregion
	}

	[Serializable]
	public sealed class LifePackSettings : ItemSetting
	{
		#region Properties

		[Header("Settings")]
		[SerializeField]
		uint lives = 20u;

		public uint Lives { get { return lives; } }

		protected override ItemCategory Category { get { return ItemCategory.ActiveItem; } }

		#endregion
	}

	[Serializable]
	public sealed class BigBombSettings : ItemSetting
	{
		#region Types

		/// <summary>
		/// One level of bomb upgrade values. GetTierSetting chooses among the six instances
		/// declared below.
		/// </summary>
		[Serializable]
		public sealed class Tier
		{
			[Serializable]
			public sealed class LocalizationTextKeys
			{
				[SerializeField]
				HashedIdentifier description;

				public HashedIdentifier Description { get { return description; } }
			}

			#region Properties

			[Header("Configuration")]
			[SerializeField]
			LocalizationTextKeys textKeys = new LocalizationTextKeys();

			public LocalizationTextKeys TextKeys { get { return textKeys; } }

			[Header("Settings")]
			[SerializeField]
			uint additionalExplosionRadiusPercentage;

			public uint AdditionalExplosionRadiusPercentage { get { return additionalExplosionRadiusPercentage; } }

			[SerializeField]
			uint resourceBoostPercentagePerKill;

			public uint ResourceBoostPercentagePerKill { get { return resourceBoostPercentagePerKill; } }

			#endregion
		}

		#endregion

		#region Properties

		[Header("Settings")]
		[SerializeField]
		GameObject placementPrefab;

		public GameObject PlacementPrefab { get { return placementPrefab; } }

		[SerializeField]
		float impactDelay = 3f;

		public float ImpactDelay { get { return impactDelay; } }

		[SerializeField]
		uint explosionRadius = 5u;

		public uint ExplosionRadius { get { return explosionRadius; } }

		/// <summary>
		/// Six tier instances, one for each value that GetTierSetting accepts.
		/// </summary>
		[Header("Tiers")]
		[SerializeField]
		Tier defaultTier = new Tier();

		public Tier DefaultTier { get { return defaultTier; } }

		[SerializeField]
		Tier tierOne = new Tier();

		public Tier TierOne { get { return tierOne; } }

		[SerializeField]
		Tier tierTwo = new Tier();

		public Tier TierTwo { get { return tierTwo; } }

		[SerializeField]
		Tier tierThree = new Tier();

		public Tier TierThree { get { return tierThree; } }

		[SerializeField]
		Tier tierFour = new Tier();

		public Tier TierFour { get { return tierFour; } }

		[SerializeField]
		Tier tierFive = new Tier();

		public Tier TierFive { get { return tierFive; } }

		protected override ItemCategory Category { get { return ItemCategory.ActiveItem; } }

		#endregion

		#region Methods

		/// <summary>
		/// Maps each of the six upgrade tier values to its matching field. Any other value, such as
		/// an out-of-range integer cast to the enum, throws ArgumentOutOfRangeException.
		/// </summary>
		public Tier GetTierSetting(PlayerProfileData.UniqueGameData.Upgrades.Tier tier)
		{
			switch (tier)
			{
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Default: return DefaultTier;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.One: return TierOne;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Two: return TierTwo;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Three: return TierThree;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Four: return TierFour;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Five: return TierFive;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		#endregion
	}

	[Serializable]
	public sealed class TimeStopSettings : ItemSetting
	{
		#region Types

		[Serializable]
		public sealed class Tier
		{
			[Serializable]
			public sealed class LocalizationTextKeys
			{
				[SerializeField]
				HashedIdentifier description;

				public HashedIdentifier Description { get { return description; } }
			}

			#region Properties

			[Header("Configuration")]
			[SerializeField]
			LocalizationTextKeys textKeys = new LocalizationTextKeys();

			public LocalizationTextKeys TextKeys { get { return textKeys; } }

			[Header("Settings")]
			[SerializeField]
			float mainEffectDuration = 5f;

			public float MainEffectDuration { get { return mainEffectDuration; } }

			[SerializeField]
			float postEffectDuration;

			public float PostEffectDuration { get { return postEffectDuration; } }

			[SerializeField]
			uint postEffectMovementReductionPercentage;

			public uint PostEffectMovementReductionPercentage { get { return postEffectMovementReductionPercentage; } }

			#endregion
		}

		#endregion

		#region Methods

		/// <summary>
		/// Same mapping as BigBombSettings.GetTierSetting, but it returns this item's own tier
		/// fields. Unlisted values throw.
		/// </summary>
		public Tier GetTierSetting(PlayerProfileData.UniqueGameData.Upgrades.Tier tier)
		{
			switch (tier)
			{
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Default: return DefaultTier;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.One: return TierOne;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Two: return TierTwo;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Three: return TierThree;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Four: return TierFour;
				case PlayerProfileData.UniqueGameData.Upgrades.Tier.Five: return TierFive;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		#endregion

		#region Properties

		[Header("Tiers")]
		[SerializeField]
		Tier defaultTier = new Tier();

		public Tier DefaultTier { get { return defaultTier; } }

		[SerializeField]
		Tier tierOne = new Tier();

		public Tier TierOne { get { return tierOne; } }

		[SerializeField]
		Tier tierTwo = new Tier();

		public Tier TierTwo { get { return tierTwo; } }

		[SerializeField]
		Tier tierThree = new Tier();

		public Tier TierThree { get { return tierThree; } }

		[SerializeField]
		Tier tierFour = new Tier();

		public Tier TierFour { get { return tierFour; } }

		[SerializeField]
		Tier tierFive = new Tier();

		public Tier TierFive { get { return tierFive; } }

		protected override ItemCategory Category { get { return ItemCategory.ActiveItem; } }

		#endregion
	}

	[Header("Active Items")]
	[SerializeField]
	ResourcePackSettings resourcePack = new ResourcePackSettings();

	public static ResourcePackSettings ResourcePack { get { return Instance.resourcePack; } }

	[SerializeField]
	LifePackSettings lifePack = new LifePackSettings();

	public static LifePackSettings LifePack { get { return Instance.lifePack; } }

	[SerializeField]
	BigBombSettings bigBomb = new BigBombSettings();

	public static BigBombSettings BigBomb { get { return Instance.bigBomb; } }

	[SerializeField]
	TimeStopSettings timeStop = new TimeStopSettings();

	public static TimeStopSettings TimeStop { get { return Instance.timeStop; } }

	#endregion
	#region Properties (Runtime)

	/// <summary>
	/// Creates the runtime collections once. They are readonly and are only ever cleared and
	/// refilled. The capacities match the item fields, 2 passive and 4 active, so the combined list
	/// and the dictionary start at 2 + 4 = 6. A full registration therefore never needs to grow
	/// them.
	/// </summary>
	ItemSettings()
	{
		passiveItemSettingsSorted = new List<ItemSetting>(2);
		activeItemSettingsSorted = new List<ItemSetting>(4);
		allItemSettingsSorted = new List<ItemSetting>(passiveItemSettingsSorted.Capacity + activeItemSettingsSorted.Capacity);
		// Each ReadOnlyCollection wraps its list rather than copying it, so the public views show
		// every later Clear, Add and Sort.
		passiveItemSettingsSortedReadOnly = new ReadOnlyCollection<ItemSetting>(passiveItemSettingsSorted);
		activeItemSettingsSortedReadOnly = new ReadOnlyCollection<ItemSetting>(activeItemSettingsSorted);
		allItemSettingsSortedReadOnly = new ReadOnlyCollection<ItemSetting>(allItemSettingsSorted);
		itemSettingsDictionary = new Dictionary<HashedIdentifier, ItemSetting>(allItemSettingsSorted.Capacity);
	}

	readonly List<ItemSetting> passiveItemSettingsSorted;
	readonly List<ItemSetting> activeItemSettingsSorted;
	readonly List<ItemSetting> allItemSettingsSorted;
	readonly ReadOnlyCollection<ItemSetting> passiveItemSettingsSortedReadOnly;
	readonly ReadOnlyCollection<ItemSetting> activeItemSettingsSortedReadOnly;
	readonly ReadOnlyCollection<ItemSetting> allItemSettingsSortedReadOnly;
	readonly Dictionary<HashedIdentifier, ItemSetting> itemSettingsDictionary;

	/// <summary>
	/// Returns the same dictionary that deserialization fills, not a wrapper like the list
	/// properties use. An id that belongs to a disabled item is absent from it.
	/// </summary>
	public static Dictionary<HashedIdentifier, ItemSetting> ItemSettingsDictionary { get { return Instance.itemSettingsDictionary; } }
	public static ReadOnlyCollection<ItemSetting> PassiveItemSettingsSorted { get { return Instance.passiveItemSettingsSortedReadOnly; } }
	public static ReadOnlyCollection<ItemSetting> ActiveItemSettingsSorted { get { return Instance.activeItemSettingsSortedReadOnly; } }
	public static ReadOnlyCollection<ItemSetting> AllItemSettingsSorted { get { return Instance.allItemSettingsSortedReadOnly; } }

	public void OnBeforeSerialize()
	{
	}

	/// <summary>
	/// Rebuilds the lists and dictionary from the enabled items, then sorts them. Entries added
	/// later stay unsorted.
	/// </summary>
	public void OnAfterDeserialize()
	{
		// Clearing first is required because the items only ever add. Without it, a second
		// deserialization would duplicate every entry in the lists.
		passiveItemSettingsSorted.Clear();
		activeItemSettingsSorted.Clear();
		allItemSettingsSorted.Clear();
		itemSettingsDictionary.Clear();
		// This call order decides which item wins a duplicate itemId in the dictionary. It also
		// sets the order of the lists before sorting.
		standardCurrencyBooster.OnAfterDeserialize();
		heroExperienceBooster.OnAfterDeserialize();
		resourcePack.OnAfterDeserialize();
		lifePack.OnAfterDeserialize();
		bigBomb.OnAfterDeserialize();
		timeStop.OnAfterDeserialize();
		// Each list is sorted on its own by order through ItemSetting.CompareTo. The dictionary
		// needs no sorting.
		passiveItemSettingsSorted.Sort();
		activeItemSettingsSorted.Sort();
		allItemSettingsSorted.Sort();
	}

	#endregion
}
