using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using System;
using System.Linq;
using System.Xml;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// EntityRevision 'IPackageRevision' exporter implementation.
    /// Exports (resulting in an xmi) from IPackageRevision EntityRevision instance.
    /// </summary>
    public class IPackageRevisionExport : EntityRevisionExportBase<IPackageRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the Xmi value attributes of this entity instance which e.g. represents base or subtype attributes (or attribute collections).
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="writer">
        /// The inner context of Xml writer.
        /// </param>
        /// <param name="context">
        /// Exporter context.
        /// </param>
        public override void WriteXmiValueAttributes(IPackageRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Base-type attributes come first, so a package record carries the same element
            // attributes as any other element, followed by the package-specific ones.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // TechnicalName is written without a null check. It relies on WriteAttributeString
            // writing an empty value when given null.
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);

            // An optional attribute is omitted in two cases: when the context filters the property
            // out, and when the value is null. Either way the attribute is absent from the output
            // rather than written as an empty string.
            if (ExportProperty("AssignedLanguage", context) && entity.AssignedLanguage != null)
            {
                writer.WriteAttributeString("AssignedLanguage", entity.AssignedLanguage);
            }

            // XmlConvert renders booleans as the lowercase "true" or "false" that XML schema
            // expects, not as the "True" or "False" that ToString would give.
            writer.WriteAttributeString("Public", XmlConvert.ToString(entity.Public));

            if (ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }

            if (ExportProperty("ParserConfiguration", context) && entity.ParserConfiguration != null)
            {
                writer.WriteAttributeString("ParserConfiguration", entity.ParserConfiguration);
            }

            // NameSpace, Project and Color are written unconditionally and are not subject to
            // ExportProperty filtering.
            writer.WriteAttributeString("NameSpace", XmlConvert.ToString(entity.NameSpace));

            writer.WriteAttributeString("Project", XmlConvert.ToString(entity.Project));

            writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));

            if (ExportProperty("Path", context) && entity.Path != null)
            {
                writer.WriteAttributeString("Path", entity.Path);
            }

            writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));
            // Enum values go through the context's XmlEnumConvert rather than XmlConvert. This
            // keeps enum rendering consistent across all exporters that share the context.
            writer.WriteAttributeString("PackageSortKind", context.XmlEnumConvert.ToString(entity.PackageSortKind));

            writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));
            // MaxFileSize is nullable. When it has no value the attribute is left out, even if the
            // property is selected for export.
            if (ExportProperty("MaxFileSize", context))
            {
                if (entity.MaxFileSize.HasValue)
                {
                    writer.WriteAttributeString("MaxFileSize",XmlConvert.ToString(entity.MaxFileSize.Value));
                }
            }
        }

        /// <summary>
        /// Writes the Xmi reference attributes of this entity instance which represent base or subtype entity references.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="writer">
        /// The inner context of Xml writer.
        /// </param>
        /// <param name="context">
        /// Exporter context.
        /// </param>
        public override void WriteXmiReferenceAttributes(IPackageRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Element-level references are written before the package's own SolutionDirectory
            // reference.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The solution directory is resolved through the export cache. The same lookup runs
            // again in GetAssociatedSolutionDirectoryIdentifier during marking.
            DirectoryProductRevision solutionDirectory = entity.GetSolutionDirectory(context.RevisionExportCache);

            if (solutionDirectory != null)
            {
                // The reference value is the directory exporter's XMI id, so it matches the id
                // that exporter gives the directory element. For that reason the directory must
                // also be marked for export in MarkDependencies.
                writer.WriteAttributeString("SolutionDirectory", context.DirectoryProductRevisionExportInstance.GetXmiId(solutionDirectory, context));
            }
        }

        /// <summary>
        /// Writes the file stream reference information to the export document.
        /// Stream references are only exported for stream-references, everything else is written using WriteFileStreams.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="entityIdentifier">
        /// The identifier assigned for the entity to be exported.
        /// </param>
        /// <param name="writer">
        /// The outermost Xml Writer instance.
        /// </param>
        /// <param name="context">
        /// The exporter context instance.
        /// </param>
        public override void WriteFileStreamReferences(IPackageRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // A package adds no file streams of its own, so this step and the ones that follow
            // only delegate to the element exporter.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes file streams related to the entity instance.
        /// This data is simple base64-encoded binary data, no Xml allowed.
        /// Each stream must be written with 'WriteFileStream' function.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="entityIdentifier">
        /// The identifier assigned for the entity to be exported.
        /// </param>
        /// <param name="writer">
        /// The outermost Xml Writer instance.
        /// </param>
        /// <param name="context">
        /// The exporter context instance.
        /// </param>
        public override void WriteFileStreams(IPackageRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the Xmi that represents the entity instance subelements (children) to the export document.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="entityIdentifier">
        /// The identifier assigned for the entity to be exported.
        /// </param>
        /// <param name="writer">
        /// The outermost Xml Writer instance.
        /// </param>
        /// <param name="context">
        /// The exporter context instance.
        /// </param>
        public override void WriteXmiObjectElements(IPackageRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark the referred dependency entities for export.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="entityIdentifier">
        /// The Xmi identifier of the Xmi instance representing the 'entity'.
        /// </param>
        /// <param name="context">
        /// Current export context.
        /// </param>
        public override void MarkDependencies(IPackageRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Element-level dependencies are marked first, and then the solution directory.
            // Without this marking, the SolutionDirectory reference would point to an element that
            // is never exported.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // The result is null when the package has no solution directory. In that case nothing
            // extra is marked.
            EntityIdentifier solutionDirectoryIdentifier = GetAssociatedSolutionDirectoryIdentifier(entity, context);
            if (solutionDirectoryIdentifier != null)
            {
                // The exporter is looked up by the directory's runtime type, so a subtype of the
                // directory is handled by its own exporter.
                context.GetExporterInstance(solutionDirectoryIdentifier.Type).MarkForExport(solutionDirectoryIdentifier, context);
            }
        }

        /// <summary>
        /// Mark the dependent child instances for export.
        /// Note: This function should NOT mark the defining element itself and it should NOT mark the element directly pointed out by the Xmi reference (<see cref="MarkDependencies" />).
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="entityIdentifier">
        /// The Xmi identifier of the Xmi instance representing the 'entity'.
        /// </param>
        /// <param name="context">
        /// Current export context.
        /// </param>
        public override void MarkChildren(IPackageRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the Uuid of the entity.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="context">
        /// Exporter context.
        /// </param>
        public override string GetUuid(IPackageRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the Ouid of the entity.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="context">
        /// Exporter context.
        /// </param>
        public override string GetOuid(IPackageRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the Cuid of the entity.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="context">
        /// Exporter context.
        /// </param>
        public override string GetCuid(IPackageRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Derived classes should implement this method to return the primary key (of a single dimension) for 
        /// this entity so that the export manager can track it internally and avoid
        /// performing multiple queries into the same entity.
        /// </summary>
        /// <param name="entity">
        /// Revision instance to get identifier from.
        /// </param>
        /// <param name="context">
        /// Export context.
        /// </param>
        public override object GetEntityIdentifier(IPackageRevision entity, RevisionExportContext context)
        {
            // This key becomes the numeric part of the XMI id. For example, an IPackageId of 42 on
            // an entity type named Package gives "Package_42".
            return entity.IPackageId;
        }

        /// <summary>
        /// Gets the Xmi Identifier that would be used for this instance in Xmi representation.
        /// </summary>
        /// <param name="entity">
        /// Revision instance to generate Xmi identity for.
        /// </param>
        /// <param name="context">
        /// Context of the export.
        /// </param>
        /// <returns>
        /// The generated Xmi Identity (unique within a file).
        /// </returns>
        public override string GetXmiId(IPackageRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute on the runtime type, not
            // from the CLR type name. This means revision classes map to their entity name.
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }



        /// <summary>
        /// Writes the 'xsi:type' attribute to the xml to tell which Xmi type (=entity name) this element represents, which is mandatory for Xmi root elements.
        /// </summary>
        /// <param name="entity">
        /// Instance of the subject entity.
        /// </param>
        /// <param name="xmlWriter">
        /// The Xml writer being used for export.
        /// </param>
        /// <param name="context">
        /// The export context.
        /// </param>
        public override void WriteTypeAttribute(IPackageRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The type is written as an XMI-namespace attribute. WriteQualifiedName then resolves
            // the prefix for EntitiesNamespace, which must already be declared in scope on the
            // writer.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity for the given <paramref name="entityIdentifier"/> and assigns the context revision point to it.
        /// </summary>
        /// <param name="entityIdentifier">
        /// The entity identifier (content).
        /// </param>
        /// <param name="context">
        /// Export context.
        /// </param>
        /// <returns>
        /// The entity.
        /// </returns>
        public override IPackageRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
 	         // The base exporter loads the entity, and this exporter stamps the context's revision
 	         // point onto it. Later reads through the revision cache then see the state at that
 	         // point.
 	         IPackageRevision result = base.GetEntity(entityIdentifier, context);
             ((Ixtevo.RiaFramework.RiaServices.IRevision)result).ContextRevisionPointId = context.ContextRevisionPointId;

             return result;
        }

        #region Private methods

        /// <summary>
        /// Gets the identifier of the associated SolutionDirectory.
        /// </summary>
        /// <param name="entity">
        /// Revision instance to get solution directory of.
        /// </param>
        /// <param name="context">
        /// Export context.
        /// </param>
        /// <returns>
        /// The identifier of the solution directory, or null if there is none.
        /// </returns>
        private EntityIdentifier GetAssociatedSolutionDirectoryIdentifier(IPackageRevision entity, RevisionExportContext context)
        {
            DirectoryProductRevision solutionDirectory =  entity.GetSolutionDirectory(context.RevisionExportCache);
        
            // The identifier pairs the runtime type with the entity-manager key. This pair is what
            // GetExporterInstance and MarkForExport work from.
            return solutionDirectory != null ? new EntityIdentifier(solutionDirectory.GetType(), EntityManager.GetIdentifier(solutionDirectory, context)) : null;
        }


        #endregion
    }
}
