/*
 * Serialises a property-type revision into an XMI export and decides which related entities must
 * be exported with it. Export runs in two phases that share state through RevisionExportContext.
 * In the marking phase, MarkDependencies marks the parent and the referenced entities, and
 * MarkChildren marks the default-value child and records it under "DefaultValue". In the writing
 * phase, value and reference attributes go on the element, and the recorded child is written as a
 * nested element. References are written as XMI ids built by the target type's own exporter, so
 * they match the ids those targets get when they are written.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IPropertyTypeRevisionExport : EntityRevisionExportBase<IPropertyTypeRevision, RevisionExportContext>
    {
        /// <summary>
        /// WriteXmiValueAttributes
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        public override void WriteXmiValueAttributes(IPropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name, Type, IsHidden, IsBuildIn, Cardinality, ByteArrayFormat and LargeTextFormat
            // are written for every entity, with no ExportProperty check; enums go through the
            // context's XmlEnumConvert and booleans through XmlConvert, which writes "true" or
            // "false".
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Type", context.XmlEnumConvert.ToString(entity.Type));
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
            writer.WriteAttributeString("IsBuildIn", XmlConvert.ToString(entity.IsBuildIn));
            writer.WriteAttributeString("Cardinality", context.XmlEnumConvert.ToString(entity.Cardinality));
            writer.WriteAttributeString("ByteArrayFormat", context.XmlEnumConvert.ToString(entity.ByteArrayFormat));
            writer.WriteAttributeString("LargeTextFormat", context.XmlEnumConvert.ToString(entity.LargeTextFormat));
            // Only FormulaConfiguration and Description are optional: each needs both the
            // context's ExportProperty filter to allow it and a non-null value, otherwise the
            // attribute is left out.
            if (this.ExportProperty("FormulaConfiguration", context) && entity.FormulaConfiguration != null)
                writer.WriteAttributeString("FormulaConfiguration", entity.FormulaConfiguration);
            if (this.ExportProperty("Description", context) && entity.Description != null)
                writer.WriteAttributeString("Description", entity.Description);
        }

        /// <summary>
        /// WriteXmiReferenceAttributes
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        public override void WriteXmiReferenceAttributes(IPropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each reference is looked up through RevisionExportCache and written only when
            // present; both this one and PropertyType point at property types, so their ids come
            // from the IPropertyTypeRevision exporter.
            var inversePropertyType = entity.GetInversePropertyType(context.RevisionExportCache);
            if (inversePropertyType != null)
                writer.WriteAttributeString("InversePropertyType", context.IPropertyTypeRevisionExportInstance.GetXmiId(inversePropertyType, context));
            var propertyType = entity.GetPropertyType(context.RevisionExportCache);
            if (propertyType != null)
                writer.WriteAttributeString("PropertyType", context.IPropertyTypeRevisionExportInstance.GetXmiId(propertyType, context));
            // The accepted stereotype, project and organization ids come from their own exporters,
            // so the string matches the xmi id written on the target element.
            var acceptedStereoType = entity.GetAcceptedStereoType(context.RevisionExportCache);
            if (acceptedStereoType != null)
                writer.WriteAttributeString("AcceptedStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(acceptedStereoType, context));
            var contextProject = entity.GetContextProject(context.RevisionExportCache);
            if (contextProject != null)
                writer.WriteAttributeString("ContextProject", context.ProjectRevisionExportInstance.GetXmiId(contextProject, context));
            var contextOrganization = entity.GetContextOrganization(context.RevisionExportCache);
            if (contextOrganization != null)
                writer.WriteAttributeString("ContextOrganization", context.OrganizationRevisionExportInstance.GetXmiId(contextOrganization, context));
        }

        /// <summary>
        /// WriteFileStreamReferences
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier"></param>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        public override void WriteFileStreamReferences(IPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// WriteFileStreams
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier"></param>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        public override void WriteFileStreams(IPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// WriteXmiObjectElements
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier"></param>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        public override void WriteXmiObjectElements(IPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // This finds something only if MarkChildren registered the child under the same
            // "DefaultValue" key earlier, so the marking phase must run before writing or the
            // default value is silently not written.
            var childIdentifier = GetMarkedChildIdentifier(entityIdentifier, "DefaultValue", context);
            // The exporter is chosen by the child's runtime type, so any DefaultValue subtype is
            // written by its own exporter under the "DefaultValue" element name.
            if (childIdentifier != null)
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "DefaultValue", writer, context);
        }

        /// <summary>
        /// MarkDependencies
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier"></param>
        /// <param name="context"></param>
        public override void MarkDependencies(IPropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // A property type with a parent is exported as a child of it rather than on its own.
            var parentIdentifier = GetParentParentIdentifier(entity, context);
            if (parentIdentifier != null)
            {
                // HasParent records that this entity is reached through its parent's
                // "PropertyTypes" collection.
                entityIdentifier.HasParent = true;
                // The parent is marked first so that it is exported and can then hold this entity
                // as a registered child.
                context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
                // Registering under the parent's "PropertyTypes" key lets the parent's exporter
                // find and write this entity nested inside its own element.
                AddMarkedChildEntity(parentIdentifier, "PropertyTypes", entityIdentifier, context);
            }
            // Each referenced entity below is marked for export (without its children) so that the
            // ids written by WriteXmiReferenceAttributes resolve to elements present in the same
            // document.
            var associatedInversePropertyTypeIdentifier = GetAssociatedInversePropertyTypeIdentifier(entity, context);
            if (associatedInversePropertyTypeIdentifier != null)
                context.GetExporterInstance(associatedInversePropertyTypeIdentifier.Type).MarkForExport(associatedInversePropertyTypeIdentifier, context);
            var associatedPropertyTypeIdentifier = GetAssociatedPropertyTypeIdentifier(entity, context);
            if (associatedPropertyTypeIdentifier != null)
                context.GetExporterInstance(associatedPropertyTypeIdentifier.Type).MarkForExport(associatedPropertyTypeIdentifier, context);
            var associatedAcceptedStereoTypeIdentifier = GetAssociatedAcceptedStereoTypeIdentifier(entity, context);
            if (associatedAcceptedStereoTypeIdentifier != null)
                context.GetExporterInstance(associatedAcceptedStereoTypeIdentifier.Type).MarkForExport(associatedAcceptedStereoTypeIdentifier, context);
            var associatedContextProjectIdentifier = GetAssociatedContextProjectIdentifier(entity, context);
            if (associatedContextProjectIdentifier != null)
                context.GetExporterInstance(associatedContextProjectIdentifier.Type).MarkForExport(associatedContextProjectIdentifier, context);
            var associatedContextOrganizationIdentifier = GetAssociatedContextOrganizationIdentifier(entity, context);
            if (associatedContextOrganizationIdentifier != null)
                context.GetExporterInstance(associatedContextOrganizationIdentifier.Type).MarkForExport(associatedContextOrganizationIdentifier, context);
        }

        /// <summary>
        /// Loads the entity by id through EntityManager, stamps it with the context's revision
        /// point, then reads DefaultValue and builds a three-part identifier that also holds the
        /// child exporter's own identifier.
        /// </summary>
        private static EntityIdentifier GetChildDefaultValueIdentifier(object entityId, RevisionExportContext context)
        {
            var entity = EntityManager.Load<IPropertyTypeRevision>(entityId, context);
            // The revision point is set before DefaultValue is read so that the property is read
            // in the context of the export.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            var childEntity = entity.DefaultValue;
            if (childEntity != null)
            {
                var type = childEntity.GetType();
                return new EntityIdentifier(type, EntityManager.GetIdentifier(childEntity, context), context.GetExporterInstance(type).GetIdentifier(childEntity, context));
            }
            else
                return null;
        }

        /// <summary>
        /// MarkChildren
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier"></param>
        /// <param name="context"></param>
        public override void MarkChildren(IPropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Because the argument is typed as IPropertyTypeRevision, C# overload resolution binds
            // this call to the instance overload that reads through RevisionExportCache, not the
            // static one taking an object id.
            var childEntityIdentifier = GetChildDefaultValueIdentifier(entity, context);
            if (childEntityIdentifier != null)
            {
                // The default value is marked together with its own children, unlike the
                // references in MarkDependencies, because it is written nested inside this
                // element.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // This records the link that WriteXmiObjectElements later reads back with
                // GetMarkedChildIdentifier.
                AddMarkedChildEntity(entityIdentifier, "DefaultValue", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// GetUuid
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetUuid(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // The Uuid, Ouid and Cuid accessors all convert the raw value with XmlConvert so that
            // it is written in XML's standard text form.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// GetOuid
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetOuid(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// GetCuid
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetCuid(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// GetEntityIdentifier
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object GetEntityIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // IPropertyTypeId is the key that GetXmiId appends after the type name.
            return entity.IPropertyTypeId;
        }

        /// <summary>
        /// GetXmiId
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetXmiId(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // The prefix comes from the RevisionedEntityTypeAttribute on the runtime type, not
            // from the class name, so a subtype takes whatever EntityType its attribute declares.
            var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // For example, an attribute EntityType named PropertyType and an identifier of 42 give
            // "PropertyType_42".
            return $"{attribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// WriteTypeAttribute
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="xmlWriter"></param>
        /// <param name="context"></param>
        public override void WriteTypeAttribute(IPropertyTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The attribute is written as "type" in the OMG XMI namespace, and the writer supplies
            // whichever prefix is mapped to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The value is a qualified name in the context's EntitiesNamespace, using the same
            // EntityType name as the xmi id prefix.
            xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private EntityIdentifier GetChildDefaultValueIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // Reads the default value through the export cache and builds a two-part identifier
            // from its runtime type and its EntityManager key; it returns null when the entity has
            // no default value.
            var childEntity = entity.GetDefaultValue(context.RevisionExportCache);
            if (childEntity != null)
            {
                var type = childEntity.GetType();
                return new EntityIdentifier(type, EntityManager.GetIdentifier(childEntity, context));
            }
            else
                return null;
        }

        /// <summary>
        /// GetEntity
        /// </summary>
        /// <param name="entityIdentifier"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override IPropertyTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base class loads the entity from the identifier; it then gets the export's
            // revision point before any of its cache-based getters are used.
            var e = base.GetEntity(entityIdentifier, context);
            e.ContextRevisionPointId = context.ContextRevisionPointId;
            return e;
        }

        private static EntityIdentifier GetParentParentIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // Returns null when there is no parent, in which case MarkDependencies leaves
            // HasParent unchanged and registers nothing.
            var parent = entity.GetParent(context.RevisionExportCache);
            if (parent != null)
            {
                // Only the runtime type and the EntityManager key are kept; this is enough for
                // GetExporterInstance and MarkForExport to find the parent again.
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            else
                return null;
        }

        private EntityIdentifier GetAssociatedInversePropertyTypeIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // Like the four helpers after it, this mirrors one lookup in
            // WriteXmiReferenceAttributes, so every reference that can be written is also marked
            // for export.
            var associatedEntity = entity.GetInversePropertyType(context.RevisionExportCache);
            if (associatedEntity != null)
            {
                // The identifier uses the runtime type of the associated entity, so the exporter
                // that MarkDependencies picks fits any subtype.
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
                return null;
        }

        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // This is the same lookup as for the inverse property type, but for the PropertyType
            // reference; it returns null when the entity has none.
            var associatedEntity = entity.GetPropertyType(context.RevisionExportCache);
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
                return null;
        }

        private EntityIdentifier GetAssociatedAcceptedStereoTypeIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // This resolves the accepted stereotype used by the AcceptedStereoType reference
            // attribute.
            var associatedEntity = entity.GetAcceptedStereoType(context.RevisionExportCache);
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
                return null;
        }

        private EntityIdentifier GetAssociatedContextProjectIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // This resolves the context project; when it is null, neither marking nor the
            // ContextProject attribute takes place.
            var associatedEntity = entity.GetContextProject(context.RevisionExportCache);
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
                return null;
        }

        private EntityIdentifier GetAssociatedContextOrganizationIdentifier(IPropertyTypeRevision entity, RevisionExportContext context)
        {
            // This resolves the context organization; its id is written by the organization
            // exporter in WriteXmiReferenceAttributes.
            var associatedEntity = entity.GetContextOrganization(context.RevisionExportCache);
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
                return null;
        }
    }
}
