using System;

namespace weldeDor.sccmTeleporerr.DataContainer
{
    /// <summary>
    /// Holds data about distribution point groups.
    /// </summary>
    [System.Serializable()]
    public class SccmDistributionPointGroup
    {
        /// <summary>
        /// Holds information about the ID of the distribution point group.
        /// </summary>
        public Guid GroupId { get; set; }

        /// <summary>
        /// Holds information about the name of the distribution point group.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Holds information about the description of the distribution point group.
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// The constructor of the SccmDistributionPointGroup.
        /// </summary>
        public SccmDistributionPointGroup() { }

        /// <summary>
        /// The constructor of the SccmDistributionPointGroup.
        /// </summary>
        public SccmDistributionPointGroup(Guid groupId, String name, String description)
        {
            GroupId = groupId;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Two groups are equal when they have the same runtime type and the same GroupId. Name and
        /// description are ignored, so a renamed group still matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The exact type check stops a subclass from equalling its base, which keeps equality
            // symmetric.
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }
            else
            {
                if (this.GroupId == ((SccmDistributionPointGroup)obj).GroupId) { return true; }
            }
            return false;
        }

        protected bool Equals(SccmDistributionPointGroup other)
        {
            return GroupId.Equals(other.GroupId);
        }

        /// <summary>
        /// Only GroupId is hashed, so the hash agrees with Equals. Changing GroupId while the
        /// object is a set member or dictionary key makes it unfindable.
        /// </summary>
        public override int GetHashCode()
        {
            return GroupId.GetHashCode();
        }
    }
}
