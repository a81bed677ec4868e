/*
 * Identifies an entity by CLR type and persistence id, optionally with XMI and hierarchical path
 * data used during export and import. Equality and hashing use only Type and the string form of
 * Id, so identifiers built by different constructors for the same row match as dictionary keys.
 * The CreateFromEntity factories read the id from NHibernate metadata through
 * EntityManager.GetIdentifier.
 */
using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Used to define entities which are to be exported or imported
    /// </summary>
    public class EntityIdentifier
    {
        public string XmiId { get; private set; }

        public EntityIdentifier Parent { get; private set; }

        public Type Type { get; private set; }

        // Can either be Id or Uuid - does not matter
        public object Id { get; private set; }

        // This is the real id of a calculated entity (currently only necessary in TrustZone where the entity is physical and has got it's logical information in the event)
        public object EntityId { get; private set; }

        public bool XmiIsStub { get; private set; }

        /// <summary>
        /// Publicly settable and set to false by every constructor; it is not derived from whether
        /// Parent is null.
        /// </summary>
        public bool HasParent { get; set; }

        public string HierarchicalXmiId { get; private set; }

        public string HierarchicalEntityId { get; private set; }

        public string HierarchicalEntityTypeId { get; private set; }

        public string ParentElementHierarchicalEntityId { get; private set; }

        public bool IsExternalProjectReference { get; set; }
        /// <summary>
        /// Id and EntityId stay null with this constructor.
        /// </summary>
        public EntityIdentifier(Type type)
        {
            Type = type;
            HasParent = false;
        }

        /// <summary>
        /// EntityId mirrors Id unless the three-argument constructor supplies a separate value.
        /// </summary>
        public EntityIdentifier(Type type, object id)
        {
            Type = type;
            Id = id;
            EntityId = id;
            HasParent = false;
        }

        public EntityIdentifier(Type type, object id, object entityId)
        {
            Type = type;
            Id = id;
            EntityId = entityId;
            HasParent = false;
        }

        /// <summary>
        /// Parent is stored, but HasParent still starts as false and must be set by the caller.
        /// </summary>
        public EntityIdentifier(string xmiId, EntityIdentifier parent, Type type, object id, bool xmiIsStub, string hierarchicalXmiId, string hierarchicalEntityId, string parentElementHierarchicalEntityId, string hierarchicalEntityTypeId)
        {
            XmiId = xmiId;
            Parent = parent;
            Type = type;
            Id = id;
            EntityId = id;
            XmiIsStub = xmiIsStub;
            HierarchicalXmiId = hierarchicalXmiId;
            HierarchicalEntityId = hierarchicalEntityId;
            HasParent = false;
            ParentElementHierarchicalEntityId = parentElementHierarchicalEntityId;
            HierarchicalEntityTypeId = hierarchicalEntityTypeId;
        }

        /// <summary>
        /// Uses the same Type and Id text as Compare. For example, type Foo.Bar with Id 42 hashes
        /// the string "Foo.Bar_42", so a long 42 and a string "42" hash alike and also compare
        /// equal.
        /// </summary>
        public override int GetHashCode() => string.Format("{0}_{1}", Type.FullName, Id).GetHashCode();

        /// <summary>
        /// Passes the other identifier's Id as mappedId. For a non-EntityIdentifier argument it
        /// passes null, but Compare returns false before using it.
        /// </summary>
        public override bool Equals(object obj) => Compare(obj, (obj as EntityIdentifier)?.Id);

        /// <summary>
        /// Matches when both Types are identical and this Id's string equals mappedId's string; obj
        /// contributes only its Type. Id and mappedId must be non-null here.
        /// </summary>
        public bool Compare(object obj, object mappedId)
        {
            var entity = obj as EntityIdentifier;
            if (entity == null) return false;

            return Type == entity.Type && Id.ToString() == mappedId.ToString();
        }

        /// <summary>
        /// The id is read from the unproxied entity, but Type comes from entity.GetType() on the
        /// object exactly as passed in.
        /// </summary>
        public static EntityIdentifier CreateFromEntity(object entity, IContext context)
        {
            var id = EntityManager.GetIdentifier(entity, context);
            return new EntityIdentifier(entity.GetType(), id);
        }

        /// <summary>
        /// Same as the two-argument factory, then fills the hierarchical fields through their
        /// private setters, which the object initializer may use inside the class.
        /// </summary>
        public static EntityIdentifier CreateFromEntity(object entity, IContext context, string hierarchicalEntityId, string hierarchicalEntityTypeId, string hierarchicalOwnerId)
        {
            var id = EntityManager.GetIdentifier(entity, context);
            return new EntityIdentifier(entity.GetType(), id)
            {
                HierarchicalEntityId = hierarchicalEntityId,
                HierarchicalEntityTypeId = hierarchicalEntityTypeId,
                ParentElementHierarchicalEntityId = hierarchicalOwnerId
            };
        }
    }
}
