/*
 * Holds a count and a row version and compares two instances by both values; == and != treat two
 * nulls as equal and a single null as unequal.
 */
using System;
using MSWData;
namespace SupervisorDashboards.Korpe
{
    class KorpeArtikliState
    {
        public int cnt { get; set; }
        public SQLRowVersion ver { get; set; }
        /// <summary>
        /// Reads the version's byte value, or null when ver is null; the setter relies on a
        /// conversion from byte[] to SQLRowVersion.
        /// </summary>
        public byte[] verbt { get { return ver?.bytevalue; } set { ver = value; } }

        public override Boolean Equals(Object obj)
        {
            // The type is checked by name, so an object of a derived type never compares equal.
            if (obj == null || obj.GetType().Name != "KorpeArtikliState")
                return false;
            else
            {
                KorpeArtikliState p = (KorpeArtikliState)obj;

                return p.cnt == cnt && p.ver == ver;
            }
        }

        public static Boolean operator ==(KorpeArtikliState k1, KorpeArtikliState k2)
        {
            if (((Object)k1 == null) && ((Object)k2 == null))
                return true;

            if ((Object)k1 == null || (Object)k2 == null)
                return false;

            return k1.Equals(k2);
        }

        public static bool operator !=(KorpeArtikliState k1, KorpeArtikliState k2)
        {
            if (k1 == null && k2 == null)
                return false;

            if (k1 == null || k2 == null)
                return true;

            return !k1.Equals(k2);
        }
    }
}
