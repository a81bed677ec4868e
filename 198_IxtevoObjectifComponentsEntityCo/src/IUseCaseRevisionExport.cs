/*
 * Writes one use-case revision into an XMI export. Every shared element part is first delegated to
 * the context's IElementRevisionExportInstance, and the use-case data is added after it. Scalar
 * fields become attributes, and the architecture component becomes a reference attribute holding
 * the package's XMI id. MarkDependencies pulls that package into the export after the
 * element-level dependencies. Uuid, Ouid and Cuid come from the element exporter, while the XMI id
 * is built from IUseCaseId.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	///<summary>
	/// The exporter class of IUseCaseRevision
	///</summary>
	public class IUseCaseRevisionExport : EntityRevisionExportBase<IUseCaseRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IUseCaseRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Element attributes are written first, so the use-case attributes follow them on the
			// same XML element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Abstract, Identifier, PlannedWorkload and IsFixed are always written. The four
			// description texts are written only when ExportProperty allows them and they are not
			// null.
			writer.WriteAttributeString("Abstract", System.Xml.XmlConvert.ToString((entity).Abstract));
			if (ExportProperty("ShortDescription", context))
			{
				if (entity.ShortDescription != null)
					writer.WriteAttributeString("ShortDescription", (entity).ShortDescription);
			}
			if (ExportProperty("PreCondition", context))
			{
				if (entity.PreCondition != null)
					writer.WriteAttributeString("PreCondition", (entity).PreCondition);
			}
			if (ExportProperty("SuccessGuarantee", context))
			{
				if (entity.SuccessGuarantee != null)
					writer.WriteAttributeString("SuccessGuarantee", (entity).SuccessGuarantee);
			}
			if (ExportProperty("MinimalGuarantee", context))
			{
				if (entity.MinimalGuarantee != null)
					writer.WriteAttributeString("MinimalGuarantee", (entity).MinimalGuarantee);
			}
			writer.WriteAttributeString("Identifier", (entity).Identifier);
			writer.WriteAttributeString("PlannedWorkload", System.Xml.XmlConvert.ToString((entity).PlannedWorkload));
			writer.WriteAttributeString("IsFixed", System.Xml.XmlConvert.ToString((entity).IsFixed));
		}

		public override void WriteXmiReferenceAttributes(IUseCaseRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// After the element references, the architecture component is resolved through the
			// export cache and written as the XMI id the package exporter gives it. No attribute
			// is written when it is unset.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			IPackageRevision architectureComponent = entity.GetArchitectureComponent(context.RevisionExportCache);
			if (architectureComponent != null)
				writer.WriteAttributeString("ArchitectureComponent", context.IPackageRevisionExportInstance.GetXmiId(architectureComponent,context));
		}

		/// <summary>
		/// File streams and object elements are exactly those of the element exporter; a use case
		/// adds none of its own.
		/// </summary>
		public override void WriteFileStreamReferences(IUseCaseRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IUseCaseRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IUseCaseRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IUseCaseRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Marking the architecture component here means the ArchitectureComponent attribute
			// points at a package that is also exported.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier architectureComponent = GetAssociatedArchitectureComponentIdentifier(entity, context);
			if (architectureComponent != null)					
				context.GetExporterInstance(architectureComponent.Type).MarkForExport(architectureComponent, context);
		}

		/// <summary>
		/// Children come only from the element exporter.
		/// </summary>
		public override void MarkChildren(IUseCaseRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// The identity strings are delegated, so a use case uses the element exporter's Uuid, Ouid
		/// and Cuid format.
		/// </summary>
		public override string GetUuid(IUseCaseRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(IUseCaseRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(IUseCaseRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		public override object GetEntityIdentifier(IUseCaseRevision entity, RevisionExportContext context)
		{
			return (entity).IUseCaseId;
		}
		/// <summary>
		/// The XMI id is the type name from the revisioned entity attribute plus IUseCaseId; for
		/// example, Foo and 7 give Foo_7.
		/// </summary>
		public override string GetXmiId(IUseCaseRevision entity, RevisionExportContext context)
		{
			var ret = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", ret.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IUseCaseRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var ret = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(ret.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		
		/// <summary>
		/// Stamps the loaded use case with the context's revision point id before it is written or
		/// marked.
		/// </summary>
		public override IUseCaseRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;	
			return entity;
		}

        /// <summary>
        /// Returns null when no architecture component is set. Otherwise it returns an identifier
        /// from the package's runtime type and its EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedArchitectureComponentIdentifier(IUseCaseRevision entity, RevisionExportContext context)
        {
			IPackageRevision architectureComponent = entity.GetArchitectureComponent(context.RevisionExportCache);
			if (architectureComponent == null)
				return null;

			return new EntityIdentifier(architectureComponent.GetType(), EntityManager.GetIdentifier(architectureComponent, context));
		}
	} // IUseCaseRevisionExport
}
