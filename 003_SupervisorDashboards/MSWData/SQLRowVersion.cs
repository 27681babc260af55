/*
 * Wraps a SQL rowversion byte array so two versions compare by content, not by reference. An
 * implicit conversion turns a byte array into a version, and ==, != and Equals agree on null
 * handling.
 */
using System.Linq;

namespace MSWData
{
    /// <summary>
    /// Vrednost rowversion kolone; dve verzije su jednake kad su im bajtovi isti.
    /// </summary>
    public class SQLRowVersion
    {
        public byte[] bytevalue { get; set; }

        /// <summary>
        /// A null array gives a null reference, not a version holding null bytes.
        /// </summary>
        public static implicit operator SQLRowVersion(byte[] value)
        {
            return value == null ? null : new SQLRowVersion { bytevalue = value };
        }

        public override bool Equals(object obj)
        {
            var other = obj as SQLRowVersion;
            if (other == null)
                return false;
            // If either side holds null bytes, the two are equal only when both do.
            if (bytevalue == null || other.bytevalue == null)
                return bytevalue == other.bytevalue;
            return bytevalue.SequenceEqual(other.bytevalue);
        }

        public override int GetHashCode()
        {
            // Folds the bytes from 17 by h*31+b. For {0,0,0,1} that gives 527, 16337, 506447, then
            // 15699858, so equal contents give equal hashes.
            return bytevalue == null ? 0 : bytevalue.Aggregate(17, (h, b) => h * 31 + b);
        }

        public static bool operator ==(SQLRowVersion v1, SQLRowVersion v2)
        {
            // The object casts stop this operator from calling itself.
            if ((object)v1 == null)
                return (object)v2 == null;
            return v1.Equals(v2);
        }

        public static bool operator !=(SQLRowVersion v1, SQLRowVersion v2)
        {
            return !(v1 == v2);
        }
    }
}
