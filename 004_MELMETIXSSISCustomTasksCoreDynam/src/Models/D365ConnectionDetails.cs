/*
 * Holds the settings for one Dynamics 365 connection as strings and gives them value equality. Two
 * instances with the same eight values compare equal and produce the same hash, whether compared
 * with Equals or with ==.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class D365ConnectionDetails
    {
        public string Company { get; set; }
        public string AosUri { get; set; }
        public string AdResource { get; set; }
        public string AdTenant { get; set; }
        public string AdClientAppId { get; set; }
        public string AdClientAppSecret { get; set; }
        public string AntServer { get; set; }
        public string RecIdBatchSize { get; set; }

        protected bool Equals(D365ConnectionDetails other)
        {
            // Compares all eight properties with ordinal, case-sensitive string equality. other
            // must not be null; the public Equals checks that before calling this.
            return String.Equals(Company, other.Company) && String.Equals(AosUri, other.AosUri) && String.Equals(AdResource, other.AdResource) && String.Equals(AdTenant, other.AdTenant) && String.Equals(AdClientAppId, other.AdClientAppId) && String.Equals(AdClientAppSecret, other.AdClientAppSecret) && String.Equals(AntServer, other.AntServer) && String.Equals(RecIdBatchSize, other.RecIdBatchSize);
        }

        public override bool Equals(Object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a derived instance never equals a base
            // instance even when all values match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((D365ConnectionDetails)obj);
        }

        /// <summary>
        /// Folds in each property's hash by multiplying by 397 and XORing, with a null property
        /// counting as 0. unchecked lets the multiplication wrap on overflow instead of throwing.
        /// The properties are settable, so changing one after the object is used as a hash key
        /// changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                    var hashCode = (Company != null ? Company.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AosUri != null ? AosUri.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AdResource != null ? AdResource.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AdTenant != null ? AdTenant.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AdClientAppId != null ? AdClientAppId.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AdClientAppSecret != null ? AdClientAppSecret.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (AntServer != null ? AntServer.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (RecIdBatchSize != null ? RecIdBatchSize.GetHashCode() : 0);
                    return hashCode;
            }
        }

        public static bool operator ==(D365ConnectionDetails left, D365ConnectionDetails right)
        {
            // Object.Equals returns true for two nulls and false when only one side is null.
            // Otherwise it calls the Equals override.
            return Object.Equals(left, right);
        }

        public static bool operator !=(D365ConnectionDetails left, D365ConnectionDetails right)
        {
            return !Object.Equals(left, right);
        }
    }


}
