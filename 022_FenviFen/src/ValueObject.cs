/*
 * Base for types compared by value. A subclass yields its equality components, and Equals,
 * GetHashCode and the == and != operators all derive from that sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenviFen
{
    public abstract class ValueObject
    {
        protected abstract IEnumerable<object> GetEqualityComponents();

        protected static bool EqualOperator(ValueObject left, ValueObject right)
        {
            // XOR is true when exactly one side is null, which gives false. When both sides are
            // null, the next line returns true.
            if (ReferenceEquals(left, null) ^ ReferenceEquals(right, null))
            {
                return false;
            }
            return ReferenceEquals(left, null) || left.Equals(right);
        }
        protected static bool NotEqualOperator(ValueObject left, ValueObject right)
        {
            return !(EqualOperator(left, right));
        }

        public override bool Equals(object obj)
        {
            // Objects of different runtime types are never equal, even when their components
            // match.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            ValueObject other = (ValueObject)obj;


            return this.GetEqualityComponents().SequenceEqual(other.GetEqualityComponents());
        }

        public override int GetHashCode()
        {
            // XORs component hashes, with null counting as 0. A subclass must yield at least one
            // component, because Aggregate without a seed throws on an empty sequence.
            return GetEqualityComponents()
                .Select(x => x != null ? x.GetHashCode() : 0)
                .Aggregate((x, y) => x ^ y);
        }

        public static bool operator ==(ValueObject one, ValueObject two)
        {
            return EqualOperator(one, two);
        }

        public static bool operator !=(ValueObject one, ValueObject two)
        {
            return NotEqualOperator(one, two);
        }
    }
}
