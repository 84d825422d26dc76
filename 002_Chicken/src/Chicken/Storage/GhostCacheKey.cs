/*
 * Value key that pairs a session id with a sequence number. Equals and GetHashCode use both
 * fields, so SessionId must be non-null before either is called.
 */
namespace Chicken.Storage
{
    public struct GhostCacheKey
    {
        public string SessionId;
        public int SequenceNumber;

        public override bool Equals(object obj)
        {
            if (!(obj is GhostCacheKey) || obj==null)
                return false;

            var other = (GhostCacheKey)obj;
            return SessionId.Equals(other.SessionId) &&
                   SequenceNumber == other.SequenceNumber;
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes, so keys that compare equal always hash alike.
            return SessionId.GetHashCode() ^ SequenceNumber.GetHashCode();
        }
    }
}
