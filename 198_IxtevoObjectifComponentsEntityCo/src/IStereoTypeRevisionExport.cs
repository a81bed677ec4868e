/*
 * Exports a stereotype revision to XMI in two phases built on the shared revision export base. The
 * marking phase walks the stereotype's parents, children and referenced stereotypes and queues
 * them in the context. The writing phase emits scalar values, references as XMI ids, and nested
 * child elements. Children are recorded with AddMarkedChildEntity under slot names that
 * WriteXmiObjectElements reads back with GetMarkedChildrenIdentifiers, so the slot strings must
 * match in both phases. For a global stereotype, several child lookups keep only children whose
 * organization or project is part of the export, and relationship stereotypes are added only for
 * variant exports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Holds no state of its own. The revision cache, the exporter lookup per runtime type, the
    /// export-wide revision point and the set of exported projects and organizations all come from
    /// the RevisionExportContext passed into each method.
    /// </summary>
    public class IStereoTypeRevisionExport
        : EntityRevisionExportBase<IStereoTypeRevision, RevisionExportContext>
    {
        #region Properties

        #endregion

        #region Write Methods

        /// <summary>
        /// Writes the stereotype's scalar fields as attributes of the current element. XmlWriter
        /// accepts attributes only before the element's child content, so this must run before
        /// WriteXmiObjectElements writes children. Booleans go through XmlConvert, which yields
        /// lowercase "true" or "false" whatever the culture. Optional properties are written only
        /// when ExportProperty allows them for this context and their value is non-null. Required
        /// properties are written on every call.
        /// </summary>
        public override void WriteXmiValueAttributes( IStereoTypeRevision entity, XmlWriter writer, RevisionExportContext context )
        {
            // Name, InStepType and ObjectiFType are not null-checked, so these attributes are
            // written even when the value is null.
            writer.WriteAttributeString( "Name", entity.Name);
            writer.WriteAttributeString( "BuildIn", XmlConvert.ToString( entity.BuildIn ) );
            writer.WriteAttributeString( "Visible", XmlConvert.ToString( entity.Visible ) );
            writer.WriteAttributeString( "InStepType", entity.InStepType);
            writer.WriteAttributeString( "ObjectiFType", entity.ObjectiFType);

            // ExportProperty lets the context drop a property entirely, and the inner null check
            // means a null Rationale produces no attribute rather than an empty one. Icon and the
            // two role names below use the same pattern.
            if( ExportProperty( "Rationale", context ) )
            {
                if( entity.Rationale != null )
                {
                    writer.WriteAttributeString( "Rationale", entity.Rationale);
                }
            }

            writer.WriteAttributeString( "Selectable", XmlConvert.ToString( entity.Selectable ) );
            // ContextKind is an enum, so it is converted through the context's XmlEnumConvert
            // instead of XmlConvert.
            writer.WriteAttributeString( "ContextKind", context.XmlEnumConvert.ToString( entity.ContextKind ) );
            writer.WriteAttributeString( "Abstract", XmlConvert.ToString( entity.Abstract ) );

            if( ExportProperty( "Icon", context ) )
            {
                if( entity.Icon != null )
                {
                    // The icon bytes are stored as Base64 text in the attribute. For example, a
                    // 3-byte array becomes 4 characters and a 4-byte array becomes 8 characters
                    // including padding.
                    writer.WriteAttributeString( "Icon", Convert.ToBase64String( entity.Icon ) );
                }
            }

            writer.WriteAttributeString( "Ordered", XmlConvert.ToString( entity.Ordered ) );
            writer.WriteAttributeString( "CalculatedPropertiesForAllInstancesActivated", XmlConvert.ToString( entity.CalculatedPropertiesForAllInstancesActivated ) );

            if( ExportProperty( "RshipSourceRoleName", context ) )
            {
                if( entity.RshipSourceRoleName != null )
                {
                    writer.WriteAttributeString( "RshipSourceRoleName", entity.RshipSourceRoleName);
                }
            }

            if( ExportProperty( "RshipTargetRoleName", context ) )
            {
                if( entity.RshipTargetRoleName != null )
                {
                    writer.WriteAttributeString( "RshipTargetRoleName", entity.RshipTargetRoleName);
                }
            }
        }

        /// <summary>
        /// Writes the super, source and target stereotype references as attributes that hold the
        /// referenced stereotype's XMI id. Each attribute is skipped when the cache lookup returns
        /// null. The ids come from the context's shared stereotype exporter instance, so they use
        /// the same "TypeName_Id" format that GetXmiId produces for the referenced entity.
        /// MarkDependencies queues these same stereotypes for export but does not nest them here.
        /// </summary>
        public override void WriteXmiReferenceAttributes( IStereoTypeRevision entity, XmlWriter writer, RevisionExportContext context )
        {
            IStereoTypeRevision associatedSuperStereotype = entity.GetSuperStereotype( context.RevisionExportCache );
            if( associatedSuperStereotype != null )
            {
                writer.WriteAttributeString( "SuperStereotype", context.IStereoTypeRevisionExportInstance.GetXmiId( associatedSuperStereotype, context ) );
            }

            IStereoTypeRevision associatedRshipSourceStereoType = entity.GetRshipSourceStereoType( context.RevisionExportCache );
            if( associatedRshipSourceStereoType != null )
            {
                writer.WriteAttributeString(
                        "RshipSourceStereoType",
                        context.IStereoTypeRevisionExportInstance.GetXmiId( associatedRshipSourceStereoType, context ) );
            }

            IStereoTypeRevision associatedRshipTargetStereotype = entity.GetRshipTargetStereotype( context.RevisionExportCache );
            if( associatedRshipTargetStereotype != null )
            {
                writer.WriteAttributeString(
                        "RshipTargetStereotype",
                        context.IStereoTypeRevisionExportInstance.GetXmiId( associatedRshipTargetStereotype, context ) );
            }
        }

        /// <summary>
        /// Writes nothing, so a stereotype contributes no file stream references to the document.
        /// </summary>
        public override void WriteFileStreamReferences( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context )
        {
        }

        /// <summary>
        /// Also writes nothing, so no file stream content is emitted for stereotypes.
        /// </summary>
        public override void WriteFileStreams( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context )
        {
        }

        /// <summary>
        /// Writes nested child elements one slot at a time, in this order: PropertyTypes,
        /// StaticProperties, DescriptionTemplate, StaticEvents,
        /// ParentElementStereoTypeAggregations, TextSnippets. Only identifiers that were registered
        /// under the same slot during marking come back from GetMarkedChildrenIdentifiers, so an
        /// unmarked child is never written. Each child is handed to the exporter registered for its
        /// runtime type, and the slot name is passed on to that exporter's Write.
        /// </summary>
        public override void WriteXmiObjectElements( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context )
        {
            foreach( EntityIdentifier childPropertyTypeEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "PropertyTypes", context ) )
            {
                context.GetExporterInstance( childPropertyTypeEntityIdentifier.Type ).Write( childPropertyTypeEntityIdentifier, "PropertyTypes", writer, context );
            }

            foreach( EntityIdentifier childStaticPropertyEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "StaticProperties", context ) )
            {
                context.GetExporterInstance( childStaticPropertyEntityIdentifier.Type )
                    .Write( childStaticPropertyEntityIdentifier, "StaticProperties", writer, context );
            }

            // The description template is single-valued, so it is read with
            // GetMarkedChildIdentifier and may be null when none was marked.
            EntityIdentifier descriptionTemplateIdentifier = GetMarkedChildIdentifier( entityIdentifier, "DescriptionTemplate", context );
            if( descriptionTemplateIdentifier != null )
            {
                context.GetExporterInstance( descriptionTemplateIdentifier.Type ).Write( descriptionTemplateIdentifier, "DescriptionTemplate", writer, context );
            }

            foreach( EntityIdentifier childStaticEventTypeEntityIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "StaticEvents", context ) )
            {
                context.GetExporterInstance( childStaticEventTypeEntityIdentifier.Type )
                    .Write( childStaticEventTypeEntityIdentifier, "StaticEvents", writer, context );
            }

            foreach( EntityIdentifier parentElementStereoTypeAggregationIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "ParentElementStereoTypeAggregations", context ) )
            {
                context.GetExporterInstance( parentElementStereoTypeAggregationIdentifier.Type )
                    .Write( parentElementStereoTypeAggregationIdentifier, "ParentElementStereoTypeAggregations", writer, context );
            }

            foreach( EntityIdentifier childTextTemplateIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "TextSnippets", context ) )
            {
                context.GetExporterInstance( childTextTemplateIdentifier.Type ).Write( childTextTemplateIdentifier, "TextSnippets", writer, context );
            }
        }

        /// <summary>
        /// Queues everything this stereotype depends on. For a parent organization or project, it
        /// sets HasParent, marks the parent without its children, and registers this stereotype
        /// under the parent's ContextStereoTypes slot so the parent can nest it. The two parent
        /// checks run independently. Property types, parent element aggregations and text snippets
        /// are marked together with their own children and registered under this stereotype's
        /// slots. Referenced stereotypes are only marked, not registered as children.
        /// </summary>
        public override void MarkDependencies( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            EntityIdentifier parentOrganizationIdentifier = GetParentParentAsOrganizationIdentifier( entity, context );
            if( parentOrganizationIdentifier != null )
            {
                // Sets the flag on the identifier itself, so later stages see that this stereotype
                // is placed under a parent rather than at top level.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance( parentOrganizationIdentifier.Type ).MarkForExport( parentOrganizationIdentifier, context );
                AddMarkedChildEntity( parentOrganizationIdentifier, "ContextStereoTypes", entityIdentifier, context );
            }

            EntityIdentifier parentProjectIdentifier = GetParentParentAsProjectIdentifier( entity, context );
            if( parentProjectIdentifier != null )
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance( parentProjectIdentifier.Type ).MarkForExport( parentProjectIdentifier, context );
                AddMarkedChildEntity( parentProjectIdentifier, "ContextStereoTypes", entityIdentifier, context );
            }

            // The child lookups below are already filtered by export scope when this stereotype is
            // global. The filtering is done in the private Get…Identifiers helpers.
            foreach( EntityIdentifier childPropertyTypeIdentifier in GetChildPropertyTypesIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childPropertyTypeIdentifier.Type ).MarkForExportWithChildren( childPropertyTypeIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "PropertyTypes", childPropertyTypeIdentifier, context );
            }

            foreach( EntityIdentifier childParentElementStereoTypeAggregationIdentifier in GetChildParentElementStereoTypeAggregationsIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childParentElementStereoTypeAggregationIdentifier.Type ).MarkForExportWithChildren( childParentElementStereoTypeAggregationIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "ParentElementStereoTypeAggregations", childParentElementStereoTypeAggregationIdentifier, context );
            }

            foreach( EntityIdentifier childTextSnippetEntityIdentifier in GetChildTextSnippetsIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childTextSnippetEntityIdentifier.Type ).MarkForExportWithChildren( childTextSnippetEntityIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "TextSnippets", childTextSnippetEntityIdentifier, context );
            }

            // Referenced stereotypes use MarkForExport, not MarkForExportWithChildren, so only the
            // referenced entity itself is queued. Its children are not pulled in through this
            // reference.
            EntityIdentifier associatedSuperStereotypeIdentifier = GetAssociatedSuperStereotypeIdentifier( entity, context );
            if( associatedSuperStereotypeIdentifier != null )
            {
                context.GetExporterInstance( associatedSuperStereotypeIdentifier.Type ).MarkForExport( associatedSuperStereotypeIdentifier, context );
            }

            EntityIdentifier associatedRshipSourceStereoTypeIdentifier = GetAssociatedRshipSourceStereoTypeIdentifier( entity, context );
            if( associatedRshipSourceStereoTypeIdentifier != null )
            {
                context.GetExporterInstance( associatedRshipSourceStereoTypeIdentifier.Type ).MarkForExport( associatedRshipSourceStereoTypeIdentifier, context );
            }

            EntityIdentifier associatedRshipTargetStereotypeIdentifier = GetAssociatedRshipTargetStereotypeIdentifier( entity, context );
            if( associatedRshipTargetStereotypeIdentifier != null )
            {
                context.GetExporterInstance( associatedRshipTargetStereotypeIdentifier.Type ).MarkForExport( associatedRshipTargetStereotypeIdentifier, context );
            }
        }

        /// <summary>
        /// Marks the children that belong to the stereotype through their parent relationship:
        /// static properties, the description template and static events. They are marked with
        /// their own children and registered under the slots that WriteXmiObjectElements reads.
        /// None of these lookups filters by export scope.
        /// </summary>
        public override void MarkChildren( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            // Children via parent relation ship

            foreach( EntityIdentifier childStaticPropertyIdentifier in GetChildStaticPropertiesIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childStaticPropertyIdentifier.Type ).MarkForExportWithChildren( childStaticPropertyIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "StaticProperties", childStaticPropertyIdentifier, context );
            }

            EntityIdentifier childDescriptionTemplateIdentifier = GetChildDescriptionTemplateIdentifier( entity, context );
            if( childDescriptionTemplateIdentifier != null )
            {
                context.GetExporterInstance( childDescriptionTemplateIdentifier.Type ).MarkForExportWithChildren( childDescriptionTemplateIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "DescriptionTemplate", childDescriptionTemplateIdentifier, context );
            }

            foreach( EntityIdentifier childStaticEventIdentifier in GetChildStaticEventsIdentifiers( entity, context ) )
            {
                context.GetExporterInstance( childStaticEventIdentifier.Type ).MarkForExportWithChildren( childStaticEventIdentifier, context );
                AddMarkedChildEntity( entityIdentifier, "StaticEvents", childStaticEventIdentifier, context );
            }
        }

        #endregion

        #region Identification

        /// <summary>
        /// Uuid, Ouid and Cuid are converted through XmlConvert, so their text form does not depend
        /// on the current culture.
        /// </summary>
        public override string GetUuid( IStereoTypeRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Uuid );
        }

        public override string GetOuid( IStereoTypeRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Ouid );
        }

        public override string GetCuid( IStereoTypeRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Cuid );
        }

        /// <summary>
        /// The raw stereotype id is the value that GetXmiId appends after the type name.
        /// </summary>
        public override object GetEntityIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            return entity.IStereoTypeId;
        }

        /// <summary>
        /// Builds the XMI id from the entity type named in the RevisionedEntityTypeAttribute of the
        /// runtime type, followed by the id. For example, an entity type named T with id 17 gives
        /// "T_17". Because the attribute is read from the runtime type, the name is the declared
        /// entity type, not the revision class name.
        /// </summary>
        public override string GetXmiId( IStereoTypeRevision entity, RevisionExportContext context )
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
            return string.Format( "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier( entity, context ) );
        }

        /// <summary>
        /// Writes the XMI type attribute in the XMI namespace. Its value is the entity type name,
        /// qualified with whatever prefix the writer maps to the context's EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute( IStereoTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );

            xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );

            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Identifier

        /// <summary>
        /// Loads the stereotype through the base lookup, then stamps the export's
        /// ContextRevisionPointId onto it before returning it. The returned instance therefore
        /// carries the revision point of this export run.
        /// </summary>
        public override IStereoTypeRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            IStereoTypeRevision stereoType = base.GetEntity( entityIdentifier, context );
            stereoType.ContextRevisionPointId = context.ContextRevisionPointId;

            return stereoType;
        }


        #endregion

        #region Private Members

        /// <summary>
        /// For a non-global stereotype, every property type is kept. For a global one, a property
        /// type with no context organization or project is kept. One with a context is kept only if
        /// its organization or project id is in the export; the organization is checked first, then
        /// the project. Example: A with no context, B in contained organization 5, and C in project
        /// 9 that is not contained gives A and B.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildPropertyTypesIdentifiers( IStereoTypeRevision entity, RevisionExportContext context )
        {
            Func<IPropertyTypeRevision, bool> filterPredicate = childEntityInstance => true;
            if( entity.IsGlobal() )
            {
                filterPredicate = childEntityInstance =>
                {
                    if( childEntityInstance.HasContextOrganizationOrProject() )
                    {
                        if( ( childEntityInstance.ContextOrganization != null ) && context.ContainsProjectOrOrganization( childEntityInstance.ContextOrganization.OrganizationId ) )
                        {
                            return true;
                        }

                        // If HasContextOrganizationOrProject is true but the organization did not
                        // match, the project decides. If the project is null as well, the property
                        // type is dropped.
                        return ( childEntityInstance.ContextProject != null ) && context.ContainsProjectOrOrganization( childEntityInstance.ContextProject.ProjectId );
                    }

                    return true;
                };
            }

            // The filtered children are collected into a concrete collection, so the predicate and
            // the cache lookups run once no matter how often the caller enumerates the result.
            Collection<EntityIdentifier> children = new Collection<EntityIdentifier>();
            foreach( IPropertyTypeRevision childEntity in entity.GetPropertyTypes( context.RevisionExportCache ).Where( filterPredicate ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );

                children.Add( childEntityIdentifier );
            }

            return children;
        }

        /// <summary>
        /// The predicate accepts every element, so all static properties of the stereotype are
        /// returned regardless of export scope.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildStaticPropertiesIdentifiers( IStereoTypeRevision entity, RevisionExportContext context )
        {
            Func<StaticPropertyRevision, bool> filterPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> children = new Collection<EntityIdentifier>();
            foreach( StaticPropertyRevision childEntity in entity.GetStaticProperties( context.RevisionExportCache ).Where( filterPredicate ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );

                children.Add( childEntityIdentifier );
            }

            return children;
        }

        /// <summary>
        /// Returns null when the stereotype has no description template, which MarkChildren treats
        /// as nothing to mark.
        /// </summary>
        EntityIdentifier GetChildDescriptionTemplateIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            DescriptionTemplateRevision childEntity = entity.GetDescriptionTemplate( context.RevisionExportCache );
            if( childEntity == null )
            {
                return null;
            }

            return new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );
        }

        /// <summary>
        /// Returns null when the stereotype's parent is not an organization. MarkDependencies then
        /// skips the organization branch.
        /// </summary>
        static EntityIdentifier GetParentParentAsOrganizationIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            OrganizationRevision parentEntity = entity.GetParentAsOrganization( context.RevisionExportCache );
            if( parentEntity != null )
            {
                return new EntityIdentifier( parentEntity.GetType(), EntityManager.GetIdentifier( parentEntity, context ) );
            }

            return null;
        }

        /// <summary>
        /// Returns null when no super stereotype is set. The lookup goes through the same cache
        /// that WriteXmiReferenceAttributes uses, so marking and writing see the same reference.
        /// </summary>
        EntityIdentifier GetAssociatedSuperStereotypeIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            IStereoTypeRevision referencedEntity = entity.GetSuperStereotype( context.RevisionExportCache );
            if( referencedEntity == null )
            {
                return null;
            }

            return new EntityIdentifier( referencedEntity.GetType(), EntityManager.GetIdentifier( referencedEntity, context ) );
        }

        /// <summary>
        /// The predicate accepts every element, so all static events are returned regardless of
        /// export scope.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildStaticEventsIdentifiers( IStereoTypeRevision entity, RevisionExportContext context )
        {
            Func<IEventTypeRevision, bool> filterPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> children = new Collection<EntityIdentifier>();
            foreach( IEventTypeRevision childEntity in entity.GetStaticEvents( context.RevisionExportCache ).Where( filterPredicate ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );

                children.Add( childEntityIdentifier );
            }

            return children;
        }

        /// <summary>
        /// Returns null when the stereotype's parent is not a project. It mirrors the organization
        /// lookup above.
        /// </summary>
        static EntityIdentifier GetParentParentAsProjectIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            ProjectRevision parentEntity = entity.GetParentAsProject( context.RevisionExportCache );
            if( parentEntity != null )
            {
                return new EntityIdentifier( parentEntity.GetType(), EntityManager.GetIdentifier( parentEntity, context ) );
            }

            return null;
        }

        /// <summary>
        /// Returns null when no relationship source stereotype is set.
        /// </summary>
        EntityIdentifier GetAssociatedRshipSourceStereoTypeIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            IStereoTypeRevision referencedEntity = entity.GetRshipSourceStereoType( context.RevisionExportCache );
            if( referencedEntity == null )
            {
                return null;
            }

            return new EntityIdentifier( referencedEntity.GetType(), EntityManager.GetIdentifier( referencedEntity, context ) );
        }

        /// <summary>
        /// Returns null when no relationship target stereotype is set.
        /// </summary>
        EntityIdentifier GetAssociatedRshipTargetStereotypeIdentifier( IStereoTypeRevision entity, RevisionExportContext context )
        {
            IStereoTypeRevision referencedEntity = entity.GetRshipTargetStereotype( context.RevisionExportCache );
            if( referencedEntity == null )
            {
                return null;
            }

            return new EntityIdentifier( referencedEntity.GetType(), EntityManager.GetIdentifier( referencedEntity, context ) );
        }

        /// <summary>
        /// For a global stereotype, an aggregation is dropped when its ParentElementStereoType is
        /// null. It is kept when that parent stereotype is itself global. Otherwise it is kept only
        /// if the parent stereotype's organization id, or its project id when it has no
        /// organization, is in the export. Example: a parent stereotype under organization 3 is
        /// kept exactly when the export contains 3.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildParentElementStereoTypeAggregationsIdentifiers( IStereoTypeRevision entity, RevisionExportContext context )
        {
            Func<StereoTypeAggregationRevision, bool> filterPredicate = childEntityInstance => true;

            if( entity.IsGlobal() )
            {
                filterPredicate = childEntityInstance =>
                {
                    IStereoTypeRevision stereoType = childEntityInstance.ParentElementStereoType;
                    if( stereoType == null )
                    {
                        return false;
                    }

                    if( childEntityInstance.ParentElementStereoType.IsGlobal() )
                    {
                        return true;
                    }

                    // This uses the Id of the parent organization or project revision, whereas the
                    // property type and text snippet filters use OrganizationId and ProjectId of
                    // the context entities.
                    long projectOrOrganizationId = stereoType.ParentAsOrganization != null ? stereoType.ParentAsOrganization.Id : stereoType.ParentAsProject.Id;

                    return context.ContainsProjectOrOrganization( projectOrOrganizationId );
                };
            }

            Collection<EntityIdentifier> children = new Collection<EntityIdentifier>();
            foreach( StereoTypeAggregationRevision childEntity in entity.GetParentElementStereoTypeAggregations( context.RevisionExportCache ).Where( filterPredicate ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );

                children.Add( childEntityIdentifier );
            }

            return children;
        }

        /// <summary>
        /// For a global stereotype, a text snippet is kept only when its context organization or
        /// context project is in the export. Unlike property types, a snippet with neither context
        /// is dropped. For a non-global stereotype, every snippet is kept.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildTextSnippetsIdentifiers( IStereoTypeRevision entity, RevisionExportContext context )
        {
            Func<TextSnippetRevision, bool> filterPredicate = childEntityInstance => true;

            if( entity.IsGlobal() )
            {
                filterPredicate = childEntityInstance =>
                    ( ( childEntityInstance.ContextOrganization != null ) && context.ContainsProjectOrOrganization( childEntityInstance.ContextOrganization.OrganizationId ) ) ||
                    ( ( childEntityInstance.ContextProject != null ) && context.ContainsProjectOrOrganization( childEntityInstance.ContextProject.ProjectId ) );
            }

            Collection<EntityIdentifier> children = new Collection<EntityIdentifier>();
            foreach( TextSnippetRevision childEntity in entity.GetTextSnippets( context.RevisionExportCache ).Where( filterPredicate ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( childEntity.GetType(), EntityManager.GetIdentifier( childEntity, context ) );

                children.Add( childEntityIdentifier );
            }

            return children;
        }

        #endregion

        /// <summary>
        /// The base class runs first. Extra dependencies are added only for variant exports, and
        /// every other export type returns right after the base call. For a variant export, the
        /// stereotypes on the target and source side of relationships are marked for export without
        /// children and are not registered as nested children. When this stereotype is global, they
        /// are filtered by export scope first.
        /// </summary>
        public override void MarkAdditionalDependencies( IStereoTypeRevision entity, EntityIdentifier entityIdentifier, ExportContextBase context )
        {
            base.MarkAdditionalDependencies( entity, entityIdentifier, context );

            if( context.ExportType != ExportType.Variant )
            {
                return;
            }

            bool isGlobal = entity.IsGlobal();

            foreach( IStereoTypeRevision targetStereotype in GetContextStereoTypes( isGlobal, entity.RshipTargetStereoTypes, context ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( targetStereotype.GetType(), EntityManager.GetIdentifier( targetStereotype, context ) );
                context.GetExporterInstance( childEntityIdentifier.Type ).MarkForExport( childEntityIdentifier, context );
            }

            foreach( IStereoTypeRevision sourceStereotype in GetContextStereoTypes( isGlobal, entity.RshipSourceStereoTypes, context ) )
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier( sourceStereotype.GetType(), EntityManager.GetIdentifier( sourceStereotype, context ) );
                context.GetExporterInstance( childEntityIdentifier.Type ).MarkForExport( childEntityIdentifier, context );
            }
        }

        /// <summary>
        /// For a non-global stereotype, the same list instance is returned unfiltered. For a global
        /// one, a new list holds only the stereotypes that pass IsGlobalOrContext.
        /// </summary>
        IList<IStereoTypeRevision> GetContextStereoTypes( bool isGlobal, IList<IStereoTypeRevision> stereoTypesToFilter, ExportContextBase context )
        {
            return isGlobal ? stereoTypesToFilter.Where( st => IsGlobalOrContext( st, context ) ).ToList() : stereoTypesToFilter;
        }

        /// <summary>
        /// A stereotype under an organization passes only if that organization is in the export.
        /// Otherwise it passes when it has no project parent, which is treated as global, or when
        /// its project is in the export. Example: a stereotype under project 8 passes only if the
        /// export contains 8.
        /// </summary>
        static bool IsGlobalOrContext( IStereoTypeRevision stereoTypeToCheck, ExportContextBase context )
        {
            if( stereoTypeToCheck.ParentAsOrganization != null )
            {
                return context.ContainsProjectOrOrganization( stereoTypeToCheck.ParentAsOrganization.Id );
            }

            return stereoTypeToCheck.ParentAsProject == null || context.ContainsProjectOrOrganization( stereoTypeToCheck.ParentAsProject.Id );
        }

        #region Construction and Finalization

        #endregion
    }
}
