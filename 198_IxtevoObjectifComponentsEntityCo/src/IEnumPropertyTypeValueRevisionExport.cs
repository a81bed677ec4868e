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
    /// EntityRevision 'IEnumPropertyTypeValueRevision' exporter implementation.
    /// Exports (resulting in an xmi) from IEnumPropertyTypeValueRevision EntityRevision instance.
    /// </summary>
    public class IEnumPropertyTypeValueRevisionExport : EntityRevisionExportBase<IEnumPropertyTypeValueRevision, RevisionExportContext>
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
        public override void WriteXmiValueAttributes(IEnumPropertyTypeValueRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name is written without a null check. Position is written through XmlConvert, so its
            // number format does not depend on culture.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));

            if (ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The icon bytes are embedded directly as a Base64 attribute rather than written
                // as a separate file stream. An empty array produces an empty attribute, while a
                // null icon is omitted.
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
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
        public override void WriteXmiReferenceAttributes(IEnumPropertyTypeValueRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            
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
        public override void WriteFileStreamReferences(IEnumPropertyTypeValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            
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
        public override void WriteFileStreams(IEnumPropertyTypeValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            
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
        public override void WriteXmiObjectElements(IEnumPropertyTypeValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            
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
        public override void MarkDependencies(IEnumPropertyTypeValueRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // An enum value is exported only as a child of its parent enum property type. The
            // parent is always marked, and the value is registered under the parent's "Values"
            // collection.
            EntityIdentifier parentParentIdentifier = GetParentParentIdentifier(entity, context);
            // HasParent is set before marking so the value is not treated as a standalone root
            // element. It is written nested inside its parent instead.
            entityIdentifier.HasParent = true;
            // GetParentParentIdentifier returns null when there is no parent, and this line
            // dereferences that result without a check. A parent is therefore required here.
            context.GetExporterInstance(parentParentIdentifier.Type).MarkForExport(parentParentIdentifier, context);
            // "Values" must match the child collection name the parent exporter writes. Otherwise
            // the value is placed under the wrong element.
            this.AddMarkedChildEntity(parentParentIdentifier, "Values", entityIdentifier, context);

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
        public override void MarkChildren(IEnumPropertyTypeValueRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            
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
        public override string GetUuid(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are converted with XmlConvert, so identifiers such as Guids take
            // their XML schema string form.
            return XmlConvert.ToString(entity.Uuid);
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
        public override string GetOuid(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
           return XmlConvert.ToString(entity.Ouid);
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
        public override string GetCuid(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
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
        public override object GetEntityIdentifier(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
            // This key becomes the numeric part of the XMI id. For example, an
            // IEnumPropertyTypeValueId of 7 gives "<EntityName>_7".
            return entity.IEnumPropertyTypeValueId;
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
        public override string GetXmiId(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
            // The name comes from the RevisionedEntityTypeAttribute on the runtime type. Two
            // revision classes that share an entity type therefore share an id prefix.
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
        public override void WriteTypeAttribute(IEnumPropertyTypeValueRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The prefix for EntitiesNamespace must already be declared on the writer before
            // WriteQualifiedName is called.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");	
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #region Private methods

        /// <summary>
        /// Gets Parent of Parent Identifier.
        /// </summary>
        /// <param name="entity">
        /// Revision instance to get Parent of Parent Identifier from.
        /// </param>
        /// <param name="context">
        /// Export context.
        /// </param>
        /// <returns>
        /// The identifier of the parent, or null if there is none.
        /// </returns>
        private static EntityIdentifier GetParentParentIdentifier(IEnumPropertyTypeValueRevision entity, RevisionExportContext context)
        {
            // The parent is read through the export cache. It returns null when the value has no
            // parent, and the caller does not handle that case.
            IEnumPropertyTypeRevision parentParent = entity.GetParent(context.RevisionExportCache);

            return parentParent != null ? new EntityIdentifier(parentParent.GetType(), EntityManager.GetIdentifier(parentParent, context)) : null;
        }

        #endregion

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
        public override IEnumPropertyTypeValueRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
 	         IEnumPropertyTypeValueRevision result = base.GetEntity(entityIdentifier, context);
             // Stamping the context revision point makes later cached lookups, such as GetParent,
             // resolve at the revision being exported.
             result.ContextRevisionPointId = context.ContextRevisionPointId;

             return result;
        }
    }
}
