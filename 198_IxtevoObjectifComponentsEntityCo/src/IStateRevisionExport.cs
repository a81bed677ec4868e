/*
 * Exports a state revision to XMI by handing the attributes, references, file streams, identifiers
 * and marking shared with other state elements to the context's
 * IStateElementRevisionExportInstance. It then adds the parts specific to this state type: the
 * Icon, Note and Position attributes, and the child actions. Export runs in two passes.
 * MarkChildren records each action under the "Actions" role. WriteXmiObjectElements later reads
 * those records back to write the action elements. GetEntity puts the context's revision point on
 * every revision this exporter loads.
 */
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IStateRevisionExport : EntityRevisionExportBase<IStateRevision, RevisionExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(IStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared state element attributes are written first, so they come before Icon,
            // Note and Position on the element.
            context.IStateElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Icon is written only when the context allows the property and the entity has icon
            // bytes; a null icon leaves the attribute out entirely.
            if (ExportProperty(@"Icon", context) && entity.Icon != null)
            {
                // XML attributes hold only text, so the raw icon bytes are stored as a Base64
                // string.
                writer.WriteAttributeString(@"Icon", System.Convert.ToBase64String(entity.Icon));
            }

            if (ExportProperty(@"Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString(@"Note", entity.Note);
            }

            // Position has no ExportProperty check and no null check, so it is written on every
            // export. XmlConvert gives a culture-independent number format.
            writer.WriteAttributeString(@"Position", System.Xml.XmlConvert.ToString(entity.Position));
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(IStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(IStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteFileStreams(IStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteXmiObjectElements(IStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // ACTIONS
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, @"Actions", context))
            {
                // Each action is written by the exporter registered for its own runtime type, so
                // different kinds of action each get their own serializer.
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, @"Actions", writer, context);
            }
        }

        /// <inheritdoc />
        public override void MarkDependencies(IStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <inheritdoc />
        public override void MarkChildren(IStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            // ACTIONS
            foreach (var childIdentifier in GetChildActionsIdentifiers(entity, context))
            {
                // Each action is marked together with its own children before it is recorded under
                // this state, so the whole action subtree is included in the export.
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, @"Actions", childIdentifier, context);
            }
        }

        /// <inheritdoc />
        public override string GetUuid(IStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <inheritdoc />
        public override string GetOuid(IStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <inheritdoc />
        public override string GetCuid(IStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <inheritdoc />
        public override object GetEntityIdentifier(IStateRevision entity, RevisionExportContext context)
        {
            // The XMI id and the marking records use IStateId as this entity's key.
            return entity.IStateId;
        }

        /// <inheritdoc />
        public override string GetXmiId(IStateRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The id joins the entity type name from the revision's attribute and the IStateId.
            // For example, type name Foo and id 7 give "Foo_7".
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Builds an identifier for every action of the state, using the revision export cache, and
        /// pairs each action's runtime type with its manager identifier.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildActionsIdentifiers(IStateRevision entity, RevisionExportContext context)
        {
            // This condition accepts every action, so the Where keeps every action that GetActions
            // returns.
            System.Func<IStateMachineActionRevision, bool> childEntityCondition = childEntityInstance => true;
            var ecoll = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetActions(context.RevisionExportCache).Where(childEntityCondition))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                ecoll.Add(childEntityIdentifier);
            }
            return ecoll;
        }

        /// <inheritdoc />
        public override void WriteTypeAttribute(IStateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var xsiNamespace = @"http://www.omg.org/XMI";

            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes a "type" attribute in the XMI namespace whose value is the entity type name,
            // qualified by the context's entities namespace.
            xmlWriter.WriteStartAttribute("type", xsiNamespace);
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <inheritdoc />
        public override IStateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IStateRevision result = base.GetEntity(entityIdentifier, context);
            // The revision loaded by the base class is changed in place to carry the context's
            // revision point, so callers always get an entity tied to the current export context.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }

        /// <inheritdoc />
        public override void MarkAdditionalDependencies(IStateRevision entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            // Extra dependencies are marked only for revision compare exports; other export types
            // add nothing here.
            if (context.ExportType == ExportType.RevisionCompare)
            {
                // Only elements that are diagram nodes are marked, and with MarkForExport rather
                // than MarkForExportWithChildren, so their children are not pulled in.
                foreach (IAbstractDiagramNodeRevision node in entity.DiagramElements.OfType<IAbstractDiagramNodeRevision>())
                {
                    EntityIdentifier nodeIdentifier = new EntityIdentifier(node.GetType(), EntityManager.GetIdentifier(node, context));
                    context.GetExporterInstance(nodeIdentifier.Type).MarkForExport(nodeIdentifier, context);
                }
            }
        }
    }
}
