/*
 * Writes an activity port revision as XMI, passing most work to the shared exporter in
 * context.IDependsRelationshipRevisionExportInstance. That shared exporter also supplies the
 * port's Uuid, Ouid and Cuid. The port adds its own IsInput attribute and nests its accepted port
 * states. MarkChildren marks every accepted state with its own children and registers each one
 * under "AcceptedActivityPortStates". WriteXmiObjectElements then writes only the registered
 * states, so marking must happen before writing for the states to show up. The XMI id joins the
 * revisioned entity type name and ActivityPortId.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    ///<summary>
    ///  Responsible for exporting  <see name = "ActivityPortRevision"/> to XMI format
    ///</summary>
    public class ActivityPortRevisionExport: EntityRevisionExportBase<ActivityPortRevision, RevisionExportContext>
    {

        #region Value attributes

        ///<inheritdoc/>
        public override void WriteXmiValueAttributes(ActivityPortRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared relationship attributes come first. IsInput is written after them as
            // "true" or "false".
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("IsInput", XmlConvert.ToString(entity.IsInput));
        }

        #endregion

        #region Reference attributes

        ///<inheritdoc/>
        public override void WriteXmiReferenceAttributes(ActivityPortRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The port has no reference attributes of its own, so all of them come from the shared
            // exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        #endregion
        #region FileStream references

        ///<inheritdoc/>
        public override void WriteFileStreamReferences(ActivityPortRevision entity
            , EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The port has no file streams of its own, so it passes the call straight to the
            // shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity,entityIdentifier, writer, context);
        }

        #endregion
        #region FileStreams

        ///<inheritdoc/>
        public override void WriteFileStreams(ActivityPortRevision entity
            , EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity,entityIdentifier, writer, context);
        }

        #endregion
        #region XmiObject

        ///<inheritdoc/>
        public override void WriteXmiObjectElements(ActivityPortRevision entity
            , EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Shared elements are written before the nested states, which fixes their order in the
            // output.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity,entityIdentifier, writer, context);
            // Write all relevant child entities
            // (those -and only those- which have been marked for export)
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "AcceptedActivityPortStates", context))
            {
                // Each state is written by the exporter for its runtime type, inside an element
                // named "AcceptedActivityPortStates".
                context.GetExporterInstance(identifier.Type).Write(identifier, "AcceptedActivityPortStates", writer, context);
            }
        }

        #endregion
        #region Marking

        ///<inheritdoc/>
        public override void MarkDependencies(ActivityPortRevision entity
            , EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The port adds no dependencies beyond the shared relationship ones.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity,entityIdentifier, context);
        }

        ///<inheritdoc/>
        public override void MarkChildren(ActivityPortRevision entity
            , EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Shared children are marked first. Then each accepted state is marked with its own
            // descendants and registered, so WriteXmiObjectElements can find it.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity,entityIdentifier, context);
                        foreach (var childEntityIdentifier in GetChildAcceptedActivityPortStatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .MarkForExportWithChildren(childEntityIdentifier, context);

                AddMarkedChildEntity( entityIdentifier, "AcceptedActivityPortStates", childEntityIdentifier, context);
            }
        }

        #endregion        

        #region Entity identity

        ///<inheritdoc/>
        public override string GetUuid(ActivityPortRevision entity, RevisionExportContext context)
        {
            // The port uses the same identity strings as its shared relationship part.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        ///<inheritdoc/>
        public override string GetOuid(ActivityPortRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        ///<inheritdoc/>
        public override string GetCuid(ActivityPortRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        ///<inheritdoc/>
        public override object GetEntityIdentifier(ActivityPortRevision entity, RevisionExportContext context)
        {
            // This key is the suffix of the XMI id; the identity strings come from the shared
            // exporter instead.
            return entity.ActivityPortId;
        }

        ///<inheritdoc/>
        public override string GetXmiId(ActivityPortRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This uses the same pattern as the cost exporter. For example, type ActivityPort with
            // id 7 gives "ActivityPort_7".
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        ///<inheritdoc/>
        public override void WriteTypeAttribute(ActivityPortRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes an xmi:type attribute naming the revisioned entity type in the entities
            // namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Helper methods

        /// <inheritdoc />
        public override ActivityPortRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The context's revision point is set on the loaded port before it is returned.
            var activityPortRevision = base.GetEntity(entityIdentifier, context);
            activityPortRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return activityPortRevision;
        }

                ///<summary>
        ///  Get identifiers of child <see name = "AcceptedActivityPortStateRevision"/> of <see name = "ActivityPortRevision"/>
        ///</summary>
        private IEnumerable<EntityIdentifier> GetChildAcceptedActivityPortStatesIdentifiers(ActivityPortRevision entity,
            RevisionExportContext context)
        {
            // The predicate accepts every child, so all accepted states in the cache are included.
            Func<AcceptedActivityPortStateRevision, bool> isChildRelevant = delegate (AcceptedActivityPortStateRevision childEntityInstance)
            {
                return true;
            };
            
            // The identifiers are collected into a new collection, so callers iterate a fixed
            // list; it is empty when the port has no accepted states.
            var identifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetAcceptedActivityPortStates(context.RevisionExportCache).Where(isChildRelevant))
            {
                // The runtime type later selects the exporter used to mark and write the child.
                var identifier = new EntityIdentifier(childEntityInstance.GetType()
                    ,EntityManager.GetIdentifier(childEntityInstance, context ));

                identifiers.Add(identifier);
            }
            return identifiers;
        }

        #endregion

    }
}
