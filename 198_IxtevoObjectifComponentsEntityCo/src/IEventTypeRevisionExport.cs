using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

    /// <summary>
    /// Exports a saved event type revision; it can hang under a state machine, a stereotype, or
    /// both, and each found parent is marked and linked.
    /// </summary>
    public class IEventTypeRevisionExport : EntityRevisionExportBase<IEventTypeRevision, RevisionExportContext>
    {

        #region Xmi export

        /// <summary>
        /// Write values to the xmi file as this is the element defining a value.
        /// </summary>
        public override void WriteXmiValueAttributes(IEventTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name is always written, so a null name is left to the XmlWriter behaviour for null
            // attribute values.
            writer.WriteAttributeString("Name", entity.Name);
        }

        /// <summary>
        /// Write references to other entities to the xmi file
        /// </summary>
        public override void WriteXmiReferenceAttributes(IEventTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(IEventTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteFileStreams(IEventTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteXmiObjectElements(IEventTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
        }

        #endregion Xmi export

        #region Dependencies and Children

        /// <summary>
        /// Mark the entity and its dependencies for including them in the export.
        /// If an association class is not marked for export, the referencing element will be exported without reference to the association class. 
        /// </summary>
        public override void MarkDependencies(IEventTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            //Associations
            EntityIdentifier stateMachine = GetParentStateMachineIdentifier(entity, context);
            // A missing state machine is allowed; the event then only gets a parent if the
            // stereotype check below finds one.
            if (stateMachine != null)
            {
                // HasParent is set before the parent is marked, so the flag is already in place if
                // marking reaches this entity again.
                entityIdentifier.HasParent = true;

                // The exporter is looked up by the parent's runtime type, so each parent kind is
                // marked by its own exporter.
                context.GetExporterInstance(stateMachine.Type).MarkForExport(stateMachine, context);

                // Links this event under the state machine's "Events" list; the name must match
                // the parent's member or the link is lost on import.
                AddMarkedChildEntity(stateMachine, "Events", entityIdentifier, context);
            }
            // Checked independently of the state machine, so an event with both parents is
            // recorded as a child of both.
            EntityIdentifier stereoType = GetParentStereoTypeIdentifier(entity, context);
            if (stereoType != null)
            {
                entityIdentifier.HasParent = true;

                context.GetExporterInstance(stereoType.Type).MarkForExport(stereoType, context);

                // A stereotype parent lists the event under "StaticEvents", not "Events", so the
                // two parent kinds keep separate child lists.
                AddMarkedChildEntity(stereoType, "StaticEvents", entityIdentifier, context);
            }
        }

        /// <summary>
        /// Mark the children for inclusion in the export.
        /// Child classes references the parent class via a Parent reference or via a reference in the parent class that survives the export if a ReferenceAttribute is available.
        /// Otherwise referenceas to the parent is missing in the export. 
        /// These references are added into the list in the abstract base class.
        /// </summary>
        public override void MarkChildren(IEventTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(IEventTypeRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives a culture-independent text form, so the same id reads back the same
            // on any machine.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IEventTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IEventTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(IEventTypeRevision entity, RevisionExportContext context)
        {
            return entity.IEventTypeId;
        }

        public override string GetXmiId(IEventTypeRevision entity, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The XMI id joins the entity type name and its key, e.g. type "EventType" with key 42
            // gives "EventType_42"; it is unique only while keys are unique per type.
            return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IEventTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The type comes from the attribute on the revision class, so a revision class without
            // RevisionedEntityTypeAttribute cannot be typed here.
            RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes xmi:type as a qualified name, so the entities namespace must be declared on
            // an enclosing element for a prefix to resolve.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion Dependencies and Children

        #region Parent Identifiers

        private static EntityIdentifier GetParentStateMachineIdentifier(IEventTypeRevision entity, RevisionExportContext context)
        {
            IStateMachineRevision revisedEntity = entity.GetStateMachine(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }

        #endregion Parent Identifiers

        #region Get entities

        public override IEventTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var retEntity = base.GetEntity(entityIdentifier, context);
            // The revision point is stamped on every loaded entity so that later Get calls with
            // the export cache read the state at that point.
            retEntity.ContextRevisionPointId = context.ContextRevisionPointId;
            return retEntity;
        }
	
        private static EntityIdentifier GetParentStereoTypeIdentifier(IEventTypeRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision revisedEntity = entity.GetStereoType(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }

        #endregion Get entities

    }

}
