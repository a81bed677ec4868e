/*
 * Exports a static property revision, writing five value attributes (a name, a string value and
 * three flags) and no references, file streams or object elements. Its parent, a stereotype
 * revision resolved from the export cache, is marked for export and receives this property in its
 * StaticProperties child collection. MarkChildren is empty, so no entity is marked beneath a
 * property. Ids come from the entity's own fields, and GetXmiId joins the entity type name with
 * StaticPropertyId.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class StaticPropertyRevisionExport : EntityRevisionExportBase<StaticPropertyRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(StaticPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name and ValueAsString are written as they stand, with no ExportProperty check and
            // no null test.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
            // The three flags are booleans, rendered by XmlConvert as lowercase true or false.
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
            writer.WriteAttributeString("IsBuildIn", XmlConvert.ToString(entity.IsBuildIn));
            writer.WriteAttributeString("IsFormat", XmlConvert.ToString(entity.IsFormat));
        }

        public override void WriteXmiReferenceAttributes(StaticPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(StaticPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(StaticPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(StaticPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(StaticPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentParentIdentifier = GetParentParentIdentifier(entity, context);
            // The property's identifier is flagged as having a parent before the parent is marked
            // and the child is registered.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentParentIdentifier.Type).MarkForExport(parentParentIdentifier, context);
            // Adds this property to the parent's StaticProperties collection, which is how the
            // parent's marked children come to include it.
            this.AddMarkedChildEntity(parentParentIdentifier, "StaticProperties", entityIdentifier, context);
        }

        public override void MarkChildren(StaticPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(StaticPropertyRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives the stored value's XML text form, as it does for Ouid and Cuid.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(StaticPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(StaticPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(StaticPropertyRevision entity, RevisionExportContext context)
        {
            return entity.StaticPropertyId;
        }

        public override string GetXmiId(StaticPropertyRevision entity, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Worked example: an entity type named Foo with StaticPropertyId 3 gives Foo_3.
            return string.Format("{0}_{1}", revisionAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(StaticPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute sits in the OMG XMI namespace, and its value is qualified by the
            // writer's prefix for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentParentIdentifier(StaticPropertyRevision entity, RevisionExportContext context)
        {
            // The parent is typed IStereoTypeRevision, and its runtime type selects the exporter
            // marked in MarkDependencies. Null is returned when it does not resolve.
            IStereoTypeRevision parent = entity.GetParent(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }

        public override StaticPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            StaticPropertyRevision revision = base.GetEntity(entityIdentifier, context);
            // The loaded revision is stamped with the context's ContextRevisionPointId before it
            // is returned.
            revision.ContextRevisionPointId = context.ContextRevisionPointId;
            return revision;
        }
    }
}
