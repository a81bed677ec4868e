/*
 * Exports one revision of a model activity group element reference as an XMI object. Almost every
 * step is passed to the element exporter held by the RevisionExportContext; this class adds only
 * the links to an activity element and an activity group. The reference attributes write those two
 * targets as XMI ids, and MarkDependencies queues the same two targets for export, both looked up
 * through context.RevisionExportCache. The XMI id and type attribute come from the revisioned
 * entity type attribute on the runtime type plus ModelActivityGroupElementReferenceId.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;
    using System.Xml.XPath;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    public class ModelActivityGroupElementReferenceRevisionExport : EntityRevisionExportBase<ModelActivityGroupElementReferenceRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ModelActivityGroupElementReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ModelActivityGroupElementReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The inherited element references are written first, so the two link attributes
            // follow them on the same element.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            
            // Each target is looked up in the revision cache and turned into an XMI id by the
            // exporter for that target's declared type, so the value matches the id that exporter
            // gives the target's own element.
            writer.WriteAttributeString("ModelActivityElement", context.ModelActivityElementRevisionExportInstance.GetXmiId(entity.GetModelActivityElement(context.RevisionExportCache), context));
            writer.WriteAttributeString("ModelActivityGroup", context.AbstractModelActivityGroupRevisionExportInstance.GetXmiId(entity.GetModelActivityGroup(context.RevisionExportCache), context));
        }


        public override void WriteFileStreamReferences(ModelActivityGroupElementReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ModelActivityGroupElementReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ModelActivityGroupElementReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ModelActivityGroupElementReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The inherited dependencies are queued before this entity's own two links.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier modelActivityElementIdentifier = GetAssociatedModelActivityElementIdentifier(entity, context);
            // The exporter is chosen by the identifier's Type, which is the associated revision's
            // runtime type, so a subclass of the declared target type is marked by its own
            // exporter.
            context.GetExporterInstance(modelActivityElementIdentifier.Type).MarkForExport(modelActivityElementIdentifier, context);
            EntityIdentifier modelActivityGroupIdentifier = GetAssociatedModelActivityGroupIdentifier(entity, context);
            context.GetExporterInstance(modelActivityGroupIdentifier.Type).MarkForExport(modelActivityGroupIdentifier, context);
        }

        public override void MarkChildren(ModelActivityGroupElementReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
        {
            // This value is the suffix that GetXmiId appends after the type name.
            return entity.ModelActivityGroupElementReferenceId;
        }

        public override string GetXmiId(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
        {
            // The name comes from the revisioned entity type attribute on the runtime type. For
            // example, an entity type named ModelActivityGroupElementReference with identifier 12
            // gives "ModelActivityGroupElementReference_12".
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ModelActivityGroupElementReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is placed in the XMI namespace, and its value is the entity type
            // name qualified by the prefix the writer has bound to context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

    				/// <summary>
    				/// Builds an identifier from the linked activity element's runtime type and the
    				/// identifier EntityManager reports for it, or returns null when the cache
    				/// gives no linked revision.
    				/// </summary>
    				private EntityIdentifier GetAssociatedModelActivityElementIdentifier(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
				{
					ModelActivityElementRevision associatedEntity = entity.GetModelActivityElement(context.RevisionExportCache);
					if (associatedEntity != null)
					{
						return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
					}
					return null;
				}
			
        public override ModelActivityGroupElementReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // The base loads the revision, and its revision point is then overwritten with the
            // context's, so the returned object carries the point this export reads at.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    				/// <summary>
    				/// Follows the same steps as the activity element helper, but for the group
    				/// link typed as AbstractModelActivityGroupRevision, so the identifier's Type
    				/// is the concrete group subclass.
    				/// </summary>
    				private EntityIdentifier GetAssociatedModelActivityGroupIdentifier(ModelActivityGroupElementReferenceRevision entity, RevisionExportContext context)
				{
					AbstractModelActivityGroupRevision associatedEntity = entity.GetModelActivityGroup(context.RevisionExportCache);
					if (associatedEntity != null)
					{
						return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
					}
					return null;
				}
			
    }
}
