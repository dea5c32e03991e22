/*
 * Stores player settings (volume and graphics quality) and a nested record of save slots as
 * protobuf profile data. The nested selection tracks the active slot, marks occupied slots in a
 * byte bitmask, and keeps a star total per slot in an array sized from GameSettings.SaveGameCount.
 * Each object keeps its own dirty flag, and the outer IsDirty also reports the nested one.
 * Property setters raise change events when the events singleton exists. Clone copies fields
 * directly without events and leaves the destination clean, while Reset restores defaults and
 * leaves everything clean on creation.
 */
using ProtoBuf;

namespace PlayerProfileData
{
    [ProtoContract]
    public sealed class GameOptions : IPlayerProfileData
    {
        #region UniqueGameDataSelection
        /// <summary>
        /// Has no constructor that calls Reset, so its star array stays null until Reset runs; the
        /// GameOptions constructor triggers that through its own Reset.
        /// </summary>
        [ProtoContract]
        public class UniqueGameDataSelection : IPlayerProfileData
        {
            #region Members
            [ProtoMember(1, IsRequired = true)]
            public byte internal_activeUniqueGameData;
            public byte ActiveUniqueGameData
            {
                get { return internal_activeUniqueGameData; }
                set
                {
                    if (value != internal_activeUniqueGameData)
                    {
                        internal_activeUniqueGameData = value;
                        isDirty = true;
                    }
                }
            }

            /// <summary>
            /// Bit n set means slot n is occupied, so the byte can record slots 0 to 7.
            /// </summary>
            [ProtoMember(2, IsRequired = true)]
            public byte internal_occupiedUniqueGameDataIndicies;
            
            [ProtoMember(3, OverwriteList = true)]
            public uint[] internal_totalStarCounts;

            private volatile bool isDirty;
            #endregion

            #region IPlayerProfileData
            /// <summary>
            /// Reallocates the destination star array when the lengths differ, so afterwards both
            /// arrays match in length and contents.
            /// </summary>
            public static void Clone(UniqueGameDataSelection destination, UniqueGameDataSelection source)
            {
                // internal_activeUniqueGameData
                destination.internal_activeUniqueGameData = source.internal_activeUniqueGameData;
                
                // internal_occupiedUniqueGameDataIndicies
                destination.internal_occupiedUniqueGameDataIndicies = source.internal_occupiedUniqueGameDataIndicies;
                
                // internal_totalStarCounts
                int totalStarCountCount = source.internal_totalStarCounts.Length;
                if (totalStarCountCount != destination.internal_totalStarCounts.Length)
                {
                    destination.internal_totalStarCounts = new uint[totalStarCountCount];
                }
                for (int sourceStarCounts = 0; sourceStarCounts < totalStarCountCount; ++sourceStarCounts)
                {
                    destination.internal_totalStarCounts[sourceStarCounts] = source.internal_totalStarCounts[sourceStarCounts];
                }
                
                // isDirty
                destination.isDirty = false;
            }
            #endregion

            #region UniqueGameData
            #region IsUniqueGameDataIndexOccupied
            public bool IsUniqueGameDataIndexOccupied(byte index)
            {
                // Tests the bit for index: with mask 5 (binary 101), index 2 gives 5 & 4 = 4, so
                // the slot is occupied, and index 1 gives 0. Indices 8 to 31 test bits beyond the
                // byte and read as unoccupied.
                return (internal_occupiedUniqueGameDataIndicies & (1 << index)) != 0;
            }
            #endregion
            
            #region SetUniqueGameDataIndexOccupied
            public void SetUniqueGameDataIndexOccupied(byte index)
            {
                if (IsUniqueGameDataIndexOccupied(index))
                {
                    return;
                }

                // The early return ensures the bit is clear, so adding it acts as a bitwise OR:
                // mask 1 with index 2 becomes 1 + 4 = 5.
                this.internal_occupiedUniqueGameDataIndicies += (byte)(1 << index);
                this.isDirty = true;
            }
            #endregion
            
