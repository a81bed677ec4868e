namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// XMI export mapping for the entity ViewGroupRevision
    /// </summary>
    public class ViewGroupRevisionExport : EntityRevisionExportBase<ViewGroupRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write the XMI value attributes of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="writer">the xml writer</param>
        /// <param name="context">current export context</param>
        public override void WriteXmiValueAttributes(ViewGroupRevision entity, XmlWriter writer, RevisionExportContext context)
        {
              // The base element attributes are written first. The view-group attributes follow on
              // the same element, and their names must not collide with the base ones.
              context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
              // XmlConvert gives culture-invariant text, so the values read back the same on any
              // machine locale.
              writer.WriteAttributeString("BackColor", XmlConvert.ToString(entity.BackColor));
              writer.WriteAttributeString("ForeColor", XmlConvert.ToString(entity.ForeColor));
              writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
              writer.WriteAttributeString("IconSize", XmlConvert.ToString(entity.IconSize));
              writer.WriteAttributeString("IsTemplate", XmlConvert.ToString(entity.IsTemplate));
              writer.WriteAttributeString("CreateForNewProjectUsers", XmlConvert.ToString(entity.CreateForNewProjectUsers));
        }

        /// <summary>
        /// Write the XMI reference attributes of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="writer">the xml writer</param>
        /// <param name="context">current export context</param>
        public override void WriteXmiReferenceAttributes(ViewGroupRevision entity, XmlWriter writer, RevisionExportContext context)
        {
              context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The organisation is looked up through the export cache. The attribute is omitted
            // rather than written empty when the user has no organisation.
            OrganizationRevision relatedOrganizationRevision = entity.GetUserOrganization(context.RevisionExportCache);
            if (relatedOrganizationRevision != null)
            {
                // The reference uses the organisation exporter's XMI id. That organisation is
                // marked for export in MarkDependencies, so the reference resolves inside the same
                // file.
                writer.WriteAttributeString("UserOrganization", context.OrganizationRevisionExportInstance.GetXmiId(relatedOrganizationRevision, context));
            }
        }

        /// <summary>
        /// Write the referenced file streams of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="entityIdentifier">the entity identifier</param>
        /// <param name="writer">the xml writer</param>
        /// <param name="context">current export context</param>
        public override void WriteFileStreamReferences(ViewGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
              context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write the referenced file streams of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="entityIdentifier">the entity identifier</param>
        /// <param name="writer">the xml writer</param>
        /// <param name="context">current export context</param>
        public override void WriteFileStreams(ViewGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
              context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write the XMI object elements of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="entityIdentifier">the entity identifier</param>
        /// <param name="writer">the xml writer</param>
        /// <param name="context">current export context</param>
        public override void WriteXmiObjectElements(ViewGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
              context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children recorded by MarkChildren under this key are written here. If marking
            // has not run for this entity, nothing is nested beneath it.
            foreach (var markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupProjectGroups", context))
            {
                // Each child is written by the exporter registered for its runtime type, not by
                // this class, so subtypes of the child revision get their own mapping.
                context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, "ViewGroupProjectGroups", writer, context);
            }
        }

        /// <summary>
        /// Mark the direct dependencies of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="entityIdentifier">the entity identifier</param>
        /// <param name="context">current export context</param>
        public override void MarkDependencies(ViewGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
              // Base element dependencies are marked before the view group's own.
              context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // This uses the same lookup as WriteXmiReferenceAttributes. The organisation marked
            // here and the one referenced there are therefore the same, and a null result skips
            // both.
            var userOrganizationReferenceIdentifier = GetAssociatedUserOrganizationIdentifier(entity, context);
            if (userOrganizationReferenceIdentifier != null)
            {
               context.GetExporterInstance(userOrganizationReferenceIdentifier.Type).MarkForExport(userOrganizationReferenceIdentifier, context);
            }
        }
        /// <summary>
        /// Mark the children of the entity
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="entityIdentifier">the entity identifier</param>
        /// <param name="context">current export context</param>
        public override void MarkChildren(ViewGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
              // Base element children are marked before the project-group children.
              context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            // Each child is marked together with its own children and recorded under
            // "ViewGroupProjectGroups". WriteXmiObjectElements later reads that same key, so the
            // two names must stay identical or the children are marked but never written.
            foreach (var childEntityIdentifier in this.GetChildViewGroupProjectGroupsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ViewGroupProjectGroups", childEntityIdentifier, context);
            }
            
        }

        /// <summary>
        /// Get the entity Uuid
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="context">current export context</param>
        /// <returns>the Uuid</returns>
        public override string GetUuid(ViewGroupRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Get the entity Ouid
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="context">current export context</param>
        /// <returns>the Ouid</returns>
        public override string GetOuid(ViewGroupRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Get the entity CUid
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="context">current export context</param>
        /// <returns>the CUid</returns>
        public override string GetCuid(ViewGroupRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        /// <summary>
        /// Get the Id of the given entity instance
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="context">the context</param>
        /// <returns>the Id</returns>
        public override object GetEntityIdentifier(ViewGroupRevision entity, RevisionExportContext context)
        {
            // ViewGroupId is the identifier rather than a revision key, so every revision of the
            // same view group maps to one identifier.
            return entity.ViewGroupId;
        }
        
        /// <summary>
        /// Get the XmiId of the given entity instance
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="context">the context</param>
        /// <returns>the XmiId</returns>
        public override string GetXmiId(ViewGroupRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the runtime type, so a subclass carrying
            // its own attribute yields its own prefix.
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The XMI id is the entity type name from the revisioned type attribute joined by an
            // underscore to ViewGroupId, for example "ViewGroup_42" when the type name is
            // ViewGroup and the id is 42. The id is therefore stable only as long as ViewGroupId
            // is.
            return string.Format("{0}_{1}", entityAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
        
        /// <summary>
        /// Write a xsi:type attribute
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="xmlWriter">the xml writer</param>
        /// <param name="context">the context</param>
        public override void WriteTypeAttribute(ViewGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The xsi-style type is written in the XMI namespace. Its value is the entity type
            // name qualified by the export's entities namespace, so that prefix must be resolvable
            // in the writer's scope when this runs.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        
        /// <summary>
        /// Get the associated parent project identifier
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="context">current export context</param>
        /// <returns>the associated parent project identifier</returns>
        private static EntityIdentifier GetParentProjectIdentifier(
                    ViewGroupRevision entity, RevisionExportContext context)
        {
            ProjectRevision associatedProject = entity.Project;
            if (associatedProject != null)
            {
                // The identifier uses the runtime type of the project, so the matching exporter is
                // chosen by GetExporterInstance.
                return new EntityIdentifier(associatedProject.GetType(), EntityManager.GetIdentifier(associatedProject, context));
            }

            return null;
        }

        public override ViewGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ViewGroupRevision entity = base.GetEntity(entityIdentifier, context);
            // The loaded revision is stamped with the export's revision point. The
            // revision-dependent lookups made later, such as the user organisation and the
            // project-group children, can then resolve against the state being exported.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Get the associated parent projectUser identifier
        /// </summary>
        /// <param name="entity">entity instance</param>
        /// <param name="context">current export context</param>
        /// <returns>the associated parent projectUser identifier</returns>
        private static EntityIdentifier GetParentProjectUserIdentifier(
                    ViewGroupRevision entity, RevisionExportContext context)
        {
            ProjectUserRevision associatedProjectUser = entity.ProjectUser;
            if (associatedProjectUser != null)
            {
                // The identifier uses the runtime type of the project user.
                return new EntityIdentifier(associatedProjectUser.GetType(), EntityManager.GetIdentifier(associatedProjectUser, context));
            }

            return null;
        }
        /// <summary>
        /// Get the associated child ViewGroupProjectGroups identifiers
        /// </summary>
        /// <param name="entity">the entity istance</param>
        /// <param name="context">current export context</param>
        /// <returns>a list of the associated child ViewGroupProjectGroups identifiers</returns>
        private IEnumerable<EntityIdentifier> GetChildViewGroupProjectGroupsIdentifiers(ViewGroupRevision entity, RevisionExportContext context)
        {
            // Every child passes this filter, so all project-group children of the view group are
            // returned and marked.
            Func<ViewGroupProjectGroupRevision, bool> isChildEntityIdentifierMarkable = (ViewGroupProjectGroupRevision childEntityInstance) =>
            {
                return true;
            };

            // An empty collection, not null, is returned when there are no children, so the
            // caller's loop simply does nothing.
            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (ViewGroupProjectGroupRevision childEntity 
                in entity.GetViewGroupProjectGroups(context.RevisionExportCache).Where(isChildEntityIdentifierMarkable))
            {
                // The identifiers are built from each child's runtime type, so a derived child
                // revision is routed to its own exporter.
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        private EntityIdentifier GetAssociatedUserOrganizationIdentifier(ViewGroupRevision entity, RevisionExportContext context)
        {
            OrganizationRevision associatedOrganization = entity.GetUserOrganization(context.RevisionExportCache);

            if (associatedOrganization != null)
            {
                return new EntityIdentifier(associatedOrganization.GetType(), EntityManager.GetIdentifier(associatedOrganization, context));
            }

            return null;
        }
    }
}
