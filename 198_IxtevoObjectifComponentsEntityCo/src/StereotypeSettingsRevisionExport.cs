/*
 * Exports stereotype settings revisions to XMI, together with the description templates they own.
 * Value output is a single optional Color attribute, and the reference output is the stereotype's
 * XMI id. Marking runs in both directions: MarkDependencies marks the optional organization and
 * project parents and registers this entity under each as a "StereotypeSettings" child. It also
 * marks the stereotype. MarkChildren marks every description template from the cache and registers
 * each under "DescriptionTemplates". WriteXmiObjectElements then writes each child registered
 * under "DescriptionTemplates", whether it was registered here or by the template exporter's own
 * MarkDependencies. All related entities come from context.RevisionExportCache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class StereotypeSettingsRevisionExport : EntityRevisionExportBase<StereotypeSettingsRevision, RevisionExportContext>
    {
        /// <summary>
        /// Color is written only when ExportProperty allows that property and the nullable Color
        /// holds a value, so a missing color leaves no attribute rather than an empty one.
        /// </summary>
        public override void WriteXmiValueAttributes(StereotypeSettingsRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            if (ExportProperty("Color", context))
            {
                if (entity.Color != null)
                {
                    writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color.Value));
                }
            }
        }

        /// <summary>
        /// The StereoType attribute is skipped when the cache has no stereotype; otherwise its
        /// value is the id produced by context.IStereoTypeRevisionExportInstance.
        /// </summary>
        public override void WriteXmiReferenceAttributes(StereotypeSettingsRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            IStereoTypeRevision stereoType = entity.GetStereoType(context.RevisionExportCache);
            if (stereoType != null)
            {
                writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(stereoType, context));
            }
        }

        public override void WriteFileStreamReferences(StereotypeSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(StereotypeSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes each description template marked under this entity, choosing the exporter by the
        /// child's runtime type and passing "DescriptionTemplates" as the role; if nothing was
        /// marked under that role, nothing is written.
        /// </summary>
        public override void WriteXmiObjectElements(StereotypeSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "DescriptionTemplates", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "DescriptionTemplates", writer, context);
            }
        }

        /// <summary>
        /// Organization and project are checked separately, so a settings revision with both gets
        /// registered as a child of each, and HasParent is set if either one exists.
        /// </summary>
        public override void MarkDependencies(StereotypeSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentOrganization = GetParentOrganizationIdentifier(entity, context);
            if (parentOrganization != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentOrganization.Type).MarkForExport(parentOrganization, context);
                AddMarkedChildEntity(parentOrganization, "StereotypeSettings", entityIdentifier, context);
            }
            EntityIdentifier parentProject = GetParentProjectIdentifier(entity, context);
            if (parentProject != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProject.Type).MarkForExport(parentProject, context);
                AddMarkedChildEntity(parentProject, "StereotypeSettings", entityIdentifier, context);
            }
            // Like the parents, the stereotype is marked only when it is present in the export
            // cache.
            var associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            if (associatedStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
            }
        }

        /// <summary>
        /// The identifiers are copied into a list before marking, so the loop runs over a fixed set
        /// of children.
        /// </summary>
        public override void MarkChildren(StereotypeSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var childDescriptionTemplatesIdentifiers = GetChildDescriptionTemplatesIdentifiers(entity, context).ToList();
            foreach (EntityIdentifier item in childDescriptionTemplatesIdentifiers)
            {
                // Each template is marked together with its own children and then registered under
                // this entity's "DescriptionTemplates" role, which WriteXmiObjectElements reads.
                context.GetExporterInstance(item.Type).MarkForExportWithChildren(item, context);
                AddMarkedChildEntity(entityIdentifier, "DescriptionTemplates", item, context);
            }
        }

        /// <summary>
        /// The filter accepts every template, so every description template returned by the cache
        /// yields an identifier; if there are none, the result is an empty collection.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildDescriptionTemplatesIdentifiers(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            Func<StereotypeDescriptionTemplateRevision, bool> childMarkFilter = childEntityInstance => { return true; };

            var identifiers = new Collection<EntityIdentifier>();
            IEnumerable<StereotypeDescriptionTemplateRevision> list = entity.GetDescriptionTemplates(context.RevisionExportCache).Where(childMarkFilter);
            foreach (StereotypeDescriptionTemplateRevision item in list)
            {
                // Pairs the template's runtime type with its EntityManager identifier, and
                // GetExporterInstance later uses that type to choose the exporter.
                var identifier = new EntityIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context));
                identifiers.Add(identifier);
            }
            return identifiers;
        }

        /// <summary>
        /// The three id getters convert Uuid, Ouid and Cuid with XmlConvert so they are written in
        /// XML form.
        /// </summary>
        public override string GetUuid(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the organization's identifier, or null when the cache has no organization, which
        /// tells MarkDependencies to skip that parent.
        /// </summary>
        private static EntityIdentifier GetParentOrganizationIdentifier(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            OrganizationRevision parent = entity.GetOrganization(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        /// <summary>
        /// Supplies StereotypeSettingsId as the suffix of the XMI id.
        /// </summary>
        public override object GetEntityIdentifier(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            return entity.StereotypeSettingsId;
        }

        /// <summary>
        /// Same pattern as the organization lookup, for the optional owning project.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            ProjectRevision parent = entity.GetProject(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        /// <summary>
        /// Combines the entity type name from the attribute with the identifier; for example a type
        /// name Node and identifier 3 give "Node_3".
        /// </summary>
        public override string GetXmiId(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", att.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Returns the stereotype's identifier typed by its runtime class, since stereotypes are
        /// seen only through the IStereoTypeRevision interface; it returns null when the cache has
        /// none.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereotypeSettingsRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision type = entity.GetStereoType(context.RevisionExportCache);
            if (type == null)
            {
                return null;
            }
            return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
        }

        /// <summary>
        /// Writes the XMI type attribute qualified by context.EntitiesNamespace, the same way as
        /// the other revision exporters.
        /// </summary>
        public override void WriteTypeAttribute(StereotypeSettingsRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(att.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// After the base class loads the revision, ContextRevisionPointId is set from the context
        /// before it is returned.
        /// </summary>
        public override StereotypeSettingsRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            StereotypeSettingsRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
