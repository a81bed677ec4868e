/*
 * Exports a profile revision to XMI. Marking and writing are separate phases. MarkChildren flags
 * the profile's stereotypes, property types and components for export, and files each under a role
 * name with AddMarkedChildEntity. MarkDependencies flags the linked project and organization. The
 * write methods later read those children back by the same role names through
 * GetMarkedChildrenIdentifiers and pass each to the exporter for its runtime type. Most overrides
 * first delegate to the context's IElementRevisionExportInstance, so shared element output comes
 * before the profile's own, and all lookups go through context.RevisionExportCache.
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
    /// <summary>
    /// Exporter bound to ProfileRevision and RevisionExportContext; the base class supplies the
    /// marking helpers, GetEntity and the per-type exporter lookup used throughout.
    /// </summary>
    public class ProfileRevisionExport : EntityRevisionExportBase<ProfileRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the element's shared value attributes first, then the three profile flags;
        /// XmlWriter only accepts these while the element's start tag is still open.
        /// </summary>
        public override void WriteXmiValueAttributes( ProfileRevision entity, XmlWriter writer,
                                                      RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes( entity, writer, context );
            // XmlConvert renders booleans in XML Schema form, so a true flag is written as
            // IsBuildIn="true", never "True".
            writer.WriteAttributeString( "IsBuildIn", XmlConvert.ToString( entity.IsBuildIn ) );
            writer.WriteAttributeString( "IsPrivate", XmlConvert.ToString( entity.IsPrivate ) );
            writer.WriteAttributeString( "IsGlobal", XmlConvert.ToString( entity.IsGlobal ) );
        }

        /// <summary>
        /// References are written as XMI ids produced by the target's own exporter, not as raw
        /// database identifiers.
        /// </summary>
        public override void WriteXmiReferenceAttributes( ProfileRevision entity, XmlWriter writer,
                                                          RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes( entity, writer, context );

            ProjectRevision project = entity.GetProject( context.RevisionExportCache );
            // A profile without a project gets no Project attribute at all rather than an empty
            // one.
            if( project != null )
            {
                writer.WriteAttributeString( "Project", context.ProjectRevisionExportInstance.GetXmiId( project, context ) );
            }

            OrganizationRevision organization = entity.GetOrganization( context.RevisionExportCache );
            // Same rule for the organization: the attribute is omitted when the cache returns
            // null.
            if( organization != null )
            {
                writer.WriteAttributeString( "Organization",
                                             context.OrganizationRevisionExportInstance.GetXmiId( organization, context ) );
            }
        }

        /// <summary>
        /// Profiles add no file streams of their own, so both stream methods only forward to the
        /// element exporter.
        /// </summary>
        public override void WriteFileStreamReferences( ProfileRevision entity, EntityIdentifier entityIdentifier,
                                                        XmlWriter writer, RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences( entity, entityIdentifier, writer, context );
        }

        public override void WriteFileStreams( ProfileRevision entity, EntityIdentifier entityIdentifier,
                                               XmlWriter writer, RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.WriteFileStreams( entity, entityIdentifier, writer, context );
        }

        /// <summary>
        /// Writes the element's nested objects, then the marked children in a fixed order:
        /// stereotypes, property types, components.
        /// </summary>
        public override void WriteXmiObjectElements( ProfileRevision entity,
                                                     EntityIdentifier entityIdentifier,
                                                     XmlWriter writer, RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements( entity, entityIdentifier, writer, context );

            // The role name must match the string passed to AddMarkedChildEntity in MarkChildren,
            // or this group is read back under a different key.
            foreach( EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier,
                                                                                             "ProfileStereoTypes",
                                                                                             context ) )
            {
                // The exporter is chosen by the child's runtime type, so a subclass of a child
                // revision is written by its own exporter.
                context.GetExporterInstance( childEntityIdentifier.Type ).Write( childEntityIdentifier,
                                                                                 "ProfileStereoTypes",
                                                                                 writer,
                                                                                 context );
            }


            foreach( EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier,
                                                                                             "ProfilePropertyTypes",
                                                                                             context ) )
            {
                context.GetExporterInstance( childEntityIdentifier.Type ).Write( childEntityIdentifier,
                                                                                 "ProfilePropertyTypes",
                                                                                 writer,
                                                                                 context );
            }


            foreach( EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier,
                                                                                             "ProfileComponents",
                                                                                             context ) )
            {
                context.GetExporterInstance( childEntityIdentifier.Type ).Write( childEntityIdentifier,
                                                                                 "ProfileComponents",
                                                                                 writer,
                                                                                 context );
            }
        }

        /// <summary>
        /// Marks what the profile refers to but does not own; those targets are marked without
        /// their children, unlike the owned children in MarkChildren.
        /// </summary>
        public override void MarkDependencies( ProfileRevision entity, EntityIdentifier entityIdentifier,
                                               RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.MarkDependencies( entity, entityIdentifier, context );

            EntityIdentifier projectIdentifier = GetAssociatedProjectIdentifier( entity, context );
            // GetAssociatedProjectIdentifier returns null when no project is linked, and then
            // nothing is marked.
            if( projectIdentifier != null )
            {
                context.GetExporterInstance( projectIdentifier.Type ).MarkForExport( projectIdentifier, context );
            }

            EntityIdentifier organizationIdentifier = GetAssociatedOrganizationIdentifier( entity, context );
            if( organizationIdentifier != null )
            {
                context.GetExporterInstance( organizationIdentifier.Type ).MarkForExport( organizationIdentifier, context );
            }
        }

        /// <summary>
        /// Each owned child is marked together with its own children and then recorded under its
        /// role, which is what WriteXmiObjectElements later enumerates.
        /// </summary>
        public override void MarkChildren( ProfileRevision entity, EntityIdentifier entityIdentifier,
                                           RevisionExportContext context )
        {
            context.IElementRevisionExportInstance.MarkChildren( entity, entityIdentifier, context );

            foreach( EntityIdentifier childEntityIdentifier in GetChildProfileStereoTypesIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childEntityIdentifier.Type ).MarkForExportWithChildren( childEntityIdentifier,
                                                                                                     context );
                // Recording happens after marking; the role string here must stay identical to the
                // one used when writing.
                AddMarkedChildEntity( entityIdentifier, "ProfileStereoTypes", childEntityIdentifier, context );
            }

            foreach( EntityIdentifier childEntityIdentifier in GetChildProfilePropertyTypesIdentifiers( entity,
                                                                                                        context ) )
            {
                context.GetExporterInstance( childEntityIdentifier.Type ).MarkForExportWithChildren( childEntityIdentifier,
                                                                                                     context );
                AddMarkedChildEntity( entityIdentifier, "ProfilePropertyTypes", childEntityIdentifier, context );
            }

            foreach( EntityIdentifier childEntityIdentifier in GetChildProfileComponentsIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childEntityIdentifier.Type ).MarkForExportWithChildren( childEntityIdentifier,
                                                                                                     context );
                AddMarkedChildEntity( entityIdentifier, "ProfileComponents", childEntityIdentifier, context );
            }
        }


        /// <summary>
        /// Uuid, Ouid and Cuid all come from the element exporter, so a profile shares the
        /// element's identity scheme.
        /// </summary>
        public override string GetUuid( ProfileRevision entity, RevisionExportContext context )
        {
            return context.IElementRevisionExportInstance.GetUuid( entity, context );
        }


        public override string GetOuid( ProfileRevision entity, RevisionExportContext context )
        {
            return context.IElementRevisionExportInstance.GetOuid( entity, context  );
        }

        public override string GetCuid( ProfileRevision entity, RevisionExportContext context )
        {
            return context.IElementRevisionExportInstance.GetCuid( entity, context );
        }

        /// <summary>
        /// ProfileId is the key that GetXmiId formats and that identifies this profile.
        /// </summary>
        public override object GetEntityIdentifier( ProfileRevision entity, RevisionExportContext context )
        {
            return entity.ProfileId;
        }

        /// <summary>
        /// The id joins the attribute's entity type name and the identifier with an underscore. For
        /// example, a type name of Profile and ProfileId 42 give "Profile_42".
        /// </summary>
        public override string GetXmiId( ProfileRevision entity, RevisionExportContext context )
        {
            RevisionedEntityTypeAttribute attrib = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
            return string.Format( "{0}_{1}", attrib.EntityType.Name, GetEntityIdentifier( entity, context ) );
        }

        /// <summary>
        /// Builds an identifier for every stereotype of the profile, pairing its runtime type with
        /// the id from EntityManager.GetIdentifier.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileStereoTypesIdentifiers( ProfileRevision entity,
                                                                                     RevisionExportContext context )
        {
            // The predicate accepts every child, so the Where passes the whole list through
            // unchanged.
            Func<ProfileStereoTypeRevision, bool> predicate = childEntityInstance => true;
            // Results are collected eagerly, so the identifiers reflect the cache at call time
            // rather than when they are enumerated. For example, three stereotypes yield three
            // identifiers.
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach( ProfileStereoTypeRevision childEntityInstance in
                     entity.GetProfileStereoTypes( context.RevisionExportCache ).Where( predicate ) )
            {
                var childEntityIdentifier = new EntityIdentifier( childEntityInstance.GetType(),
                                                                  EntityManager.GetIdentifier( childEntityInstance,
                                                                                               context ) );
                childEntityIdentifiers.Add( childEntityIdentifier );
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Writes the xmi:type attribute. Its value is a qualified name built from the entity type
        /// name and the context's entities namespace.
        /// </summary>
        public override void WriteTypeAttribute( ProfileRevision entity, XmlWriter xmlWriter,
                                                 RevisionExportContext context )
        {
            var attribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            // WriteQualifiedName takes the prefix bound to context.EntitiesNamespace in the
            // writer's current scope.
            xmlWriter.WriteQualifiedName( attribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Stamps the context's revision point onto each profile this exporter loads, so every
        /// later method receives an entity carrying that point.
        /// </summary>
        public override ProfileRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            var result = base.GetEntity( entityIdentifier, context );
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }

        /// <summary>
        /// Same eager, unfiltered collection as for stereotypes, applied to the profile's property
        /// types.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfilePropertyTypesIdentifiers( ProfileRevision entity,
                                                                                       RevisionExportContext context )
        {
            Func<ProfilePropertyTypeRevision, bool> predicate = childEntityInstance => true;
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach( ProfilePropertyTypeRevision childEntityInstance in
                    entity.GetProfilePropertyTypes( context.RevisionExportCache ).Where( predicate ) )
            {
                var childEntityIdentifier = new EntityIdentifier( childEntityInstance.GetType(),
                                                                  EntityManager.GetIdentifier( childEntityInstance,
                                                                                               context ) );
                childEntityIdentifiers.Add( childEntityIdentifier );
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same pattern for the profile's components; an empty component list yields an empty
        /// collection, and nothing is marked or written for that role.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileComponentsIdentifiers( ProfileRevision entity,
                                                                                    RevisionExportContext context )
        {
            Func<ProfileComponentRevision, bool> predicate = childEntityInstance => true;
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach( ProfileComponentRevision childEntityInstance in
                    entity.GetProfileComponents( context.RevisionExportCache ).Where( predicate ) )
            {
                var childEntityIdentifier = new EntityIdentifier( childEntityInstance.GetType(),
                                                                  EntityManager.GetIdentifier( childEntityInstance,
                                                                                               context ) );
                childEntityIdentifiers.Add( childEntityIdentifier );
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Wraps the linked project as an identifier of its runtime type, or returns null when the
        /// profile has none.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectIdentifier( ProfileRevision entity, RevisionExportContext context )
        {
            ProjectRevision project = entity.GetProject( context.RevisionExportCache );
            return project != null
                       ? new EntityIdentifier( project.GetType(), EntityManager.GetIdentifier( project, context ) )
                       : null;
        }

        /// <summary>
        /// Organization counterpart of the project lookup; callers must check for null before
        /// asking for an exporter.
        /// </summary>
        private EntityIdentifier GetAssociatedOrganizationIdentifier( ProfileRevision entity,
                                                                      RevisionExportContext context )
        {
            OrganizationRevision organization = entity.GetOrganization( context.RevisionExportCache );
            return organization != null
                       ? new EntityIdentifier( organization.GetType(),
                                               EntityManager.GetIdentifier( organization, context ) )
                       : null;
        }
    }
}
