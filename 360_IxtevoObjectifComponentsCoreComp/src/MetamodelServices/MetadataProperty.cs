/*
 * Wraps an NHibernate property type and classifies it as a plain value, a collection association
 * or a reference association.
 */
using NHibernate.Type;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    internal class MetadataProperty
    {
        public MetadataProperty(string name, bool isNullable, IType propertyType)
        {
            Name = name;
            PropertyType = propertyType;
            IsNullable = isNullable;

            // Non-association types leave IsCollection and IsReference false. An association that
            // is a CollectionType is a collection, and any other association is a reference.
            IsAssociation = propertyType.IsAssociationType;
            if (!IsAssociation)
            {
                return;
            }
            CollectionType = propertyType as CollectionType;
            IsCollection = CollectionType != null;
            IsReference = !IsCollection;
        }

        public bool IsAssociation { get; }
        public bool IsCollection { get; }
        public bool IsReference { get; }
        public bool IsNullable { get; set; }
        public IType PropertyType { get; }
        public CollectionType CollectionType { get; }
        public string Name { get; }
    }
}
