/*
 * Holds one set of player progress: two currencies, campaign level progress, an item inventory,
 * upgrade tiers and hero progress, all as protobuf-net contracts. Every nested section except
 * HeroesProgress keeps its own volatile dirty flag, which its mutators set and which Clone,
 * Reset(true) and the ProtoAfterSerialization callback clear. HeroesProgress instead asks each of
 * its heroes, and UniqueGameData.IsDirty ORs its own flag with every section's answer. Mutators
 * raise PlayerProfileEvents notifications only when that singleton exists, and CampaignProgress
 * also pushes its star total into GameGlobals.PlayerProfile. Clone copies field by field without
 * raising events, and the constructor calls Reset(true) so a new object starts clean.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PlayerProfileData
{
    /// <summary>
    /// Top-level container whose currency setters raise events and whose Clone, Reset, Equals and
    /// IsDirty forward to the four nested sections in the same order.
    /// </summary>
    [ProtoContract]
    public sealed class UniqueGameData : IPlayerProfileData
    {
        /// <summary>
        /// Backing fields for the currency properties. They are public so protobuf-net can reach
        /// them, but writing them directly skips the change check, the dirty flag and the update
        /// events. The ProtoMember numbers are the tags in the stored data, so renumbering one
        /// stops existing data from mapping to that member; IsRequired makes protobuf-net write the
        /// value even when it is zero.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] public uint internal_standardCurrency;
        [ProtoMember(2, IsRequired = true)] public uint internal_premiumCurrency;

        /// <summary>
        /// Field initializers run before the constructor body, so these readonly sections already
        /// exist when the constructor calls Reset.
        /// </summary>
        [ProtoMember(3, IsRequired = true)] public readonly CampaignProgress campaignProgress = new CampaignProgress();
        [ProtoMember(4, IsRequired = true)] public readonly Inventory inventory = new Inventory();
        [ProtoMember(5, IsRequired = true)] public readonly Upgrades upgrades = new Upgrades();
        [ProtoMember(6, IsRequired = true)] public readonly HeroesProgress heroesProgress = new HeroesProgress();

        /// <summary>
        /// Volatile, so a write made on one thread is seen by reads of the flag on other threads.
        /// </summary>
        private volatile bool isDirty;

        /// <summary>
        /// Assigning the current value is a no-op. A change sets the dirty flag and then raises
        /// onStandardCurrencyUpdate with the new value, but only if a PlayerProfileEvents instance
        /// exists; without one the value still changes and is still marked dirty.
        /// </summary>
        public uint StandardCurrency
        {
            get { return internal_standardCurrency; }
            set
            {
                if (value == internal_standardCurrency)
                    return;

                internal_standardCurrency = value;
                isDirty = true;

                if (PlayerProfileEvents.HasInstance())
                {
                    PlayerProfileEvents.Instance.uniqueGameDataEvents.currencyUpdateEvents.onStandardCurrencyUpdate.Invoke(
                        internal_standardCurrency);
                }
            }
        }

        /// <summary>
        /// Same pattern as StandardCurrency, raising onPremiumCurrencyUpdate instead.
        /// </summary>
        public uint PremiumCurrency
        {
            get { return internal_premiumCurrency; }
            set
            {
                if (value == internal_premiumCurrency)
                    return;

                internal_premiumCurrency = value;
                isDirty = true;

                if (PlayerProfileEvents.HasInstance())
                {
                    PlayerProfileEvents.Instance.uniqueGameDataEvents.currencyUpdateEvents.onPremiumCurrencyUpdate.Invoke(
                        internal_premiumCurrency);
                }
            }
        }

        /// <summary>
        /// Writes the currency fields directly, so the destination raises no currency events. Each
        /// section's own Clone clears that section's flag, and the last step clears the top-level
        /// one, leaving the destination clean and equal to the source.
        /// </summary>
        public static void Clone(UniqueGameData destination, UniqueGameData source)
        {
            destination.internal_standardCurrency = source.internal_standardCurrency;
            destination.internal_premiumCurrency = source.internal_premiumCurrency;

            CampaignProgress.Clone(destination.campaignProgress, source.campaignProgress);
            Inventory.Clone(destination.inventory, source.inventory);
            Upgrades.Clone(destination.upgrades, source.upgrades);
            HeroesProgress.Clone(destination.heroesProgress, source.heroesProgress);

            destination.isDirty = false;
        }

        #region Public Methods

        /// <summary>
        /// Reset(true) builds the default state and leaves every flag clean, so a freshly created
        /// object reports no pending change.
        /// </summary>
        public UniqueGameData()
        {
            Reset(true);
        }

        /// <summary>
        /// The currencies go through their properties, so resetting from a nonzero value raises the
        /// currency events. The dirty flag those setters raise is then overwritten by the final
        /// assignment. With onCreate true the object ends clean; with false it ends dirty, so
        /// IsDirty reports the reset.
        /// </summary>
        public void Reset(bool onCreate = false)
        {
            StandardCurrency = 0;
            PremiumCurrency = 0;

            campaignProgress.Reset(onCreate);
            inventory.Reset(onCreate);
            upgrades.Reset(onCreate);
            heroesProgress.Reset(onCreate);

            isDirty = !onCreate;
        }

        /// <summary>
        /// Compares both currencies and then delegates each section to its own Equals. rhs is cast
        /// with as, so it is expected to be a UniqueGameData.
        /// </summary>
        public bool Equals(IPlayerProfileData rhs)
        {
            UniqueGameData rhsUniqueGameData = rhs as UniqueGameData;
            return internal_standardCurrency == rhsUniqueGameData.internal_standardCurrency
                   && internal_premiumCurrency == rhsUniqueGameData.internal_premiumCurrency
                   && campaignProgress.Equals(rhsUniqueGameData.campaignProgress)
                   && inventory.Equals(rhsUniqueGameData.inventory)
                   && upgrades.Equals(rhsUniqueGameData.upgrades)
                   && heroesProgress.Equals(rhsUniqueGameData.heroesProgress);
        }

        /// <summary>
        /// True if the top-level flag or any section reports a change. The || chain stops at the
        /// first section that answers true.
        /// </summary>
        public bool IsDirty()
        {
            return isDirty || campaignProgress.IsDirty() || inventory.IsDirty() || upgrades.IsDirty() ||
                   heroesProgress.IsDirty();
        }

        /// <summary>
        /// protobuf-net calls this after writing the object. It clears only the top-level flag,
        /// because each section clears its own flag in its own callback.
        /// </summary>
        [ProtoAfterSerialization]
        public void internal_ProtoAfterSerialization()
        {
            isDirty = false;
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Stores per-level progress in two parallel lists indexed by level id minus one: one star
        /// bit field and one last-played difficulty per unlocked level. The list length therefore
        /// equals the number of unlocked levels. The total star count is not serialized; it is
        /// rebuilt after loading and after every progress change.
        /// </summary>
        [ProtoContract]
        public sealed class CampaignProgress : IPlayerProfileData
        {
            /// <summary>
            /// Each difficulty owns one 4-bit nibble, and bit n of that nibble means star n+1 was
            /// earned. For example, DifficultyTwoStarThree is nibble 1, bit 2, which is 0x0040.
            /// SetLevelProgress always sets every lower star bit too, so a nibble only ever holds
            /// 0x0, 0x1, 0x3, 0x7 or 0xF, and the four nibbles fill the ushort exactly.
            /// </summary>
            [Flags]
            public enum LevelProgressFlags : ushort
            {
                None = 0x0000,

                DifficultyOneStarOne = 0x0001,
                DifficultyOneStarTwo = 0x0002,
                DifficultyOneStarThree = 0x0004,
                DifficultyOneStarFour = 0x0008,

                DifficultyTwoStarOne = 0x0010,
                DifficultyTwoStarTwo = 0x0020,
                DifficultyTwoStarThree = 0x0040,
                DifficultyTwoStarFour = 0x0080,

                DifficultyThreeStarOne = 0x0100,
                DifficultyThreeStarTwo = 0x0200,
                DifficultyThreeStarThree = 0x0400,
                DifficultyThreeStarFour = 0x0800,

                DifficultyFourStarOne = 0x1000,
                DifficultyFourStarTwo = 0x2000,
                DifficultyFourStarThree = 0x4000,
                DifficultyFourStarFour = 0x8000,

                /// <summary>
                /// Both requirements alias the first star on difficulty one. Any difficulty-one
                /// result sets this bit, which opens difficulties two to four on the same level and
                /// allows the next level to be unlocked.
                /// </summary>
                LevelDifficultiesUnlockRequirement = DifficultyOneStarOne,
                NextLevelUnlockRequirement = DifficultyOneStarOne
            }

            /// <summary>
            /// Snapshot built by GetLevelProgressForLevel and passed to the unlock and progress
            /// events. As a struct it is copied, so later progress changes do not alter a snapshot
            /// already handed out.
            /// </summary>
            public struct LevelProgress
            {
                public LevelDifficulty lastPlayedLevelDifficulty;

                public uint difficultyOneStarCount;
                public uint difficultyTwoStarCount;
                public uint difficultyThreeStarCount;
                public uint difficultyFourStarCount;

                public bool difficultyOneUnlocked;
                public bool difficultyTwoUnlocked;
                public bool difficultyThreeUnlocked;
                public bool difficultyFourUnlocked;
            }

            /// <summary>
            /// These byte values are stored in internal_lastPlayedLevelDifficulties and select
            /// which flag nibble is read or written.
            /// </summary>
            public enum LevelDifficulty : byte
            {
                One,
                Two,
                Three,
                Four
                // never EVER change the int values
            }

            /// <summary>
            /// Not serialized. The private IsLevelUnlocked sets it, so ID reports the last level
            /// whose snapshot was built through GetLevelProgressForLevel.
            /// </summary>
            private uint lvlID;
            public int ID
            {
                get { return (int)lvlID; }
            }
            /// <summary>
            /// OverwriteList makes protobuf-net replace the existing list contents on load instead
            /// of appending to them.
            /// </summary>
            [ProtoMember(1, OverwriteList = true)]
            public List<LevelProgressFlags> internal_levelProgressBitFields;

            /// <summary>
            /// Parallel to internal_levelProgressBitFields: entry i is the last played difficulty
            /// of level i+1. Clone and Equals rely on both lists having the same length.
            /// </summary>
            [ProtoMember(2, OverwriteList = true)]
            public List<LevelDifficulty> internal_lastPlayedLevelDifficulties;

            /// <summary>
            /// Reset sets this to 0; only the LastPlayedLevelId setter changes it afterwards, and
            /// that setter does not check that the id is unlocked.
            /// </summary>
            [ProtoMember(3, IsRequired = true)]
            public uint internal_lastPlayedLevelId;

            private volatile bool isDirty;

            /// <summary>
            /// Cached sum of stars over all unlocked levels. It has no ProtoMember, so it is
            /// recomputed in internal_ProtoAfterDeserialization and at the end of each
            /// SetLevelProgress.
            /// </summary>
            private uint totalStarCount;
            /// <summary>
            /// stars and TotalStarCountInt both return the same cached total cast to int.
            /// </summary>
            public int stars
            {
                get { return (int)totalStarCount; }
            }

            public int TotalStarCountInt
            {
                get
                {
                    return (int)totalStarCount;
                }
            }

            /// <summary>
            /// Marks the object dirty only on a real change, and raises no event.
            /// </summary>
            public uint LastPlayedLevelId
            {
                get
                {
                    return internal_lastPlayedLevelId;
                }
                set
                {
                    if (value == internal_lastPlayedLevelId)
                        return;

                    internal_lastPlayedLevelId = value;
                    isDirty = true;
                }
            }

            /// <summary>
            /// Private setter. On a change it writes the total into the profile's
            /// uniqueGameDataSelection under ActiveUniqueGameData, then raises onStarsUpdate. Reset
            /// and SetLevelProgress go through this setter, while Clone and the
            /// after-deserialization callback write the field directly and skip both effects.
            /// Because of the equality check, Reset on a fresh object (0 to 0) never touches
            /// GameGlobals.
            /// </summary>
            public uint TotalStarCount
            {
                get { return totalStarCount; }
                private set
                {
                    if (value == totalStarCount)
                        return;

                    totalStarCount = value;
                    var uniqueGameDataSelection = GameGlobals.PlayerProfile.gameOptions.uniqueGameDataSelection;
                    uniqueGameDataSelection.SetTotalStarCountForUniqueGameDataIndex(uniqueGameDataSelection.ActiveUniqueGameData,
                        totalStarCount);

                    if (PlayerProfileEvents.HasInstance())
                    {
                        PlayerProfileEvents.Instance.uniqueGameDataEvents.campaignProgressEvents.onStarsUpdate.Invoke(
                            totalStarCount);
                    }
                }
            }

            /// <summary>
            /// Copies both lists entry by entry, along with the last played level id and the cached
            /// total. It raises no events, does not write to GameGlobals and leaves the destination
            /// clean. The loop takes its count from the bit fields and indexes the difficulty list
            /// with the same i, so the two source lists must be the same length.
            /// </summary>
            public static void Clone(CampaignProgress destination, CampaignProgress source)
            {
                // Raises both destination capacities by 8 together before filling them; List.Add
                // still grows either list further if the source holds more entries.
                if (source.internal_levelProgressBitFields.Count > destination.internal_levelProgressBitFields.Capacity)
                {
                    const int resizeOffset = 8;
                    destination.internal_lastPlayedLevelDifficulties.Capacity += resizeOffset;
                    destination.internal_levelProgressBitFields.Capacity += resizeOffset;
                }

                destination.internal_lastPlayedLevelDifficulties.Clear();
                destination.internal_levelProgressBitFields.Clear();
                var count = source.internal_levelProgressBitFields.Count;
                for (int i = 0; i < count; i++)
                {
                    destination.internal_lastPlayedLevelDifficulties.Add(
                        source.internal_lastPlayedLevelDifficulties[i]);
                    destination.internal_levelProgressBitFields.Add(source.internal_levelProgressBitFields[i]);
                }

                destination.internal_lastPlayedLevelId = source.internal_lastPlayedLevelId;
                destination.totalStarCount = source.totalStarCount;
                destination.isDirty = false;
            }

            #region Public Methods
            /// <summary>
            /// Level ids start at 1, one entry per unlocked level. For example, with 3 entries,
            /// ids 1, 2 and 3 return true.
            /// </summary>
            public bool isLevelUnlocked(int levelId)
            {
                // Zero and negative ids are rejected before the count test.
                if(levelId > 0 && Convert.ToInt32(levelId) <= internal_levelProgressBitFields.Count)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Appends only the next level: the id must equal Count+1, and the previous level must
            /// hold DifficultyOneStarOne. Example: after Reset Count is 1, so UnlockLevel(2) finds
            /// index 1 equal to Count and then checks level 1 for bit 0x0001, while UnlockLevel(3)
            /// at that point logs the out-of-order error. Every failure only logs and returns; none
            /// throws.
            /// </summary>
            public void UnlockLevel(uint levelId)
            {
                int levelBitFieldIndex = Convert.ToInt32(levelId) - 1;
                if(levelBitFieldIndex < internal_levelProgressBitFields.Count)
                {
                    Debug.LogWarning("Level '" + levelId + "' is already unlocked.");
                    return;
                }

                if(levelBitFieldIndex != internal_levelProgressBitFields.Count)
                {
                    Debug.LogError("Trying to unlock Level '" + levelId + "' out of order! Next Level should be '" +
                               internal_levelProgressBitFields.Count + "'!");
                    return;
                }

                if(!DoesLevelHaveProgress(levelId - 1, LevelProgressFlags.NextLevelUnlockRequirement))
                {
                    Debug.LogError("Trying to unlock Level '" + levelId + "' even tho Level '" + (levelId - 1) +
                               "' hasn't been completed yet!");
                    return;
                }

                if(levelBitFieldIndex > internal_levelProgressBitFields.Capacity)
                {
                    const int resizeOffset = 8;
                    internal_lastPlayedLevelDifficulties.Capacity += resizeOffset;
                    internal_levelProgressBitFields.Capacity += resizeOffset;
                }

                // The two lists grow in step, which keeps the parallel-list rule. The new level
                // starts at difficulty One with no stars.
                internal_lastPlayedLevelDifficulties.Add(LevelDifficulty.One);
                internal_levelProgressBitFields.Add(LevelProgressFlags.None);
                isDirty = true;

                // Raised after the lists have grown, so the snapshot already reports difficulty
                // one as unlocked and shows zero stars.
                if(PlayerProfileEvents.HasInstance())
                {
                    PlayerProfileEvents.Instance.uniqueGameDataEvents.campaignProgressEvents.onLevelUnlocked.Invoke(
                        levelId, GetLevelProgressForLevel(levelId));
                }
            }

            /// <summary>
            /// A locked id logs an error. Setting the value already stored is a no-op that leaves
            /// the flag unchanged. No event is raised.
            /// </summary>
            public void SetLastPlayedLevelDifficulty(uint levelId, LevelDifficulty levelDifficulty)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_lastPlayedLevelDifficulties.Count)
                {
                    Debug.LogError("Level '" + levelId + "' hasn't been unlocked yet!");
                    return;
                }

                if(internal_lastPlayedLevelDifficulties[levelProgressIndex] == levelDifficulty)
                    return;

                internal_lastPlayedLevelDifficulties[levelProgressIndex] = levelDifficulty;
                isDirty = true;
            }

            /// <summary>
            /// Turns a difficulty and a star count into a single flag, then records it through the
            /// private overload. Star counts outside 1 to 4 become None.
            /// </summary>
            public void SetLevelProgress(uint levelId, LevelDifficulty levelDifficulty, uint starCount)
            {
                LevelProgressFlags levelProgressFlags =
                    GetLevelProgressFlagForLevelDifficultyAndStarCount(levelDifficulty, starCount);
                SetLevelProgress(levelId, levelProgressFlags);
            }

            /// <summary>
            /// Levels unlock only in order starting from 1, so the list length is the highest
            /// unlocked id; three entries means level 3.
            /// </summary>
            public uint GetLatestUnlockedLevel()
            {
                return Convert.ToUInt32(internal_levelProgressBitFields.Count);
            }

            /// <summary>
            /// Difficulty one counts as unlocked whenever the level is in the list. Difficulties
            /// two to four share a single test: whether the level holds DifficultyOneStarOne. A
            /// level beyond the list yields zero stars, difficulty One and nothing unlocked.
            /// </summary>
            public LevelProgress GetLevelProgressForLevel(uint levelId)
            {
                bool difficultyHigherThanOneUnlocked = DoesLevelHaveProgress(levelId,
                    LevelProgressFlags.LevelDifficultiesUnlockRequirement);
                return new LevelProgress
                {
                    lastPlayedLevelDifficulty = GetLastPlayedLevelDifficultyForLevel(levelId),

                    difficultyOneStarCount = GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.One),
                    difficultyTwoStarCount = GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Two),
                    difficultyThreeStarCount = GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Three),
                    difficultyFourStarCount = GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Four),

                    difficultyOneUnlocked = IsLevelUnlocked(levelId),
                    difficultyTwoUnlocked = difficultyHigherThanOneUnlocked,
                    difficultyThreeUnlocked = difficultyHigherThanOneUnlocked,
                    difficultyFourUnlocked = difficultyHigherThanOneUnlocked
                };
            }

            /// <summary>
            /// Maps the UI enum one step up: Easy reads difficulty Two, Med reads Three and Hard
            /// reads Four, while any other value keeps difficulty One.
            /// </summary>
            public uint GetStarCountForUI(uint levelID, DifficultEnum levelDifficulty)
            {
                LevelDifficulty level = LevelDifficulty.One;
            switch (levelDifficulty)
            {
                case DifficultEnum.Easy: level = LevelDifficulty.Two; break;
                case DifficultEnum.Med: level = LevelDifficulty.Three; break;
                case DifficultEnum.Hard: level = LevelDifficulty.Four; break;
            }
                    return GetStarCountForLevelDifficultyForLevel(levelID,level);
            }

            /// <summary>
            /// Tests the chosen difficulty's star bits from four down and returns the first one
            /// set, so the result is the highest star earned, from 0 to 4. Example: bit field
            /// 0x0070 for difficulty Two finds 0x0080 clear and 0x0040 set, giving 3. Locked levels
            /// and an empty field return 0 before the switch.
            /// </summary>
            public uint GetStarCountForLevelDifficultyForLevel(uint levelId, LevelDifficulty levelDifficulty)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_levelProgressBitFields.Count)
                {
                    return 0;
                }

                LevelProgressFlags levelDifficultyStarBitField = internal_levelProgressBitFields[levelProgressIndex];
                if(levelDifficultyStarBitField == LevelProgressFlags.None)
                {
                    return 0;
                }
               
                // This local hides the totalStarCount field; the cached field is not touched here.
                uint totalStarCount = 0;
                switch(levelDifficulty)
                {
                    case LevelDifficulty.One:
                        if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyOneStarFour) != 0)
                        {
                            totalStarCount += 4;
                        }
                        else
                        {
                            if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyOneStarThree) != 0)
                            {
                                totalStarCount += 3;
                            }
                            else
                            {
                                if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyOneStarTwo) != 0)
                                {
                                    totalStarCount += 2;
                                }
                                else
                                {
                                    if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyOneStarOne) != 0)
                                    {
                                        totalStarCount += 1;
                                    }
                                }
                            }
                        }
                        break;
                    case LevelDifficulty.Two:
                        if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyTwoStarFour) != 0)
                        {
                            totalStarCount += 4;
                        }
                        else
                        {
                            if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyTwoStarThree) != 0)
                            {
                                totalStarCount += 3;
                            }
                            else
                            {
                                if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyTwoStarTwo) != 0)
                                {
                                    totalStarCount += 2;
                                }
                                else
                                {
                                    if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyTwoStarOne) != 0)
                                    {
                                        totalStarCount += 1;
                                    }
                                }
                            }
                        }
                        break;
                    case LevelDifficulty.Three:
                        if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyThreeStarFour) != 0)
                        {
                            totalStarCount += 4;
                        }
                        else
                        {
                            if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyThreeStarThree) != 0)
                            {
                                totalStarCount += 3;
                            }
                            else
                            {
                                if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyThreeStarTwo) != 0)
                                {
                                    totalStarCount += 2;
                                }
                                else
                                {
                                    if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyThreeStarOne) != 0)
                                    {
                                        totalStarCount += 1;
                                    }
                                }
                            }
                        }
                        break;
                    case LevelDifficulty.Four:
                        if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyFourStarFour) != 0)
                        {
                            totalStarCount += 4;
                        }
                        else
                        {
                            if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyFourStarThree) != 0)
                            {
                                totalStarCount += 3;
                            }
                            else
                            {
                                if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyFourStarTwo) != 0)
                                {
                                    totalStarCount += 2;
                                }
                                else
                                {
                                    if((levelDifficultyStarBitField & LevelProgressFlags.DifficultyFourStarOne) != 0)
                                    {
                                        totalStarCount += 1;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        // Reached only by a byte value outside the four named difficulties.
                        throw new ArgumentOutOfRangeException("levelDifficulty", levelDifficulty, null);
                }

                return totalStarCount;
            }

            #endregion

            #region More Helper Methods

            /// <summary>
            /// Replaces both lists with fresh ones of capacity 8 that hold only level 1, so level 1
            /// is always unlocked after a reset. TotalStarCount goes through its setter, which
            /// writes to GameGlobals and raises onStarsUpdate only when the old total was not 0.
            /// </summary>
            public void Reset(bool onCreate = false)
            {
                internal_lastPlayedLevelDifficulties = new List<LevelDifficulty>(8);
                internal_levelProgressBitFields = new List<LevelProgressFlags>(8);

                internal_lastPlayedLevelDifficulties.Add(LevelDifficulty.One);
                internal_levelProgressBitFields.Add(LevelProgressFlags.None);
                internal_lastPlayedLevelId = 0;

                TotalStarCount = 0;

                isDirty = !onCreate;
            }

            /// <summary>
            /// Compares the last played level id, then the lengths of both rhs lists against the
            /// local bit-field count, then each pair of entries. The cached total is not compared,
            /// because it is derived from the bit fields.
            /// </summary>
            public bool Equals(IPlayerProfileData rhs)
            {
                CampaignProgress rhsCampaignProgress = rhs as CampaignProgress;

                if(internal_lastPlayedLevelId != rhsCampaignProgress.internal_lastPlayedLevelId)
                {
                    return false;
                }

                int localCount = internal_levelProgressBitFields.Count;
                if(localCount != rhsCampaignProgress.internal_levelProgressBitFields.Count ||
                   localCount != rhsCampaignProgress.internal_lastPlayedLevelDifficulties.Count)
                {
                    return false;
                }

                for(int i = 0; i < localCount; i++)
                {
                    if(internal_lastPlayedLevelDifficulties[i] !=
                       rhsCampaignProgress.internal_lastPlayedLevelDifficulties[i] ||
                       internal_levelProgressBitFields[i] !=
                       rhsCampaignProgress.internal_levelProgressBitFields[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            public bool IsDirty()
            {
                return isDirty;
            }

            /// <summary>
            /// Returns the single flag for the given star of that difficulty; for example, Three
            /// with 2 stars gives DifficultyThreeStarTwo, 0x0200. Star counts other than 1 to 4
            /// break out of the inner switch and return None, and an undefined difficulty throws.
            /// </summary>
            private static LevelProgressFlags GetLevelProgressFlagForLevelDifficultyAndStarCount(
                LevelDifficulty levelDifficulty,
                uint starCount)
            {
                switch(levelDifficulty)
                {
                    case LevelDifficulty.One:
                        switch(starCount)
                        {
                            case 1: return LevelProgressFlags.DifficultyOneStarOne;
                            case 2: return LevelProgressFlags.DifficultyOneStarTwo;
                            case 3: return LevelProgressFlags.DifficultyOneStarThree;
                            case 4: return LevelProgressFlags.DifficultyOneStarFour;
                        }

                        break;
                    case LevelDifficulty.Two:
                        switch(starCount)
                        {
                            case 1: return LevelProgressFlags.DifficultyTwoStarOne;
                            case 2: return LevelProgressFlags.DifficultyTwoStarTwo;
                            case 3: return LevelProgressFlags.DifficultyTwoStarThree;
                            case 4: return LevelProgressFlags.DifficultyTwoStarFour;
                        }

                        break;
                    case LevelDifficulty.Three:
                        switch(starCount)
                        {
                            case 1: return LevelProgressFlags.DifficultyThreeStarOne;
                            case 2: return LevelProgressFlags.DifficultyThreeStarTwo;
                            case 3: return LevelProgressFlags.DifficultyThreeStarThree;
                            case 4: return LevelProgressFlags.DifficultyThreeStarFour;
                        }

                        break;
                    case LevelDifficulty.Four:
                        switch(starCount)
                        {
                            case 1: return LevelProgressFlags.DifficultyFourStarOne;
                            case 2: return LevelProgressFlags.DifficultyFourStarTwo;
                            case 3: return LevelProgressFlags.DifficultyFourStarThree;
                            case 4: return LevelProgressFlags.DifficultyFourStarFour;
                        }
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return LevelProgressFlags.None;
            }

            /// <summary>
            /// Records progress for an unlocked level by OR-ing in the requested star together with
            /// every lower star of the same difficulty. Bits are only ever added, so a weaker
            /// result never lowers the stored stars.
            /// </summary>
            private void SetLevelProgress(uint levelId, LevelProgressFlags levelProgressFlags)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_levelProgressBitFields.Count)
                {
                    Debug.LogError("Level '" + levelId + "' hasn't been unlocked yet!");
                    return;
                }

                // Returns early when the requested bit is already stored. For example, sending 2
                // stars to a level holding 0x0007 finds 0x0002 set, so nothing changes and no
                // event is raised.
                if(DoesLevelHaveProgress(levelId, levelProgressFlags))
                {
                    return;
                }

                // Difficulties two to four require DifficultyOneStarOne on the same level first.
                // Any flag outside the difficulty-one nibble, including None, is rejected with an
                // error while that bit is missing.
                if((levelProgressFlags & (LevelProgressFlags.DifficultyOneStarOne | LevelProgressFlags.DifficultyOneStarTwo |
                                          LevelProgressFlags.DifficultyOneStarThree | LevelProgressFlags.DifficultyOneStarFour)) == 0
                   && !DoesLevelHaveProgress(levelId, LevelProgressFlags.LevelDifficultiesUnlockRequirement))
                {
                    Debug.LogError("Trying to set Level Progress '" + levelProgressFlags + "' for Level '" + levelId +
                               "' even tho Level Progress '" + LevelProgressFlags.LevelDifficultiesUnlockRequirement +
                               "' hasn't been set yet!");
                    return;
                }
                // The chain tests single bits from difficulty one, star one, upward and applies
                // only the first match, so the flag passed in is expected to hold one bit.
                // Example: DifficultyTwoStarThree ORs in 0x0010 | 0x0020 | 0x0040, which is
                // 0x0070.
                if((levelProgressFlags & LevelProgressFlags.DifficultyOneStarOne) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyOneStarOne;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyOneStarTwo) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyOneStarOne |
                                                                           LevelProgressFlags.DifficultyOneStarTwo;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyOneStarThree) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyOneStarOne |
                                                                           LevelProgressFlags.DifficultyOneStarTwo |
                                                                           LevelProgressFlags.DifficultyOneStarThree;
               }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyOneStarFour) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyOneStarOne |
                                                                           LevelProgressFlags.DifficultyOneStarTwo |
                                                                           LevelProgressFlags.DifficultyOneStarThree |
                                                                           LevelProgressFlags.DifficultyOneStarFour;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyTwoStarOne) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyTwoStarOne;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyTwoStarTwo) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyTwoStarOne |
                                                                           LevelProgressFlags.DifficultyTwoStarTwo;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyTwoStarThree) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyTwoStarOne |
                                                                           LevelProgressFlags.DifficultyTwoStarTwo |
                                                                           LevelProgressFlags.DifficultyTwoStarThree;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyTwoStarFour) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyTwoStarOne |
                                                                           LevelProgressFlags.DifficultyTwoStarTwo |
                                                                           LevelProgressFlags.DifficultyTwoStarThree |
                                                                           LevelProgressFlags.DifficultyTwoStarFour;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyThreeStarOne) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyThreeStarOne;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyThreeStarTwo) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyThreeStarOne |
                                                                           LevelProgressFlags.DifficultyThreeStarTwo;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyThreeStarThree) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyThreeStarOne |
                                                                           LevelProgressFlags.DifficultyThreeStarTwo |
                                                                           LevelProgressFlags.DifficultyThreeStarThree;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyThreeStarFour) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyThreeStarOne |
                                                                           LevelProgressFlags.DifficultyThreeStarTwo |
                                                                           LevelProgressFlags.DifficultyThreeStarThree |
                                                                           LevelProgressFlags.DifficultyThreeStarFour;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyFourStarOne) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyFourStarOne;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyFourStarTwo) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyFourStarOne |
                                                                           LevelProgressFlags.DifficultyFourStarTwo;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyFourStarThree) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyFourStarOne |
                                                                           LevelProgressFlags.DifficultyFourStarTwo |
                                                                           LevelProgressFlags.DifficultyFourStarThree;
                }
                else if((levelProgressFlags & LevelProgressFlags.DifficultyFourStarFour) != 0)
                {
                    internal_levelProgressBitFields[levelProgressIndex] |= LevelProgressFlags.DifficultyFourStarOne |
                                                                           LevelProgressFlags.DifficultyFourStarTwo |
                                                                           LevelProgressFlags.DifficultyFourStarThree |
                                                                           LevelProgressFlags.DifficultyFourStarFour;
                }

                // A None flag that passes the gate changes no bits but still reaches this point,
                // so the object is marked dirty and the event fires.
                isDirty = true;

                // The progress event fires before the total is recounted, so its handlers still
                // read the previous TotalStarCount. onStarsUpdate follows from the setter if the
                // total changed.
                if(PlayerProfileEvents.HasInstance())
                {
                    PlayerProfileEvents.Instance.uniqueGameDataEvents.campaignProgressEvents.onLevelProgress.Invoke(
                        levelId, GetLevelProgressForLevel(levelId));
                }

                TotalStarCount = CalculateTotalStarCount();
            }

            /// <summary>
            /// Sums the highest star of each difficulty, so one level contributes 0 to 16. Example:
            /// bit field 0x0F37 gives 3 for One, 2 for Two, 4 for Three and 0 for Four, a total of
            /// 9.
            /// </summary>
            private uint GetTotalStarCountForLevel(uint levelId)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_levelProgressBitFields.Count)
                {
                    return 0;
                }

                if(internal_levelProgressBitFields[levelProgressIndex] == LevelProgressFlags.None)
                {
                    return 0;
                }

                uint totalStarCount = 0;
                totalStarCount += GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.One);
                totalStarCount += GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Two);
                totalStarCount += GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Three);
                totalStarCount += GetStarCountForLevelDifficultyForLevel(levelId, LevelDifficulty.Four);

                return totalStarCount;
            }

            /// <summary>
            /// Falls back to One for levels beyond the list.
            /// </summary>
            private LevelDifficulty GetLastPlayedLevelDifficultyForLevel(uint levelId)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_lastPlayedLevelDifficulties.Count)
                {
                    return LevelDifficulty.One;
                }

                return internal_lastPlayedLevelDifficulties[levelProgressIndex];
            }

            /// <summary>
            /// Also stores the queried id in lvlID, which the ID property reads back.
            /// </summary>
            private bool IsLevelUnlocked(uint levelId)
            {
                lvlID = levelId;
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                bool isThisLevelAlreadyUnlocked = (internal_levelProgressBitFields.Count > levelProgressIndex);
                return isThisLevelAlreadyUnlocked;
            }

            /// <summary>
            /// True when any of the given bits is set on an unlocked level; a level beyond the list
            /// or a None mask gives false. Convert.ToInt32 throws OverflowException for ids above
            /// int.MaxValue, here and in the other id-to-index conversions.
            /// </summary>
            private bool DoesLevelHaveProgress(uint levelId, LevelProgressFlags levelProgressFlags)
            {
                int levelProgressIndex = Convert.ToInt32(levelId) - 1;
                if(levelProgressIndex >= internal_levelProgressBitFields.Count)
                {
                    return false;
                }

                return (internal_levelProgressBitFields[levelProgressIndex] & levelProgressFlags) != 0;
            }

            /// <summary>
            /// A full recount over levels 1 through the latest unlocked id, so the cached total
            /// always matches the current bit fields.
            /// </summary>
            private uint CalculateTotalStarCount()
            {
                uint totalStarCount = 0;
                uint latestUnlockedLevel = GetLatestUnlockedLevel();
                for(uint i = 1; i <= latestUnlockedLevel; ++i)
                {
                    totalStarCount += GetTotalStarCountForLevel(i);
                }

                return totalStarCount;
            }
            #endregion
            /// <summary>
            /// protobuf-net calls this after writing the section, so saved progress counts as
            /// clean.
            /// </summary>
            [ProtoAfterSerialization]
            public void internal_ProtoAfterSerialization()
            {
                isDirty = false;
            }

            /// <summary>
            /// Rebuilds the unserialized total from the loaded bit fields. It writes the field
            /// directly, so loading raises no onStarsUpdate and writes nothing into GameGlobals.
            /// </summary>
            [ProtoAfterDeserialization]
            public void internal_ProtoAfterDeserialization()
            {
                totalStarCount = CalculateTotalStarCount();
            }
        }

        /// <summary>
        /// Item counts keyed by the hash code of a HashedIdentifier. Only ids found in ItemSettings
        /// are accepted, and a count that drops to zero removes its key.
        /// </summary>
        [ProtoContract]
        public sealed class Inventory : IPlayerProfileData
        {
            [ProtoMember(1, OverwriteList = true)]
            public Dictionary<int, uint> internal_itemCounts;

            private volatile bool isDirty;

            /// <summary>
            /// Clears and refills the destination dictionary in place, raising no events and
            /// leaving it clean.
            /// </summary>
            public static void Clone(Inventory destination, Inventory source)
            {
                destination.internal_itemCounts.Clear();
                foreach(var keyValuePair in source.internal_itemCounts)
                {
                    destination.internal_itemCounts.Add(keyValuePair.Key, keyValuePair.Value);
                }

                destination.isDirty = false;
            }

            #region Public Methods

            /// <summary>
            /// Returns the new count, or 0 for an unknown item. A missing entry reads as 0 from
            /// TryGetValue, so adding 3 to an absent item stores 3 and adding 2 more stores 5. A
            /// count of 0 logs an error and returns the current count unchanged. The uint sum wraps
            /// above uint.MaxValue in the default unchecked context.
            /// </summary>
            public uint AddItem(HashedIdentifier itemId, uint count = 1)
            {
                if(!IsValidItemId(itemId))
                {
                    Debug.LogError("'" + itemId + "' is not a valid Item Id!");
                    return 0;
                }

                uint itemCount;
                internal_itemCounts.TryGetValue(itemId.GetHashCode(),out itemCount);

                if(count == 0)
                {
                    Debug.LogError("Trying to add 0 '" + itemId + "' to the Inventory!");
                    return itemCount;
                }
                else
                {
                    itemCount += count;
                    internal_itemCounts[itemId.GetHashCode()] = itemCount;
                    isDirty = true;

                    if(PlayerProfileEvents.HasInstance())
                    {
                        PlayerProfileEvents.Instance.uniqueGameDataEvents.inventoryEvents.onInventoryUpdate.Invoke(
                            itemId, itemCount);
                    }

                    return itemCount;
                }
            }

            /// <summary>
            /// Never goes below zero. Removing 6 from 5 logs an error and returns 5 unchanged;
            /// removing 5 from 5 deletes the key and returns 0; removing 2 leaves 3. An absent item
            /// reads as 0, so any removal from it fails the same way. On success the event fires
            /// with the remaining count, including 0.
            /// </summary>
            public uint RemoveItem(HashedIdentifier itemId, uint count = 1)
            {
                if(!IsValidItemId(itemId))
                {
                    Debug.LogError("'" + itemId + "' is not a valid Item Id!");
                    return 0;
                }

                uint itemCount;
                bool wasFound = internal_itemCounts.TryGetValue(itemId.GetHashCode(), out itemCount);

                if(count == 0)
                {
                    Debug.LogError("Trying to remove 0 '" + itemId + "' from the Inventory!");
                    return itemCount;
                }
                else if(itemCount < count)
                {
                    Debug.LogError("Trying to remove " + count + "x '" + itemId +
                                   "' from the inventory! There are currently only " + itemCount + " available!");
                    return itemCount;
                }

                // The guard above ensures itemCount >= count, so this subtraction cannot wrap.
                itemCount = (itemCount > count ? itemCount - count : 0);
                if(itemCount > 0)
                {
                    internal_itemCounts[itemId.GetHashCode()] = itemCount;
                }
                else if(wasFound)
                {
                    internal_itemCounts.Remove(itemId.GetHashCode());
                }

                isDirty = true;

                if(PlayerProfileEvents.HasInstance())
                {
                    PlayerProfileEvents.Instance.uniqueGameDataEvents.inventoryEvents.onInventoryUpdate.Invoke(itemId,
                        itemCount);
                }

                return itemCount;
            }

            /// <summary>
            /// Returns 0 for an unknown item and for an absent key; the key here comes from casting
            /// itemId to int.
            /// </summary>
            public uint GetItemCount(HashedIdentifier itemId)
            {
                if(!IsValidItemId(itemId))
                {
                    Debug.LogError("'" + itemId + "' is not a valid Item Id!");
                    return 0;
                }

                uint itemCount;
                internal_itemCounts.TryGetValue((int)itemId, out itemCount);
                return itemCount;
            }

            /// <summary>
            /// An id is valid when ItemSettings.ItemSettingsDictionary maps it to a non-null
            /// setting; a missing key leaves itemSetting null.
            /// </summary>
            public static bool IsValidItemId(HashedIdentifier itemId)
            {
                ItemSettings.ItemSetting itemSetting;
                ItemSettings.ItemSettingsDictionary.TryGetValue(itemId, out itemSetting);
                return (itemSetting != null);
            }

            #endregion

            #region More Methods

            /// <summary>
            /// Clears the existing dictionary in place, or creates one with capacity 32 when there
            /// is none yet.
            /// </summary>
            public void Reset(bool onCreate = false)
            {
                if (internal_itemCounts == null)
                {
                    internal_itemCounts = new Dictionary<int, uint>(32);
                }
                else
                {
                    internal_itemCounts.Clear();
                }

                isDirty = !onCreate;
            }

            /// <summary>
            /// Requires the same size and every local key present in rhs with an equal count; with
            /// equal sizes, this means both dictionaries hold the same pairs.
            /// </summary>
            public bool Equals(IPlayerProfileData rhs)
            {
                Inventory rhsInventory = rhs as Inventory;

                if(internal_itemCounts.Count != rhsInventory.internal_itemCounts.Count)
                {
                    return false;
                }

                foreach(KeyValuePair<int, uint> itemIdCountPair in internal_itemCounts)
                {
                    uint rhsCount;
					bool foundCount = rhsInventory.internal_itemCounts.TryGetValue(itemIdCountPair.Key, out rhsCount);
                    if(!foundCount)
                    {
                        return false;
                    }
                    if(itemIdCountPair.Value != rhsCount)
					{
                        return false;
                    }
                }

                return true;
            }

            public bool IsDirty()
            {
                return isDirty;
            }

            #endregion

            [ProtoAfterSerialization]
            public void internal_ProtoAfterSerialization()
            {
                isDirty = false;
            }
        }

        /// <summary>
        /// Upgrade tiers stored in an array indexed by the Upgrade enum value, one byte-sized Tier
        /// per upgrade.
        /// </summary>
        [ProtoContract]
        public sealed class Upgrades : IPlayerProfileData
        {
            /// <summary>
            /// Default (0) is what Reset writes and what every slot of a new array holds.
            /// </summary>
            public enum Tier : byte
            {
                Default = 0,

                One,
                Two,
                Three,
                Four,
                Five
            }

            /// <summary>
            /// Members take consecutive values from 0, and each value is an index into
            /// internal_upgradeTiers. Inserting or reordering members therefore changes which
            /// stored tier belongs to which upgrade, so new members go just before Count. The enum
            /// lists 60 upgrades, so Count is 60.
            /// </summary>
            public enum Upgrade
            {
                Gameplay_EnergyHoarders,
                Gameplay_EnergyThieves,
                Gameplay_BountyHunters,
                Gameplay_TimeStormDuration,
                Gameplay_TimeStormSlow,
                Gameplay_BigBombRadius,
                Gameplay_BigBombResourceBoost,
                Reinforcements_Life,
                Reinforcements_FastRecall,
                Reinforcements_ThirdUnit,
                Reinforcements_Damage,
                Reinforcements_Armor,
                Reinforcements_ExtendedTime,
                Reinforcements_FourthUnit,
                Bombardment_Damage,
                Bombardment_EffectArea,
                Bombardment_ImprovedEmitters,
                Bombardment_ImprovedCoolingSystems,
                Bombardment_OverCharged,
                Bombardment_OverPowered,
                Bombardment_DevestatorTargettingSystem,
                Barracks_Life,
                Barracks_DeploymentRange,
                Barracks_QuickRespawn,
                Barracks_RegenerationPacks,
                Barracks_QuickInjection,
                Barracks_AttackSpeed,
                Barracks_AutomaticScavenger,
                Barracks_ExplosiveDesign,
                Barracks_StrongerBrew,
                Barracks_MolotovMadness,
                GunTower_Damage,
                GunTower_Range,
                GunTower_PirateDeal,
                GunTower_CritChance,
                GunTower_CritDamage,
                GunTower_AttackSpeed,
                GunTower_MoreMassacre,
                GunTower_MassascreMadness,
                GunTower_ImprovedPowerCoils,
                GunTower_GaussTermination,
                RocketTower_Damage,
                RocketTower_Range,
                RocketTower_StunChance,
                RocketTower_StunVulnerability,
                RocketTower_PirateDeal,
                RocketTower_HellfireMissiles,
                RocketTower_JudgementDay,
                RocketTower_PlasmaAgony,
                RocketTower_PlasmaExlosion,
                Technomancer_Damage,
                Technomancer_Range,
                Technomancer_AttackSpeed,
                Technomancer_SlowChance,
                Technomancer_SlowTimeIncrease,
                Technomancer_ArmorDegeneration,
                Technomancer_VoidStormRange,
                Technomancer_VoidBeamDamage,
                Technomancer_CoreCremation,
                Technomancer_DeepIgnition,

                Count
            }

            private const int UpgradesCount = (int) Upgrade.Count;

            /// <summary>
            /// OverwriteList makes protobuf-net replace the array on load rather than add to the
            /// one Reset created.
            /// </summary>
            [ProtoMember(1, OverwriteList = true)]
            public Tier[] internal_upgradeTiers;

            private volatile bool isDirty;

            /// <summary>
            /// Reallocates the destination array only when its length is not UpgradesCount, then
            /// copies up to the shorter of the two lengths. With a 50-entry source, entries 50 to
            /// 59 keep their old values in a reused array, or Default in a new one.
            /// </summary>
            public static void Clone(Upgrades destination, Upgrades source)
            {
                if(destination.internal_upgradeTiers.Length != UpgradesCount)
                {
                    destination.internal_upgradeTiers = new Tier[UpgradesCount];
                }

                var sourceLength = source.internal_upgradeTiers.Length;
                for(int upgradeIndex = 0; upgradeIndex < UpgradesCount && upgradeIndex < sourceLength; ++upgradeIndex)
                {
                    destination.internal_upgradeTiers[upgradeIndex] = source.internal_upgradeTiers[upgradeIndex];
                }

                destination.isDirty = false;
            }

            #region Public Methods

            /// <summary>
            /// Indexes directly by the enum value, so Count or any value outside 0 to 59 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Tier GetTierForUpgrade(Upgrade upgrade)
            {
                return internal_upgradeTiers[(int) upgrade];
            }

            /// <summary>
            /// Marks the section dirty even when the tier is unchanged, and raises no event.
            /// </summary>
            public void SetTierForUpgrade(Upgrade upgrade, Tier tier)
            {
                internal_upgradeTiers[(int) upgrade] = tier;
                isDirty = true;
            }

            #endregion

            #region More Methods

            /// <summary>
            /// The array is created when missing or when a loaded array has a different length.
            /// The loop then covers all UpgradesCount entries.
            /// </summary>
            public void Reset(bool onCreate = false)
            {
                if(internal_upgradeTiers == null || internal_upgradeTiers.Length != UpgradesCount)
                {
                    internal_upgradeTiers = new Tier[UpgradesCount];
                }

                for(int upgradeIndex = 0; upgradeIndex < UpgradesCount; ++upgradeIndex)
                {
                    // Each call sets the dirty flag; the assignment after the loop then decides
                    // the final state from onCreate.
                    SetTierForUpgrade((Upgrade) upgradeIndex, Tier.Default);
                }

                isDirty = !onCreate;
            }

            /// <summary>
            /// Checks the rhs length against UpgradesCount first, so the index loop stays inside
            /// both arrays.
            /// </summary>
            public bool Equals(IPlayerProfileData rhs)
            {
                Upgrades rhsUpgrades = rhs as Upgrades;

                if(UpgradesCount != rhsUpgrades.internal_upgradeTiers.Length)
                {
                    return false;
                }

                for(int upgradeIndex = 0; upgradeIndex < UpgradesCount; ++upgradeIndex)
                {
                    if(internal_upgradeTiers[upgradeIndex] !=
                       rhsUpgrades.internal_upgradeTiers[upgradeIndex])
                    {
                        return false;
                    }
                }

                return true;
            }

            public bool IsDirty()
            {
                return isDirty;
            }

            #endregion

            [ProtoAfterSerialization]
            public void internal_ProtoAfterSerialization()
            {
                isDirty = false;
            }
        }

        /// <summary>
        /// Holds one HeroProgress per Hero in an array indexed by the enum value. It has no dirty
        /// flag of its own: IsDirty asks each hero, and Clone relies on HeroProgress.Clone to clear
        /// each hero's flag.
        /// </summary>
        [ProtoContract]
        public sealed class HeroesProgress : IPlayerProfileData
        {
            /// <summary>
            /// Values index internal_heroProgresses, so Count (4) is the array length and new
            /// heroes go just before it.
            /// </summary>
            public enum Hero
            {
                Scarlett,
                Ragnar,
                Alari,
                Xterminate,

                Count
            }

            /// <summary>
            /// Level, experience and skill-point counters for one hero. Only Hero and Level have
            /// properties that check for a change and set the dirty flag; the other counters are
            /// plain fields, so writing them directly does not mark the hero dirty.
            /// </summary>
            [ProtoContract]
            public sealed class HeroProgress : IPlayerProfileData
            {
                [ProtoMember(1, IsRequired = true)] public Hero internal_hero;
                [ProtoMember(2, IsRequired = true)] public int internal_level;
                [ProtoMember(3, IsRequired = true)] public int internal_experience;
                [ProtoMember(4, IsRequired = true)] public int internal_unspentSkillPoints;
                [ProtoMember(5, IsRequired = true)] public int internal_offensiveSkillPoints;
                [ProtoMember(6, IsRequired = true)] public int internal_defensiveSkillPoints;
                [ProtoMember(7, IsRequired = true)] public int internal_specialSkillPoints;
                [ProtoMember(8, IsRequired = true)] public int internal_spentSkillPoints;
                [ProtoMember(9, IsRequired = true)] public int internal_ReinLifePoint;
                [ProtoMember(10, IsRequired = true)] public int alari_currentSkin;

                private volatile bool isDirty;

                public Hero Hero
                {
                    get { return internal_hero; }
                    set
                    {
                        if(value == internal_hero)
                            return;

                        internal_hero = value;
                        isDirty = true;
                    }
                }

                public int Level
                {
                    get { return internal_level; }
                    set
                    {
                        if(value == internal_level)
                            return;

                        internal_level = value;
                        isDirty = true;
                    }
                }

                /// <summary>
                /// Copies all ten serialized members, including the hero, and leaves the
                /// destination clean.
                /// </summary>
                public static void Clone(HeroProgress destination, HeroProgress source)
                {
                    destination.internal_hero = source.internal_hero;
                    destination.internal_level = source.internal_level;
                    destination.internal_experience = source.internal_experience;
                    destination.internal_unspentSkillPoints = source.internal_unspentSkillPoints;
                    destination.internal_offensiveSkillPoints = source.internal_offensiveSkillPoints;
                    destination.internal_defensiveSkillPoints = source.internal_defensiveSkillPoints;
                    destination.internal_specialSkillPoints = source.internal_specialSkillPoints;
                    destination.internal_spentSkillPoints = source.internal_spentSkillPoints;
                    destination.internal_ReinLifePoint = source.internal_ReinLifePoint;
                    destination.alari_currentSkin = source.alari_currentSkin;

                    destination.isDirty = false;
                }

                #region Public Methods

                /// <summary>
                /// Leaves every field at its default, so hero is the enum's 0 value and level is 0,
                /// until Clone or Reset fills it in; HeroesProgress.Clone uses this constructor for
                /// empty slots.
                /// </summary>
                public HeroProgress()
                {
                }

                /// <summary>
                /// Sets the hero through the field, so the new object is not marked dirty.
                /// </summary>
                public HeroProgress(Hero hero)
                {
                    internal_hero = hero;
                }

                /// <summary>
                /// Back to level 1 with no experience, skill points or skin.
                /// </summary>
                public void Reset(bool onCreate = false)
                {
                    // Level goes through its property and may set the flag, but the final
                    // assignment overrides it. internal_hero is kept.
                    Level = 1;
                    internal_experience = internal_unspentSkillPoints = internal_offensiveSkillPoints = internal_defensiveSkillPoints = 0;
                    internal_specialSkillPoints = internal_spentSkillPoints = internal_ReinLifePoint = alari_currentSkin = 0;

                    isDirty = !onCreate;
                }

                /// <summary>
                /// Compares all ten serialized members; rhs is expected to be a HeroProgress.
                /// </summary>
                public bool Equals(IPlayerProfileData rhs)
                {
                    HeroProgress rhsHeroProgress = rhs as HeroProgress;
                    return internal_hero == rhsHeroProgress.Hero &&
                           internal_level == rhsHeroProgress.internal_level &&
                           internal_experience == rhsHeroProgress.internal_experience &&
                           internal_unspentSkillPoints == rhsHeroProgress.internal_unspentSkillPoints &&
                           internal_offensiveSkillPoints == rhsHeroProgress.internal_offensiveSkillPoints &&
                           internal_defensiveSkillPoints == rhsHeroProgress.internal_defensiveSkillPoints &&
                           internal_specialSkillPoints == rhsHeroProgress.internal_specialSkillPoints &&
                           internal_spentSkillPoints == rhsHeroProgress.internal_spentSkillPoints &&
                           internal_ReinLifePoint == rhsHeroProgress.internal_ReinLifePoint &&
                           alari_currentSkin == rhsHeroProgress.alari_currentSkin;
                }

                public bool IsDirty()
                {
                    return isDirty;
                }

                [ProtoAfterSerialization]
                public void internal_ProtoAfterSerialization()
                {
                    isDirty = false;
                }

                #endregion
            }

            private const int HeroesCount = (int) Hero.Count;

            [ProtoMember(1, OverwriteList = true)] public HeroProgress[] internal_heroProgresses;

            /// <summary>
            /// Reallocates the destination array when its length differs from HeroesCount, creates
            /// any empty slot before copying, and copies up to the shorter of the two lengths.
            /// </summary>
            public static void Clone(HeroesProgress destination, HeroesProgress source)
            {
                if(destination.internal_heroProgresses.Length != HeroesCount)
                {
                    destination.internal_heroProgresses = new HeroProgress[HeroesCount];
                }

                for(int i = 0, l = source.internal_heroProgresses.Length; i < HeroesCount && i < l; ++i)
                {
                    if(destination.internal_heroProgresses[i] == null)
                    {
                        destination.internal_heroProgresses[i] = new HeroProgress();
                    }

                    HeroProgress.Clone(destination.internal_heroProgresses[i], source.internal_heroProgresses[i]);
                }
            }

            #region Public Methods

            /// <summary>
            /// Indexes directly by the enum value, so Hero.Count or any other value outside 0 to 3
            /// throws IndexOutOfRangeException.
            /// </summary>
            public HeroProgress GetProgressForHero(Hero hero)
            {
                return internal_heroProgresses[(int) hero];
            }

            #endregion

            #region More Methods

            /// <summary>
            /// Creates the array only when it is null and fills each empty slot with a HeroProgress
            /// for hero i. It then resets every hero with the same onCreate, keeping each hero
            /// assignment.
            /// </summary>
            public void Reset(bool onCreate = false)
            {
                if (internal_heroProgresses == null)
                {
                    internal_heroProgresses = new HeroProgress[HeroesCount];
                }

                for(int i = 0; i < HeroesCount; ++i)
                {
                    if(internal_heroProgresses[i] == null)
                    {
                        internal_heroProgresses[i] = new HeroProgress((Hero) i);
                    }

                    internal_heroProgresses[i].Reset(onCreate);
                }
            }

            /// <summary>
            /// Checks that both arrays have the same length, then compares each hero with
            /// HeroProgress.Equals.
            /// </summary>
            public bool Equals(IPlayerProfileData rhs)
            {
                HeroesProgress rhsHeroesProgress = rhs as HeroesProgress;

                if(internal_heroProgresses.Length != rhsHeroesProgress.internal_heroProgresses.Length)
                {
                    return false;
                }

                for(int i = 0; i < HeroesCount; ++i)
                {
                    if(!internal_heroProgresses[i].Equals(rhsHeroesProgress.internal_heroProgresses[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns true at the first dirty hero; every slot must be filled, which Reset
            /// ensures.
            /// </summary>
            public bool IsDirty()
            {
                for(int i = 0; i < HeroesCount; ++i)
                {
                    if(internal_heroProgresses[i].IsDirty())
                    {
                        return true;
                    }
                }

                return false;
            }

            #endregion
        }

        #endregion
    }
}
