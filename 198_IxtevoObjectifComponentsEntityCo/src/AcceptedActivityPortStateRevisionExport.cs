using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exports AcceptedActivityPortStateRevision entities to xmi format
    /// </summary>
    public class AcceptedActivityPortStateRevisionExport : EntityRevisionExportBase<AcceptedActivityPortStateRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes all value attributes to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context to use</param>
        public override void WriteXmiValueAttributes(AcceptedActivityPortStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes all reference attributes to xml
        /// </summary>
        /// <param name="entity">The entity to process</param>
        /// <param name="writer">The xml writer to use</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiReferenceAttributes(AcceptedActivityPortStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The state element is written as a reference by its XMI id, so it must also be
            // exported; MarkDependencies marks it for that reason.
            writer.WriteAttributeString("StateElement", context.IStateElementRevisionExportInstance.GetXmiId(entity.GetStateElement(context.RevisionExportCache), context));
        }

        /// <summary>
        /// Writes references to file streams.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteFileStreamReferences(AcceptedActivityPortStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes all file stream attributes and attached files to xml.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="entityIdentifier">The identifier of the entity to export.</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context for file stream identification</param>
        public override void WriteFileStreams(AcceptedActivityPortStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes all xmi object elements to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiObjectElements(AcceptedActivityPortStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Marks all dependencies for export.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="context">The export context to use</param>
        public override void MarkDependencies(AcceptedActivityPortStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Returns null when the entity has no activity port, and the next lines dereference
            // the identifier without checking.
            EntityIdentifier parentActivityPortIdentifier = GetParentActivityPortIdentifier(entity, context);
            // Flags this entity as owned, so it is written as a child element of its port rather
            // than at top level.
            entityIdentifier.HasParent = true;
            // The parent port must be exported too, since this entity is written inside it.
            context.GetExporterInstance(parentActivityPortIdentifier.Type).MarkForExport(parentActivityPortIdentifier, context);
            // Registers this entity under the port's "AcceptedActivityPortStates" collection so
            // the port's exporter writes it as a child.
            this.AddMarkedChildEntity(parentActivityPortIdentifier, "AcceptedActivityPortStates", entityIdentifier, context);

            // The referenced state element is marked so the StateElement reference written by
            // WriteXmiReferenceAttributes resolves within the file. A null result is not checked
            // here.
            EntityIdentifier stateElementIdentifier = GetAssociatedStateElementIdentifier(entity, context);
            context.GetExporterInstance(stateElementIdentifier.Type).MarkForExport(stateElementIdentifier, context);
        }

        /// <summary>
        /// Marks all children for export
        /// </summary>
        /// <param name="entity">Current entity instance</param>
        /// <param name="entityIdentifier">Identifier for the current entity instance</param>
        /// <param name="context">Context for marking all children of the entity</param>
        public override void MarkChildren(AcceptedActivityPortStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }


        /// <summary>
        /// Gets the unique universal identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetUuid(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives the XML-schema text form, independent of the current culture.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets the occurrence unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetOuid(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the classification unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetCuid(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the entity identifier from the entity
        /// </summary>
        /// <returns>The unique identifier of the entity</returns>
        public override object GetEntityIdentifier(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            // This id forms the second part of the XMI id, so it must be unique within the entity
            // type.
            return entity.AcceptedActivityPortStateId;
        }

        /// <summary>
        /// Gets the XMI_ID value for the entity
        /// </summary>
        /// <returns>The XMI_ID on the XML format {EntityType.Name}_{EntityId}</returns>
        public override string GetXmiId(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the revision class, so for type name T and
            // id 7 the result is "T_7".
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", original.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Returns null when the entity has no activity port.
        /// </summary>
        private static EntityIdentifier GetParentActivityPortIdentifier(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            ActivityPortRevision activityPort = entity.GetActivityPort(context.RevisionExportCache);
            if(activityPort != null)
                return new EntityIdentifier(activityPort.GetType(), EntityManager.GetIdentifier(activityPort, context));
            else
                return null;
        }

        /// <summary>
        /// Writes the type attribute for the entity
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="xmlWriter">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteTypeAttribute(AcceptedActivityPortStateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The XMI type is the entity type name qualified by the entities namespace.
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(original.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns null when no state element is associated.
        /// </summary>
        private EntityIdentifier GetAssociatedStateElementIdentifier(AcceptedActivityPortStateRevision entity, RevisionExportContext context)
        {
            IStateElementRevision stateElement = entity.GetStateElement(context.RevisionExportCache);
            if(stateElement != null)
                return new EntityIdentifier(stateElement.GetType(), EntityManager.GetIdentifier(stateElement, context));

            return null;
        }

        /// <summary>
        /// Gets the entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The identifier to find entity for</param>
        /// <param name="context">The context to search for entity within</param>
        /// <returns>The entity</returns>
        public override AcceptedActivityPortStateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            AcceptedActivityPortStateRevision entity = base.GetEntity(entityIdentifier, context);
            // Stamps the export's revision point so the port and state element lookups resolve
            // against it.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