            #region UnsetUniqueGameDataIndexOccupied
            public void UnsetUniqueGameDataIndexOccupied(byte index)
            {
                if (!IsUniqueGameDataIndexOccupied(index))
                {
                    return;
                }
                
                // The bit is known to be set, so XOR clears it: mask 5 with index 2 becomes 5 ^ 4
                // = 1.
                this.internal_occupiedUniqueGameDataIndicies ^= (byte)(1 << index);
                this.isDirty = true;
            }
            #endregion

            #region TotalStarCount
            public uint GetTotalStarCountForUniqueGameDataIndex(byte index)
            {
                // Return 0 if the index does not contain valid UniqueGameData
                if (!IsUniqueGameDataIndexOccupied(index))
                {
                    return 0;
                }

                // Only occupied slots reach the stored total; the index must still be below the
                // array length.
                return internal_totalStarCounts[System.Convert.ToInt32(index)];
            }
            
            /// <summary>
            /// Writes without checking occupancy or whether the value changed, so every call marks
            /// the selection dirty.
            /// </summary>
            public void SetTotalStarCountForUniqueGameDataIndex(byte index, uint totalStarCount)
            {
                this.internal_totalStarCounts[System.Convert.ToInt32(index)] = totalStarCount;
                this.isDirty = true;
            }
            #endregion
            #endregion
            
