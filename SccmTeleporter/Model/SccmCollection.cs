/*
 * Describes one SCCM collection by id, name and collection kind. It displays itself by its name
 * and treats two instances as the same collection when their ids match.
 */
using System.Runtime.CompilerServices;
using SCCM.Automation;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace weldeDor.sccmTeleporter.Model
{
    public class SccmCollection
    {
        private string m_name;
        private string m_id;
        private CollectionType m_collectionType;

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_name = value;
        }

        public string Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_id;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_id = value;
        }
        public CollectionType CollectionType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_collectionType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_collectionType = value;
        }

        public SCCMObjectContainerTypes SccmObjectContainerType
        {
            // Returns SmsCollections for every instance, whatever CollectionType holds.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => SCCMObjectContainerTypes.SmsCollections;
        }

        /// <summary>
        /// Takes the id first, then the name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SccmCollection(string id, string name, CollectionType collectionType)
        {
            Name = name;
            Id = id;
            CollectionType = collectionType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns the name as given, which may be null.
            return Name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool Equals(SccmCollection other)
        {
            // Only Id counts, so the same collection with a different name or type is equal; two
            // null ids are equal too.
            return Id == other.Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type is required, so derived instances never equal base ones.
            return obj.GetType() == GetType() && Equals((SccmCollection)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null id hashes to 0, consistent with Equals treating two null ids as equal.
            return (Id != null ? Id.GetHashCode() : 0);
        }

    }
}
