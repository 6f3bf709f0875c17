/*
 * Pairs an AI category with a policy type to form one key.
 */
namespace Wizard
{
    public class AIStyleKey
    {
        public AICategory category;
        public AIPolicyType policy;

        public AIStyleKey(AICategory _category, AIPolicyType _policy)
        {
            category = _category;
            policy = _policy;
        }

        /// <summary>
        /// Equals and GetHashCode keep object's reference identity, while the == and != operators
        /// compare category and policy. So two separate keys with the same values are == but not
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator== (AIStyleKey lhs, AIStyleKey rhs)
        {
            // Two nulls, or the same instance, compare equal; a single null compares unequal.
            if (ReferenceEquals(lhs, rhs)) return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null)) return false;
            return (lhs.category == rhs.category && lhs.policy == rhs.policy) ? true : false;
        }

        public static bool operator!=(AIStyleKey lhs, AIStyleKey rhs)
        {
            return !(lhs == rhs);
        }
    }
}