            #region IPlayerProfileData
            /// <summary>
            /// Makes slot 0 the active and only occupied slot, with zero stars. An existing array
            /// is reused, so slots above 0 keep their totals, and writing index 0 needs
            /// SaveGameCount of at least 1. The helper calls set the dirty flag, so the last line
            /// decides the outcome: clean on creation, dirty otherwise.
            /// </summary>
            public void Reset(bool onCreate = false)
            {
                ActiveUniqueGameData = 0;
                this.internal_occupiedUniqueGameDataIndicies = 0;
                SetUniqueGameDataIndexOccupied(0);
                if (this.internal_totalStarCounts == null)
                {
                    this.internal_totalStarCounts = new uint[System.Convert.ToInt32(GameSettings.SaveGameCount)];
                }
                SetTotalStarCountForUniqueGameDataIndex(0, 0);
                this.isDirty = !onCreate;
            }
            /// <summary>
            /// Casts rhs without a type check, then compares the active slot, the occupancy mask,
            /// the array length and each star total.
            /// </summary>
            public bool Equals(IPlayerProfileData rhs)
            {
                UniqueGameDataSelection rhsAsType = rhs as UniqueGameDataSelection;

                // internal_activeUniqueGameData
                if (this.internal_activeUniqueGameData != rhsAsType.internal_activeUniqueGameData)
                {
                    return false;
                }
                
                // internal_occupiedUniqueGameDataIndicies
                if (this.internal_occupiedUniqueGameDataIndicies != rhsAsType.internal_occupiedUniqueGameDataIndicies)
                {
                    return false;
                }
                
                // internal_totalStarCounts
                int totalStarCountCount = this.internal_totalStarCounts.Length;
                if (totalStarCountCount != rhsAsType.internal_totalStarCounts.Length)
                {
                    return false;
                }
                for (int totalStarCounts = 0; totalStarCounts < totalStarCountCount; ++totalStarCounts)
                {
                    if (this.internal_totalStarCounts[totalStarCounts] != rhsAsType.internal_totalStarCounts[totalStarCounts])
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
            [ProtoAfterSerialization]
            public void internal_ProtoAfterSerialization() { this.isDirty = false; }
            #endregion
        };
        
        #endregion

        public enum GraphicsQuality : byte
        {
            Low,
            Medium,
            High
        }

        #region Members
        /// <summary>
        /// Readonly, so Clone and Reset work on this one instance instead of replacing it.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public readonly UniqueGameDataSelection uniqueGameDataSelection = new UniqueGameDataSelection();

        [ProtoMember(2, IsRequired = true)]
        public byte internal_volumeSetting;
        /// <summary>
        /// A changed value marks the options dirty and raises the volume event when the events
        /// singleton exists.
        /// </summary>
        public byte VolumeSetting
        {
            get { return internal_volumeSetting; }
            set
            {
                if (value != internal_volumeSetting)
                {
                    internal_volumeSetting = value;
                    this.isDirty = true;
                    
                    if(PlayerProfileEvents.HasInstance())
                        PlayerProfileEvents.Instance.gameOptionEvents.onVolumeSettingChanged.Invoke(internal_volumeSetting);
                }
            }
        }
        
        [ProtoMember(3, IsRequired = true)]
        public GraphicsQuality internal_graphicsSetting;
        /// <summary>
        /// Same pattern as VolumeSetting: a change marks the options dirty and raises the graphics
        /// event when the singleton exists.
        /// </summary>
        public GraphicsQuality GraphicsSetting
        {
            get { return internal_graphicsSetting; }
            set
            {
                if (value != internal_graphicsSetting)
                {
                    this.internal_graphicsSetting = value;
                    this.isDirty = true;
                    
                    if(PlayerProfileEvents.HasInstance())
                        PlayerProfileEvents.Instance.gameOptionEvents.onGraphicsSettingChanged.Invoke(internal_graphicsSetting);
                }
            }
        }

        private volatile bool isDirty;
        #endregion

        #region IPlayerProfileData
        /// <summary>
        /// Delegates the nested selection to its own Clone, then copies volume and graphics through
        /// their fields so no change events fire.
        /// </summary>
        public static void Clone(GameOptions destination, GameOptions source)
        {
            // uniqueGameDataSelection
            UniqueGameDataSelection.Clone(destination.uniqueGameDataSelection, source.uniqueGameDataSelection);
            
            // internal_volumeSetting
            destination.internal_volumeSetting = source.internal_volumeSetting;
            
            // internal_graphicsSetting
            destination.internal_graphicsSetting = source.internal_graphicsSetting;
            
            // isDirty
            destination.isDirty = false;
        }
        #endregion
        
        #region IPlayerProfileData
        public GameOptions() { Reset(true); }

        /// <summary>
        /// Volume and graphics are set through their properties. Moving them from the field
        /// defaults 0 and Low, as happens in the constructor, raises change events when the
        /// singleton exists. The last line then sets the dirty flag from onCreate, overriding what
        /// the setters did.
        /// </summary>
        public void Reset(bool onCreate = false)
        {
            this.uniqueGameDataSelection.Reset(onCreate);
            this.VolumeSetting = 100;
            this.GraphicsSetting = GraphicsQuality.High;
            this.isDirty = !onCreate;
        }
        public bool Equals(IPlayerProfileData rhs)
        {
            GameOptions rhsAsType = rhs as GameOptions;
            
            // internal_volumeSetting
            if (this.internal_volumeSetting != rhsAsType.internal_volumeSetting)
            {
                return false;
            }
            
            // internal_graphicsSetting
            if (this.internal_graphicsSetting != rhsAsType.internal_graphicsSetting)
            {
                return false;
            }
            
            // uniqueGameDataSelection
            if (!this.uniqueGameDataSelection.Equals(rhsAsType.uniqueGameDataSelection))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Also true when only the nested selection has changed.
        /// </summary>
        public bool IsDirty()
        {
            return this.isDirty || uniqueGameDataSelection.IsDirty();
        }
        /// <summary>
        /// Clears only this object's flag; the nested selection clears its own flag through its own
        /// callback.
        /// </summary>
        [ProtoAfterSerialization]
        public void internal_ProtoAfterSerialization() { this.isDirty = false; }
        #endregion
    };
}
