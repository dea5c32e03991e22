/*
 * Holds the player's sign-in identifiers as protobuf-serializable profile data: one id string per
 * sign-in method, plus the method currently in use. The id array is indexed by the enum's numeric
 * value and is sized in Reset from the position of Unset, so each method declared before Unset
 * gets a slot. Changes made through the property or SetAuthenticationId set a dirty flag. Reset,
 * Clone and the post-serialization callback clear that flag, so callers can tell when the data
 * needs saving.
 */
using ProtoBuf;

namespace PlayerProfileData
{
    [ProtoContract]
    public sealed class AuthenticationData : IPlayerProfileData
    {
        #region Constants
        /// <summary>
        /// Stored in every id slot by Reset, and returned by GetAuthenticationId for Unset.
        /// </summary>
        public static readonly string InvalidId = "0";
        #endregion
        #region Data
        public enum AuthenticationMethod : byte
        {
            Device,
            GameCenter,
            GooglePlus,
            Facebook,
            
            /// <summary>
            /// Must stay last, because its numeric value (4 here) is used as the slot count; a new
            /// method has to be declared above it to get a slot.
            /// </summary>
            Unset,
        };
        #endregion
        #region Members
        [ProtoMember(1, IsRequired = true)]
        public AuthenticationMethod internal_activeAuthenticationMethod;
        /// <summary>
        /// Setting a different value marks the data dirty and, when the events singleton exists,
        /// announces the new method together with its stored id; writing the field directly skips
        /// both.
        /// </summary>
        public AuthenticationMethod ActiveAuthenticationMethod
        {
            get { return internal_activeAuthenticationMethod; }
            set
            {
                if (value != internal_activeAuthenticationMethod)
                {
                    internal_activeAuthenticationMethod = value;
                    this.isDirty = true;

                    if(PlayerProfileEvents.HasInstance())
                        PlayerProfileEvents.Instance.authenticationDataEvents.onAuthenticationMethodChanged.Invoke(internal_activeAuthenticationMethod, GetAuthenticationId(internal_activeAuthenticationMethod));
                }
            }
        }

        /// <summary>
        /// Indexed by the numeric value of AuthenticationMethod, so for example Facebook (3) is
        /// slot 3.
        /// </summary>
        [ProtoMember(2, OverwriteList = true)]
        public string[] internal_authenticationIds;

        private volatile bool isDirty;
        #endregion

        #region IPlayerProfileData
        /// <summary>
        /// Copies as many ids as the destination array holds, so the source needs at least that
        /// many; no change event is raised, and the destination ends up clean.
        /// </summary>
        public static void Clone(AuthenticationData destination, AuthenticationData source)
        {
            // internal_activeAuthenticationMethod
            destination.internal_activeAuthenticationMethod = source.internal_activeAuthenticationMethod;
            
            // internal_authenticationIds
            int internal_authenticationIdCount = destination.internal_authenticationIds.Length;
            for(int i = 0; i < internal_authenticationIdCount; ++i)
            {
                destination.internal_authenticationIds[i] = source.internal_authenticationIds[i];
            }
            
            // isDirty
            destination.isDirty = false;
        }
        #endregion

        #region AuthenticationData
        /// <summary>
        /// Unset maps to 4, one past the last slot Reset creates, so only Device through Facebook
        /// have a slot to write here.
        /// </summary>
        public void SetAuthenticationId(AuthenticationMethod authenticationMethod, string authenticationIdToSet)
        {
            int authenticationMethodAsInt = System.Convert.ToInt32(authenticationMethod);
            // Storing an id equal to the current one returns early, leaving the dirty flag
            // untouched.
            if (string.Equals(internal_authenticationIds[authenticationMethodAsInt], authenticationIdToSet, System.StringComparison.Ordinal))
            {
                return;
            }
            
            internal_authenticationIds[authenticationMethodAsInt] = string.Copy(authenticationIdToSet);
            this.isDirty = true;
        }

        public string GetAuthenticationId(AuthenticationMethod authenticationMethod)
        {
            if (authenticationMethod == AuthenticationMethod.Unset)
            {
                return InvalidId;
            }
            
            return string.Copy(internal_authenticationIds[System.Convert.ToInt32(authenticationMethod)]);
        }
        #endregion
        
        #region IPlayerProfileData
        public AuthenticationData() { Reset(true); }

        /// <summary>
        /// Reuses an existing array, for example one filled by deserialization, fills every slot
        /// with InvalidId and clears the active method without raising the change event. With
        /// onCreate true the object stays clean, so a fresh instance does not count as a pending
        /// change.
        /// </summary>
        public void Reset(bool onCreate = false)
        {
            int maxAuthenticationMethods = System.Convert.ToInt32(AuthenticationMethod.Unset);
            if (this.internal_authenticationIds == null)
            {
                this.internal_authenticationIds = new string[maxAuthenticationMethods];
            }

            for (int i = 0; i < maxAuthenticationMethods; ++i)
            {
                this.internal_authenticationIds[i] = InvalidId;
            }
            this.internal_activeAuthenticationMethod = AuthenticationMethod.Unset;
            this.isDirty = !onCreate;
        }
        /// <summary>
        /// Casts rhs without a type check, then compares the active method and each id ordinally,
        /// up to this array's length.
        /// </summary>
        public bool Equals(IPlayerProfileData rhs)
        {
            AuthenticationData rhsAsType = rhs as AuthenticationData;
            
            // internal_activeAuthenticationMethod
            if (this.internal_activeAuthenticationMethod != rhsAsType.internal_activeAuthenticationMethod)
            {
                return false;
            }
            
            // internal_authenticationIds
            int internalIdCount = this.internal_authenticationIds.Length;
            for (int i = 0; i < internalIdCount; ++i)
            {
                if (!string.Equals(this.internal_authenticationIds[i], rhsAsType.internal_authenticationIds[i], System.StringComparison.Ordinal))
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
        /// protobuf-net calls this after writing the object, so a saved profile reads as clean.
        /// </summary>
        [ProtoAfterSerialization]
        public void internal_ProtoAfterSerialization() { this.isDirty = false; }
        #endregion
    };
}
