using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// This class represents the XMI-Export of the instances of the entity ProjectGroupProfileRshpRevision
    /// </summary>
    public class ProjectGroupProfileRshpRevisionExport : EntityRevisionExportBase<ProjectGroupProfileRshpRevision, RevisionExportContext>
    {		
		
        #region Methods XMI-Export
		/// <summary>
		/// This method exports all attributes of the entity ProjectGroupProfileRshpRevision marked as value attributes.
		/// </summary>
        public override void WriteXmiValueAttributes(ProjectGroupProfileRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			//Call XML-ExportToXmi method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <summary>
		/// This method passes EntityRevision info in ProjectGroupProfileRshpRevisionExport object to all atrributes marked as reference attributes of the entity ProjectGroupProfileRshpRevision.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ProjectGroupProfileRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			//Call XML-ExportToXmi method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}
		
		/// <summary>
		/// This method passes EntityRevision info to in ProjectGroupProfileRshpRevisionExport object to all filestreams of the entity ProjectGroupProfileRshpRevision.
		/// </summary>
		public override void WriteFileStreamReferences(ProjectGroupProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Call XML-ExportToFilestream method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// This method exports all attributes of the entity ProjectGroupProfileRshpRevision marked as filestreams.
		/// </summary>
		public override void WriteFileStreams(ProjectGroupProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Call XML-ExportToFilestreams method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// This method iterates all instances of the entity ProjectGroupProfileRshpRevision and calls the specialized Xmi-Export function for each instance.
		/// </summary>
		public override void WriteXmiObjectElements(ProjectGroupProfileRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Call XML-ExportToXmi method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

		}



        #endregion
		
		#region Methods Dependency- & Children-Analyzer
        
        /// <summary>
        /// Analyzes the dependencies of the entity ProjectGroupProfileRshpRevision to other entities i.e. the calling of other Analyzer methods of other entities (AnalyzeDependencies).
        /// </summary>
        public override void MarkDependencies(ProjectGroupProfileRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Call AnalyzeDependencies method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Analyzes the children of the entity ProjectGroupProfileRshpRevision i.e. the calling of other Analyzer methods of other entities (AnalyzeChildren).
		/// </summary>
		public override void MarkChildren(ProjectGroupProfileRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Call AnalyzeChildren method of inherited entity DependsRelationshipRevision
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		
        #endregion
		
		#region Methods whose content needs to be adapted manually
		////////////////////////////////////////////////////////////////////////////////////////////////////
        // Methods whose content needs to be adapted manually
        ////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the universaly unique identifier of the entity ProjectGroupProfileRshpRevision.
        /// </summary>
        public override string GetUuid(ProjectGroupProfileRshpRevision entity, RevisionExportContext context)
		{
			// The uuid comes from the shared dependency exporter, so this record carries the same
			// identity scheme as every other DependsRelationshipRevision export. Changing it here
			// alone would make this record differ from its siblings.
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the identifier of the entity ProjectGroupProfileRshpRevision.
		/// </summary>
		public override string GetOuid(ProjectGroupProfileRshpRevision entity, RevisionExportContext context)
		{
			// The ouid is delegated for the same reason as the uuid. The string format is whatever
			// the shared exporter produces.
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the identifier of the latest cuid of entity ProjectGroupProfileRshpRevision.
		/// </summary>
		public override string GetCuid(ProjectGroupProfileRshpRevision entity, RevisionExportContext context)
		{
			// The cuid is also delegated, which keeps all three identifiers consistent with each
			// other for this record.
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

        /// <summary>
        /// Gets the entity identifier of the entity ProjectGroupProfileRshpRevision
        /// </summary>
        public override object GetEntityIdentifier(ProjectGroupProfileRshpRevision entity, RevisionExportContext context)
		{
			// The export identity is the id of the group link itself, not of the revision row.
			// Every revision of one link therefore maps to the same identifier.
			return entity.ProjectGroupProfileRshpId;
		}
		
		/// <summary>
        /// Creates the unique XMI-identifier (xmi.id) of the entity ProjectGroupProfileRshpRevision
        /// </summary>
        public override string GetXmiId(ProjectGroupProfileRshpRevision entity, RevisionExportContext context)
		{
			// The attribute is looked up on the runtime type, because a mapped proxy or subclass
			// can carry a different revisioned entity type than the declared generic type.
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The xmi.id is the entity type name and the identifier joined by an underscore, for
			// example "ProjectGroupProfileRshp_7" when the type name is ProjectGroupProfileRshp
			// and the id is 7. It is unique only while the id is unique within that type name.
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

        /// <summary>
        /// Writes the xmi-extension attribute of the enity ProjectGroupProfileRshpRevision
        /// </summary>
        public override void WriteTypeAttribute(ProjectGroupProfileRshpRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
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
        /// Gets the entity for the given identifier.
        /// </summary>
        public override ProjectGroupProfileRshpRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
            // The base class loads the stored revision for the identifier.
            ProjectGroupProfileRshpRevision entity = base.GetEntity(entityIdentifier, context);

            //Setting ContextRevisionPoint in order to export all entities with the same CRP
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

			// The returned entity is pinned to the export's revision point. Related data read
			// through it afterwards resolves at that point, not at whatever revision point it was
			// loaded with.
			return entity;
        }

        #endregion
    }
}
