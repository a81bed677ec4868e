/*
 * Exports one query instance context element revision as an XMI object. It writes no value
 * attributes and at most one reference attribute, Element, whose id comes from the element
 * exporter. MarkDependencies marks the owning query instance for export, registers this entity as
 * its child under "ContextElements", and marks the referenced element only when one is set.
 * Identity strings come from Uuid, Ouid and Cuid through XmlConvert. The XMI id joins the entity
 * type name and the context element id. GetEntity copies the context's revision point id onto each
 * loaded entity.
 */
using System;
using System.Xml;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Implements the type-specific hooks of EntityRevisionExportBase; the empty overrides mean
    /// this type has no value attributes, file streams, nested elements or children.
    /// </summary>
    public class QueryInstanceContextElementRevisionExport : EntityRevisionExportBase<QueryInstanceContextElementRevision, RevisionExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(QueryInstanceContextElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(QueryInstanceContextElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            {
                // Resolves the element through the export cache; the brace block keeps klass local
                // to this lookup.
                IElementRevision klass = entity.GetElement(context.RevisionExportCache);
                // When the element is absent, no Element attribute is written at all.
                if (klass != null)
                {
                    // The id is formed by the element exporter, so it matches the id on the
                    // element's own XMI object.
                    writer.WriteAttributeString("Element", context.IElementRevisionExportInstance.GetXmiId(klass, context));
                }
            }
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(QueryInstanceContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(QueryInstanceContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(QueryInstanceContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <inheritdoc />
        public override void MarkDependencies(QueryInstanceContextElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent identifier is used below without a null check.
            EntityIdentifier parentQueryInstanceIdentifier = GetParentQueryInstanceIdentifier(entity, context);
            // Sets HasParent before this entity is registered under its query instance.
            entityIdentifier.HasParent = true;
            // The query instance exporter is chosen by the parent's runtime type, which is carried
            // in the identifier.
            context.GetExporterInstance(parentQueryInstanceIdentifier.Type).MarkForExport(parentQueryInstanceIdentifier, context);
            {
                // Records this entity as a marked child of the parent query instance under the
                // collection name "ContextElements".
                base.AddMarkedChildEntity(parentQueryInstanceIdentifier, "ContextElements", entityIdentifier, context);
            }
            EntityIdentifier associatedElementIdentifier = GetAssociatedElementIdentifier(entity, context);
            // The element reference is optional, so it is marked only when present, matching the
            // conditional Element attribute.
            if (associatedElementIdentifier != null)
            {
                context.GetExporterInstance(associatedElementIdentifier.Type).MarkForExport(associatedElementIdentifier, context);
            }
        }

        /// <inheritdoc />
        public override void MarkChildren(QueryInstanceContextElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <inheritdoc />
        public override string GetUuid(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            // XmlConvert renders the identity values the same way under any culture.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Get the parent query instance identifier for the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The parent query instance identifier.</returns>
        private static EntityIdentifier GetParentQueryInstanceIdentifier(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            // Resolves the owning query instance through the export cache.
            QueryInstanceRevision klass = entity.GetQueryInstance(context.RevisionExportCache);

            if (klass != null)
            {
                // Pairs the concrete runtime type with the EntityManager id, so export dispatch
                // picks the exporter for that type.
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            return null;
        }

        /// <inheritdoc />
        public override string GetOuid(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Get the identifier of the (optional) referenced element.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The (optional) identifier for the Element.</returns>
        private EntityIdentifier GetAssociatedElementIdentifier(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            // Uses the same cache lookup as WriteXmiReferenceAttributes, so marking and writing
            // agree on whether an element exists.
            IElementRevision klass = entity.GetElement(context.RevisionExportCache);

            if (klass != null)
            {
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            return null;
        }

        /// <inheritdoc />
        public override string GetCuid(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc />
        public override object GetEntityIdentifier(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            // Supplies the id that GetXmiId appends after the entity type name.
            return entity.QueryInstanceContextElementId;
        }

        /// <inheritdoc />
        public override string GetXmiId(QueryInstanceContextElementRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: for an EntityType named QueryInstanceContextElement and an id of 7, the
            // result is "QueryInstanceContextElement_7".
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <inheritdoc />
        public override void WriteTypeAttribute(QueryInstanceContextElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes an attribute named type in the XMI namespace; its value, written next, is the
            // entity type name qualified by the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <inheritdoc />
        public override QueryInstanceContextElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            QueryInstanceContextElementRevision klass = base.GetEntity(entityIdentifier, context);
            // The export's revision point id is stamped onto the loaded entity before it is
            // returned.
            klass.ContextRevisionPointId = context.ContextRevisionPointId;
            return klass;
        }
    }
}
