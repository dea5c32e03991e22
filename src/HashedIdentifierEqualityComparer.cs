/*
 * Compares HashedIdentifier values by deferring hashing and equality to the type's own GetHashCode
 * and Equals, for use in hashed collections.
 */
using System.Collections.Generic;

public sealed class HashedIdentifierEqualityComparer : EqualityComparer<HashedIdentifier> {
    public override int GetHashCode(HashedIdentifier obj) {
        return obj.GetHashCode();
    }

    public override bool Equals(HashedIdentifier lhs, HashedIdentifier rhs) {
        return lhs.Equals(rhs);
    }
}
