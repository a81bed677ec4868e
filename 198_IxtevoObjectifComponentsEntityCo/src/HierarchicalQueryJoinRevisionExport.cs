/*
 * Exports hierarchical query join revisions to XMI, where joins form a tree under a parent query
 * or a parent join. Value attributes carry navigation and type names, with two optional ones gated
 * by ExportProperty, and reference attributes point at the context stereotypes. Marking goes both
 * ways: MarkDependencies marks each parent and the referenced stereotypes and registers this join
 * under the parent's QueryJoins list, while MarkChildren goes down to the child joins.
 * WriteXmiObjectElements writes only the joins registered under QueryJoins, so marking has to run
 * before writing for any child to appear.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System.Xml;

    public class HierarchicalQueryJoinRevisionExport : EntityRevisionExportBase<HierarchicalQueryJoinRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(HierarchicalQueryJoinRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // NavigationProperty and EntityOrWrapperTypeFullName are written for every join; the
            // two properties below need both ExportProperty to allow that name in this context and
            // a non-null value, otherwise the attribute is left out entirely.
            writer.WriteAttributeString("NavigationProperty", entity.NavigationProperty);
            writer.WriteAttributeString("EntityOrWrapperTypeFullName", entity.EntityOrWrapperTypeFullName);
            if (this.ExportProperty("SourceArtifactPropertyName", context) && entity.SourceArtifactPropertyName != null)
            {
                writer.WriteAttributeString("SourceArtifactPropertyName", entity.SourceArtifactPropertyName);
            }

            if (this.ExportProperty("DerivedEntityOrWrapperTypeFullName", context) && entity.DerivedEntityOrWrapperTypeFullName != null)
            {
                writer.WriteAttributeString("DerivedEntityOrWrapperTypeFullName", entity.DerivedEntityOrWrapperTypeFullName);
            }
        }

        public override void WriteXmiReferenceAttributes(HierarchicalQueryJoinRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each stereotype reference is optional and written only when the cache returns a
            // stereotype, using the XMI id from the context's stereotype exporter.
            var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (contextStereoType != null)
            {
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
            }

            var derivedContextStereotype = entity.GetDerivedContextStereoType(context.RevisionExportCache);
            if (derivedContextStereotype != null)
            {
                writer.WriteAttributeString("DerivedContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(derivedContextStereotype, context));
            }
        }

        public override void WriteFileStreamReferences(HierarchicalQueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(HierarchicalQueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(HierarchicalQueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Children come from the QueryJoins list filled during marking, not from the entity
            // itself, and each one is written by the exporter registered for its runtime type.
            foreach (var entityInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryJoins", context))
            {
                var entityObject = context.GetExporterInstance(entityInstance.Type);
                entityObject.Write(entityInstance, "QueryJoins", writer, context);
            }
        }

        public override void MarkDependencies(HierarchicalQueryJoinRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // A join can hang off a parent query, a parent join, or both; each parent found is
            // marked and receives this join in its QueryJoins list, so with both present the join
            // is registered twice, once per parent. HasParent is set only when at least one parent
            // exists.
            var parentParentQueryIdentifier = GetParentParentQueryIdentifier(entity, context);
            if (parentParentQueryIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentParentQueryIdentifier.Type).MarkForExport(parentParentQueryIdentifier, context);
                this.AddMarkedChildEntity(parentParentQueryIdentifier, "QueryJoins", entityIdentifier, context);
            }

            var parentParentQueryJoinIdentifier = GetParentParentQueryJoinIdentifier(entity, context);
            if (parentParentQueryJoinIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentParentQueryJoinIdentifier.Type).MarkForExport(parentParentQueryJoinIdentifier, context);
                this.AddMarkedChildEntity(parentParentQueryJoinIdentifier, "QueryJoins", entityIdentifier, context);
            }

            // The stereotypes are only marked, not registered as children, since this class writes
            // them as reference attributes rather than nested elements.
            var associatedContextStereoTypeIdentifier = this.GetAssociatedContextStereoTypeIdentifier(entity, context);
            if(associatedContextStereoTypeIdentifier != null)
            { 
                context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);
            }

            var associatedDerivedContextStereoTypeIdentifier = this.GetAssociatedDerivedContextStereoTypeIdentifier(entity, context);
            if (associatedDerivedContextStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedDerivedContextStereoTypeIdentifier.Type).MarkForExport(associatedDerivedContextStereoTypeIdentifier, context);
            }
        }

        public override void MarkChildren(HierarchicalQueryJoinRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Each child join is passed to MarkForExportWithChildren on its own type's exporter
            // and registered under this join's QueryJoins, which is the list
            // WriteXmiObjectElements reads.
            foreach (var childEntityInstance in this.GetChildQueryJoinsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityInstance.Type).MarkForExportWithChildren(childEntityInstance, context);
                this.AddMarkedChildEntity(entityIdentifier, "QueryJoins", childEntityInstance, context);
            }
        }

        private IEnumerable<EntityIdentifier> GetChildQueryJoinsIdentifiers(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every join, so all joins from the cache are kept; the
            // identifiers are copied into a Collection, so the result is not re-evaluated on each
            // enumeration.
            Func<HierarchicalQueryJoinRevision, bool> predicate = childEntityInstance => true;

            var elementsIds = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var elem in entity.GetQueryJoins(context.RevisionExportCache).Where(predicate))
            {
                var id = new EntityIdentifier(elem.GetType(), EntityManager.GetIdentifier(elem, context));
                elementsIds.Add(id);
            }

            return elementsIds;
        }

        public override string GetUuid(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are returned in XmlConvert's XML Schema text form.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        static private EntityIdentifier GetParentParentQueryIdentifier(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // Null when the join has no parent query; MarkDependencies checks for null before
            // using the result.
            var item = entity.GetParentQuery(context.RevisionExportCache);
            if (item != null)
            {
                return new EntityIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context));
            }
            return null;
        }

        public override string GetCuid(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        static private EntityIdentifier GetParentParentQueryJoinIdentifier(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // Same pattern for the parent join; a join whose parent is only a query gets null
            // here.
            var item = entity.GetParentQueryJoin(context.RevisionExportCache);
            if (item != null)
            {
                return new EntityIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context));
            }
            return null;
        }

        public override object GetEntityIdentifier(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // This id becomes the suffix of the XMI id built in GetXmiId.
            return entity.HierarchicalQueryJoinId;
        }

        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // Returns null when there is no context stereotype, and MarkDependencies then skips
            // it.
            var stereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (stereoType == null)
            {
                return null;
            }

            return new EntityIdentifier(stereoType.GetType(),
                EntityManager.GetIdentifier(stereoType, context));
        }

        public override string GetXmiId(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // The prefix is the entity type from RevisionedEntityTypeAttribute, so a join with
            // identifier 12 under an entity type named J gets the id J_12.
            var revisionedAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedAttr.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(HierarchicalQueryJoinRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Emits the type attribute in the XMI namespace, qualified by
            // context.EntitiesNamespace and named after the same attribute-provided entity type.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedAttr.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override HierarchicalQueryJoinRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Each entity loaded by the base class is given the export's ContextRevisionPointId
            // before it is returned.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        private EntityIdentifier GetAssociatedDerivedContextStereoTypeIdentifier(HierarchicalQueryJoinRevision entity, RevisionExportContext context)
        {
            // Mirrors GetAssociatedContextStereoTypeIdentifier for the derived stereotype,
            // returning null when none is set.
            var stereoType = entity.GetDerivedContextStereoType(context.RevisionExportCache);
            if (stereoType == null)
            {
                return null;
            }

            return new EntityIdentifier(stereoType.GetType(),
                EntityManager.GetIdentifier(stereoType, context));
        }
    }
}
