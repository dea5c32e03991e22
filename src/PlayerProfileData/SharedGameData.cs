/*
 * Profile section with no serialized fields: it only tracks a dirty flag, which Reset(false) sets
 * and which Clone or serialization clear.
 */
using ProtoBuf;

namespace PlayerProfileData
{
    [ProtoContract]
    public sealed class SharedGameData : IPlayerProfileData
    {
        #region Members
        private volatile bool isDirty;
        #endregion

        #region IPlayerProfileData
        public static void Clone(SharedGameData destination, SharedGameData source)
        {
            // isDirty
            destination.isDirty = false;
        }
        #endregion

        #region IPlayerProfileData
        public SharedGameData() { Reset(true); }
        public void Reset(bool onCreate = false)
        {
            this.isDirty = !onCreate;
        }
        /// <summary>
        /// With no fields to compare, any two instances count as equal.
        /// </summary>
        public bool Equals(IPlayerProfileData rhs)
        {
            return true;
        }
        public bool IsDirty()
        {
            return this.isDirty;
        }
        [ProtoAfterSerialization]
        public void internal_ProtoAfterSerialization() { this.isDirty = false; }
        #endregion
    };
}
