using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// CustomizedViewTypePathRevisionExport class is used to write the Xmi File.
    /// </summary>
    public class CustomizedViewTypePathRevisionExport : EntityRevisionExportBase<CustomizedViewTypePathRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write the xmi value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(CustomizedViewTypePathRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The attributes are written as XmlConvert strings so that the identifiers keep one
            // culture-independent text form in the file.
            writer.WriteAttributeString("PathUuid", XmlConvert.ToString(entity.PathUuid));

            writer.WriteAttributeString("CustomizedPathUuid", XmlConvert.ToString(entity.CustomizedPathUuid));
        }

        /// <summary>
        /// Write the xmi reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(CustomizedViewTypePathRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Write the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(CustomizedViewTypePathRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Write the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(CustomizedViewTypePathRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Write the xmi object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(CustomizedViewTypePathRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Only children that were marked earlier, through AddMarkedChildEntity under the same
            // "CustomizedViewTypePaths" key, are written here, so a child never marked in
            // MarkChildren or MarkDependencies does not appear nested.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewTypePaths", context))
            {
                // Each child is written by the exporter registered for its own runtime type, so a
                // child of a derived revision type goes through its own exporter rather than this
                // one.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CustomizedViewTypePaths", writer, context);
            }
        }

        /// <summary>
        /// Mark the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(CustomizedViewTypePathRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // A path can belong to a view type and to a parent path at once; each parent that
            // exists is handled on its own and both mark the entity as having a parent.
            var parentCustomizedViewTypePathIdentifier1 = GetParentCustomizedViewTypeIdentifier(entity, context);

            if (parentCustomizedViewTypePathIdentifier1 != null)
            {
                // HasParent is set before marking so that the entity is treated as nested under a
                // parent rather than as a top-level entry.
                entityIdentifier.HasParent = true;
                // The parent is marked for export first, so the link added next always points at
                // an entity that will be written.
                context.GetExporterInstance(parentCustomizedViewTypePathIdentifier1.Type).MarkForExport(parentCustomizedViewTypePathIdentifier1, context);
                // Recording the link under "CustomizedViewTypePaths" is what lets the parent's
                // WriteXmiObjectElements find and nest this path.
                AddMarkedChildEntity(parentCustomizedViewTypePathIdentifier1, "CustomizedViewTypePaths", entityIdentifier, context);
            }
            // When both parents are null, HasParent is left as it was and no parent link is
            // recorded.
            var parentCustomizedViewTypePathIdentifier2 = GetParentParentCustomizedViewTypePathIdentifier(entity, context);

            if (parentCustomizedViewTypePathIdentifier2 != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentCustomizedViewTypePathIdentifier2.Type).MarkForExport(parentCustomizedViewTypePathIdentifier2, context);
                AddMarkedChildEntity(parentCustomizedViewTypePathIdentifier2, "CustomizedViewTypePaths", entityIdentifier, context);
            }
        }

        /// <summary>
        /// Mark the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(CustomizedViewTypePathRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are marked with their own children as well, so a whole subtree of nested
            // paths is taken along when one path is exported.
            foreach (var childCustomizedViewTypePathsIdentifier in GetChildCustomizedViewTypePathsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childCustomizedViewTypePathsIdentifier.Type).MarkForExportWithChildren(childCustomizedViewTypePathsIdentifier, context);
                // The key must match the one read in WriteXmiObjectElements, or the marked
                // children are never written.
                AddMarkedChildEntity(entityIdentifier, "CustomizedViewTypePaths", childCustomizedViewTypePathsIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetUuid(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetOuid(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetCuid(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override object GetEntityIdentifier(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            // This id is the second half of the XMI id built in GetXmiId.
            return entity.CustomizedViewTypePathId;
        }

        /// <summary>
        /// Gets the XMI id.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetXmiId(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the revision class, so ids name the entity
            // type rather than the revision type. For type name "CustomizedViewTypePath" and id 42
            // the result is "CustomizedViewTypePath_42".
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Gets the child CustomizedViewTypePaths identifiers.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        private IEnumerable<EntityIdentifier> GetChildCustomizedViewTypePathsIdentifiers(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            // The filter accepts every child; it only keeps the Where step in place.
            var filter = new System.Func<CustomizedViewTypePathRevision, bool>(childEntityInstance => true);
            // The identifiers are gathered into a collection before returning, so the caller
            // iterates a fixed list instead of re-querying the cache each time.
            var childCustomizedViewTypePathsIdentifiers = new Collection<EntityIdentifier>();

            foreach (var childCustomizedViewTypePaths in entity.GetCustomizedViewTypePaths(context.RevisionExportCache).Where(filter))
            {
                // The identifier uses the child's runtime type so that GetExporterInstance later
                // picks the exporter for that type.
                var entityIdentifier = new EntityIdentifier(childCustomizedViewTypePaths.GetType(), EntityManager.GetIdentifier(childCustomizedViewTypePaths, context));
                childCustomizedViewTypePathsIdentifiers.Add(entityIdentifier);
            }
            return childCustomizedViewTypePathsIdentifiers;
        }

        /// <summary>
        /// Writes the type attribute.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteTypeAttribute(CustomizedViewTypePathRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute sits in the XMI namespace, and its value is written as a
            // qualified name so the writer emits the prefix bound to EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override CustomizedViewTypePathRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded revision is tagged with the export's revision point, presumably so that
            // the navigation calls made later on the same entity resolve against that point.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Gets the parent CustomizedViewType identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private static EntityIdentifier GetParentCustomizedViewTypeIdentifier(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            // A null result means the path has no owning view type, and null is passed on so
            // MarkDependencies skips that parent.
            var parentCustomizedViewType = entity.GetCustomizedViewType(context.RevisionExportCache);
            return parentCustomizedViewType != null ? new EntityIdentifier(parentCustomizedViewType.GetType(), EntityManager.GetIdentifier(parentCustomizedViewType, context)) : null;
        }

        /// <summary>
        /// Gets the parent parent CustomizedViewTypePath identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private static EntityIdentifier GetParentParentCustomizedViewTypePathIdentifier(CustomizedViewTypePathRevision entity, RevisionExportContext context)
        {
            // A null result means this is a top-level path with no parent path.
            var parentParentCustomizedViewTypePath = entity.GetParentCustomizedViewTypePath(context.RevisionExportCache);
            return parentParentCustomizedViewTypePath != null ? new EntityIdentifier(parentParentCustomizedViewTypePath.GetType(), EntityManager.GetIdentifier(parentParentCustomizedViewTypePath, context)) : null;
        }
    }
}
