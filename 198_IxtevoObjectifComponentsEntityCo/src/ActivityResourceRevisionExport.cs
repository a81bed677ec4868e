/*
 * Serializes one activity resource revision into an XMI element by layering its own output over
 * that of a shared element exporter held on the context. Most overrides first pass their arguments
 * to context.IElementRevisionExportInstance. For the stream, child and uuid/ouid/cuid members,
 * that shared call is the whole body. Four associations (project group, project user, resource
 * request, project) are resolved through context.RevisionExportCache twice: once to write
 * reference attributes and once in MarkDependencies to queue each target for export. Because both
 * passes use the same lookups, a reference attribute is written for exactly the associations whose
 * targets get marked.
 */
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ActivityResourceRevisionExport : EntityRevisionExportBase<ActivityResourceRevision, RevisionExportContext>
    {
        /// <summary>
        /// The shared element exporter writes its attributes first, then this method writes nine of
        /// its own. Their names must stay distinct from the shared ones, since an XML element
        /// cannot carry the same attribute twice. Numeric values go through XmlConvert, so the text
        /// is culture-invariant; unit enums go through the context's XmlEnumConvert. As with any
        /// XmlWriter attribute call, this must run while the element's start tag is still open,
        /// before child content is written.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityResourceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.PlannedWorkingTimeUnit));
            writer.WriteAttributeString("PlannedWorkingTime", XmlConvert.ToString(entity.PlannedWorkingTime));
            writer.WriteAttributeString("TotalPlannedWorkingTime", XmlConvert.ToString(entity.TotalPlannedWorkingTime));
            writer.WriteAttributeString("RemainingWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.RemainingWorkingTimeUnit));
            writer.WriteAttributeString("RemainingWorkingTime", XmlConvert.ToString(entity.RemainingWorkingTime));
            writer.WriteAttributeString("PlannedWorkingTimeOnFirstDay", XmlConvert.ToString(entity.PlannedWorkingTimeOnFirstDay));
            writer.WriteAttributeString("PlannedWorkingTimeOnLastDay", XmlConvert.ToString(entity.PlannedWorkingTimeOnLastDay));
            writer.WriteAttributeString("TotalInternalPersonalPlannedCosts", XmlConvert.ToString(entity.TotalInternalPersonalPlannedCosts));
            writer.WriteAttributeString("TotalExternalPersonalPlannedCosts", XmlConvert.ToString(entity.TotalExternalPersonalPlannedCosts));
            
        }

        /// <summary>
        /// Each association is looked up in the export cache and written as the XMI id built by the
        /// exporter for the target's type, not by this class. A null lookup omits the attribute
        /// entirely rather than writing an empty reference.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ActivityResourceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            var associatedProjectGroup = entity.GetProjectGroup(context.RevisionExportCache);
            if (associatedProjectGroup != null)
            {
                writer.WriteAttributeString("ProjectGroup", context.ProjectGroupRevisionExportInstance.GetXmiId(associatedProjectGroup, context));
            }
            var associatedProjectUser = entity.GetProjectUser(context.RevisionExportCache);
            if (associatedProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser", context.ProjectUserRevisionExportInstance.GetXmiId(associatedProjectUser, context));
            }
            var associatedResourceRequest = entity.GetResourceRequest(context.RevisionExportCache);
            if (associatedResourceRequest != null)
            {
                writer.WriteAttributeString("ResourceRequest", context.ResourceRequestRevisionExportInstance.GetXmiId(associatedResourceRequest, context));
            }
            var associatedProject = entity.GetProject(context.RevisionExportCache);
            if (associatedProject != null)
            {
                writer.WriteAttributeString("Project", context.ProjectRevisionExportInstance.GetXmiId(associatedProject, context));
            }
        }

        public override void WriteFileStreamReferences(ActivityResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences( entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ActivityResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ActivityResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mirrors WriteXmiReferenceAttributes. The same four lookups become EntityIdentifiers,
        /// each passed to the exporter the context returns for its runtime type. If a reference
        /// attribute is added above without marking its target here, that reference may point at an
        /// entity absent from the output.
        /// </summary>
        public override void MarkDependencies(ActivityResourceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var projectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
            if (projectGroupIdentifier != null)
            {
                context.GetExporterInstance(projectGroupIdentifier.Type).MarkForExport(projectGroupIdentifier, context);
            }
            var projectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            if (projectUserIdentifier != null)
            {
                context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            }
            var resourceRequestIdentifier = GetAssociatedResourceRequestIdentifier(entity, context);
            if (resourceRequestIdentifier != null)
            {
                context.GetExporterInstance(resourceRequestIdentifier.Type).MarkForExport(resourceRequestIdentifier, context);
            }
            var projectIdentifier = GetAssociatedProjectIdentifier(entity, context);
            if (projectIdentifier != null)
            {
                context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
            }
        }

        public override void MarkChildren(ActivityResourceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ActivityResourceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ActivityResourceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ActivityResourceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returned boxed as object. GetXmiId formats it with string.Format, so its ToString text
        /// becomes part of the id.
        /// </summary>
        public override object GetEntityIdentifier(ActivityResourceRevision entity, RevisionExportContext context)
        {
            return entity.ActivityResourceId;
        }

        /// <summary>
        /// Joins the entity type name, taken from the RevisionedEntityTypeAttribute of the
        /// revision's runtime class, with the identifier. For example, type name Foo and identifier
        /// 42 give "Foo_42". The runtime type is passed rather than the generic parameter, so for a
        /// derived class the lookup starts at that class.
        /// </summary>
        public override string GetXmiId(ActivityResourceRevision entity, RevisionExportContext context)
        {
            var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute in the OMG XMI namespace. Its value is a qualified name
        /// pairing the same entity type name with context.EntitiesNamespace, and the writer
        /// supplies the prefix bound to that namespace.
        /// </summary>
        public override void WriteTypeAttribute(ActivityResourceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns null when no project group resolves, which lets MarkDependencies skip it.
        /// Otherwise the identifier pairs the target's runtime type, which selects its exporter,
        /// with the id EntityManager computes for it.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectGroupIdentifier(ActivityResourceRevision entity, RevisionExportContext context)
        {
            var projectGroupEntity = entity.GetProjectGroup(context.RevisionExportCache);
            return projectGroupEntity != null ? new EntityIdentifier(projectGroupEntity.GetType(), EntityManager.GetIdentifier(projectGroupEntity, context)) : null;
        }

        /// <summary>
        /// Every entity loaded by the base is stamped with the context's revision point before it
        /// is returned, replacing whatever value the base left on it.
        /// </summary>
        public override ActivityResourceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Same shape as the project group lookup, applied to the project user association.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityResourceRevision entity, RevisionExportContext context)
        {
            var projectUserEntity = entity.GetProjectUser(context.RevisionExportCache);
            return projectUserEntity != null ? new EntityIdentifier(projectUserEntity.GetType(), EntityManager.GetIdentifier(projectUserEntity, context)) : null;
        }

        /// <summary>
        /// Same shape as the project group lookup, applied to the resource request association.
        /// </summary>
        private EntityIdentifier GetAssociatedResourceRequestIdentifier(ActivityResourceRevision entity, RevisionExportContext context)
        {
            var resourceRequestEntity = entity.GetResourceRequest(context.RevisionExportCache);
            return resourceRequestEntity != null ? new EntityIdentifier(resourceRequestEntity.GetType(), EntityManager.GetIdentifier(resourceRequestEntity, context)) : null;
        }

        /// <summary>
        /// Same shape as the project group lookup, applied to the project association.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectIdentifier(ActivityResourceRevision entity, RevisionExportContext context)
        {
            var projectEntity = entity.GetProject(context.RevisionExportCache);
            return projectEntity != null ? new EntityIdentifier(projectEntity.GetType(), EntityManager.GetIdentifier(projectEntity, context)) : null;
        }

    }
}
