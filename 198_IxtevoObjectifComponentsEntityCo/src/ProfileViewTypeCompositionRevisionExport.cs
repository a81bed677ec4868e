using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// This class represents the XMI-Export of the instances of the entity ProfileViewTypeCompositionRevision
    /// </summary>
    public class ProfileViewTypeCompositionRevisionExport : EntityRevisionExportBase<ProfileViewTypeCompositionRevision, RevisionExportContext>
    {
        #region Methods XMI-Export
        /// <summary>
        /// This method exports all attributes of the entity ProfileViewTypeCompositionRevision marked as value attributes.
        /// </summary>
        public override void WriteXmiValueAttributes(ProfileViewTypeCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // CompositionUuid is the only value attribute of this record. XmlConvert gives it a
            // culture-independent text form.
            writer.WriteAttributeString("CompositionUuid", XmlConvert.ToString(entity.CompositionUuid));
        }

        /// <summary>
        /// This method passes EntityRevision info in ProfileViewTypeCompositionRevisionExport object to all atrributes marked as reference attributes of the entity ProfileViewTypeCompositionRevision.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProfileViewTypeCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        
        }
		
		/// <summary>
		/// This method passes EntityRevision info to in ProfileViewTypeCompositionRevisionExport object to all filestreams of the entity ProfileViewTypeCompositionRevision.
		/// </summary>
		public override void WriteFileStreamReferences(ProfileViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// This method exports all attributes of the entity ProfileViewTypeCompositionRevision marked as filestreams.
		/// </summary>
		public override void WriteFileStreams(ProfileViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// This method iterates all instances of the entity ProfileViewTypeCompositionRevision and calls the specialized Xmi-Export function for each instance.
		/// </summary>
		public override void WriteXmiObjectElements(ProfileViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		#endregion
		
		#region Methods Dependency- & Children-Analyzer
        
        /// <summary>
        /// Analyzes the dependencies of the entity ProfileViewTypeCompositionRevision to other entities i.e. the calling of other Analyzer methods of other entities (AnalyzeDependencies).
        /// </summary>
        public override void MarkDependencies(ProfileViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent is resolved through the revision export cache, so the lookup depends on
            // the revision point set in GetEntity.
            EntityIdentifier parentProfileComponentEntityId = GetParentProfileComponentIdentifier(entity, context);
            // The composition is flagged as owned by a parent, so it is exported through that
            // parent rather than on its own.
            entityIdentifier.HasParent = true;
            // The parent profile component is marked for export by the exporter for its own
            // runtime type, so a composition never appears in the output without its owner.
            context.GetExporterInstance(parentProfileComponentEntityId.Type).MarkForExport(parentProfileComponentEntityId, context);
            // The composition is registered as a child under the parent's
            // "ProfileViewTypeCompositions" member. That name must match the parent's export
            // member.
            base.AddMarkedChildEntity(parentProfileComponentEntityId, "ProfileViewTypeCompositions", entityIdentifier, context);
        }

		/// <summary>
		/// Analyzes the children of the entity ProfileViewTypeCompositionRevision i.e. the calling of other Analyzer methods of other entities (AnalyzeChildren).
		/// </summary>
		public override void MarkChildren(ProfileViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {

		}
		
        #endregion

        /// <summary>
        /// Gets the entity for the given identifier.
        /// </summary>
        public override ProfileViewTypeCompositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base class loads the stored revision for the identifier.
            ProfileViewTypeCompositionRevision entity = base.GetEntity(entityIdentifier, context);
            // Pinning to the export's revision point must happen before MarkDependencies looks up
            // the parent, so the parent is resolved at that same point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        #region Methods whose content needs to be adapted manually
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        // Methods whose content needs to be adapted manually
        ////////////////////////////////////////////////////////////////////////////////////////////////////


        /// <summary>
        /// Gets the universaly unique identifier of the entity ProfileViewTypeCompositionRevision.
        /// </summary>
        public override string GetUuid(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
		{
			// Unlike the link exporters, this record writes its own uuid straight from the entity
			// in XmlConvert's text form.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the identifier of the entity ProfileViewTypeCompositionRevision.
		/// </summary>
		public override string GetOuid(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
		{
			// The ouid is written directly from the entity, in the same text form as the uuid.
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the identifier of the latest cuid of entity ProfileViewTypeCompositionRevision.
		/// </summary>
		public override string GetCuid(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
		{
			// The cuid is written directly from the entity, in the same text form as the uuid.
			return XmlConvert.ToString(entity.Cuid);
		}

        /// <summary>
        /// Gets the entity identifier of the entity ProfileViewTypeCompositionRevision
        /// </summary>
        public override object GetEntityIdentifier(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
		{
			// The export identity is the composition id, shared by all revisions of one
			// composition.
			return entity.ProfileViewTypeCompositionId;
		}
		
		/// <summary>
        /// Creates the unique XMI-identifier (xmi.id) of the entity ProfileViewTypeCompositionRevision
        /// </summary>
        public override string GetXmiId(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
		{
			// The attribute is looked up on the runtime type, because a mapped proxy or subclass
			// can carry a different revisioned entity type than the declared generic type.
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The xmi.id is the entity type name and the identifier joined by an underscore, for
			// example "ProfileViewTypeComposition_3" when the type name is
			// ProfileViewTypeComposition and the id is 3.
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

        /// <summary>
        /// Writes the xmi-extension attribute of the enity ProfileViewTypeCompositionRevision
        /// </summary>
        public override void WriteTypeAttribute(ProfileViewTypeCompositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// use the actual type which can differs from the specified with the ORMapping
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes the attribute type in the XMI namespace, so the writer emits or reuses a
			// prefix bound to that URI.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The value is written as a qualified name, so the writer resolves a prefix for
			// context.EntitiesNamespace. The reader then gets the type name together with that
			// namespace.
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			// The attribute must be closed before any other attribute or content is written on
			// this element.
			xmlWriter.WriteEndAttribute();
		}

        /// <summary>
        /// This returns the identifier of the profile component that owns the composition, or null
        /// when no parent is found in the cache.
        /// </summary>
        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            // The parent is read through the export cache rather than loaded anew.
            ProfileComponentRevision parentProfileComponent = entity.GetProfileComponent(context.RevisionExportCache);
            if (parentProfileComponent != null)
            {
                // The identifier uses the parent's runtime type, so the matching exporter is
                // chosen for its actual subtype.
                return new EntityIdentifier(parentProfileComponent.GetType(), EntityManager.GetIdentifier(parentProfileComponent, context));
            }
            return null;
        }

        #endregion
    }
}
