/*
 * Exports property revisions to XMI in two phases that share the RevisionExportContext, which
 * holds the revision cache, the per-type exporters and the record of marked children. The mark
 * methods resolve related entities through the cache, have their exporters mark them, and record
 * child links under role names. The write methods then emit scalar values as attributes, related
 * entities as XMI ids obtained from their own exporters, and nested element property references.
 * Marking has to run before WriteXmiObjectElements, because that method writes only the children
 * recorded under the "ElementPropertyReferences" role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IPropertyRevisionExport : EntityRevisionExportBase<IPropertyRevision, RevisionExportContext>
    {
        #region Write Methods

        /// <summary>
        /// Each value column is written only when the context allows that property and a value is
        /// present, so null strings, null arrays and empty nullables produce no attribute rather
        /// than an empty one. Several value columns can appear on one element if more than one is
        /// set.
        /// </summary>
        public override void WriteXmiValueAttributes(IPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            if (this.ExportProperty("ValueAsString", context) && (entity.ValueAsString) != null)
                 writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
            if (this.ExportProperty("ValueAsBool", context) && entity.ValueAsBool.HasValue)
                 writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
            if (this.ExportProperty("ValueAsLong", context) && entity.ValueAsLong.HasValue)
                 writer.WriteAttributeString("ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value));
            if (this.ExportProperty("ValueAsDateTime", context) && entity.ValueAsDateTime.HasValue)
                 writer.WriteAttributeString("ValueAsDateTime", XmlConvert.ToString(entity.ValueAsDateTime.Value, XmlDateTimeSerializationMode.Utc));
            if (this.ExportProperty("ValueAsByteArray", context) && (entity.ValueAsByteArray) != null)
                 writer.WriteAttributeString("ValueAsByteArray", Convert.ToBase64String(entity.ValueAsByteArray));
            if (this.ExportProperty("ValueAsByteArrayName", context) && (entity.ValueAsByteArrayName) != null)
                 writer.WriteAttributeString("ValueAsByteArrayName", entity.ValueAsByteArrayName);
            if (this.ExportProperty("ValueAsDouble", context) && entity.ValueAsDouble.HasValue)
                 writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
            if (this.ExportProperty("OriginalValueAsString", context) && (entity.OriginalValueAsString) != null)
                 writer.WriteAttributeString("OriginalValueAsString", entity.OriginalValueAsString);
        }

        /// <summary>
        /// Unlike the value attributes, these are not filtered by ExportProperty. Each related
        /// entity is written as the XMI id returned by that entity type's own exporter, so the id
        /// matches the one written on the target element.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            IElementRevision valueAsReference = entity.GetValueAsReference(context.RevisionExportCache);
            if (valueAsReference != null)
            {
                writer.WriteAttributeString("ValueAsReference", context.IElementRevisionExportInstance.GetXmiId(valueAsReference, context));
            }
            IEnumPropertyTypeValueRevision valueAsEnumValue = entity.GetValueAsEnumValue(context.RevisionExportCache);
            if (valueAsEnumValue != null)
            {
                writer.WriteAttributeString("ValueAsEnumValue", context.IEnumPropertyTypeValueRevisionExportInstance.GetXmiId(valueAsEnumValue, context));
            }
            // PropertyType is written on every call, without a null check like the two optional
            // references above.
            writer.WriteAttributeString("PropertyType", context.IPropertyTypeRevisionExportInstance.GetXmiId(entity.GetPropertyType(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(IPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(IPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Reads back the children that MarkChildren recorded under the same role name and hands
        /// each to the exporter registered for its runtime type. Those exporters write the nested
        /// elements.
        /// </summary>
        public override void WriteXmiObjectElements(IPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ElementPropertyReferences", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ElementPropertyReferences", writer, context);
            }
        }

        #endregion

        #region Mark Methods

        /// <summary>
        /// The parent exporter is told to mark its entity before the link is recorded, so a parent
        /// exists in the export for every child link. The reference, enum value and property type
        /// targets are marked for export but not recorded as children, because they are written
        /// only as id attributes in WriteXmiReferenceAttributes.
        /// </summary>
        public override void MarkDependencies(IPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentEntityIdentifier = GetParentParentIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                // Set by either parent path, meaning the element this property belongs to or the
                // property type that uses it as its default.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                // The role name must match the one the parent's exporter uses when it reads back
                // its marked children. MarkChildren and WriteXmiObjectElements follow the same
                // pattern for "ElementPropertyReferences".
                this.AddMarkedChildEntity(parentEntityIdentifier, "AllProperties", entityIdentifier, context);
            }
            EntityIdentifier parentPropertyTypeWhereIAmDefaultIdentifier = GetParentPropertyTypeWhereIAmDefaultIdentifier(entity, context);
            if (parentPropertyTypeWhereIAmDefaultIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentPropertyTypeWhereIAmDefaultIdentifier.Type).MarkForExport(parentPropertyTypeWhereIAmDefaultIdentifier, context);
                this.AddMarkedChildEntity(parentPropertyTypeWhereIAmDefaultIdentifier, "DefaultValue", entityIdentifier, context);
            }
            EntityIdentifier associatedValueAsReferenceIdentifier = this.GetAssociatedValueAsReferenceIdentifier(entity, context);
            if (associatedValueAsReferenceIdentifier != null)
            {
                context.GetExporterInstance(associatedValueAsReferenceIdentifier.Type).MarkForExport(associatedValueAsReferenceIdentifier, context);
            }
            EntityIdentifier associatedValueAsEnumValueIdentifier = this.GetAssociatedValueAsEnumValueIdentifier(entity, context);
            if (associatedValueAsEnumValueIdentifier != null)
            {
                context.GetExporterInstance(associatedValueAsEnumValueIdentifier.Type).MarkForExport(associatedValueAsEnumValueIdentifier, context);
            }
            EntityIdentifier associatedPropertyTypeIdentifier = this.GetAssociatedPropertyTypeIdentifier(entity, context);
            context.GetExporterInstance(associatedPropertyTypeIdentifier.Type).MarkForExport(associatedPropertyTypeIdentifier, context);
        }

        public override void MarkChildren(IPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // MarkForExportWithChildren is used here instead of MarkForExport, so each element
            // property reference also marks its own children before it is recorded under this
            // property.
            foreach (EntityIdentifier childEntityIdentifier in GetChildElementPropertyReferencesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ElementPropertyReferences", childEntityIdentifier, context);
            }
        }

        #endregion

        #region Get Methods

        public override string GetUuid(IPropertyRevision entity, RevisionExportContext context)
        {
            // XmlConvert formats the value in its XML Schema lexical form, so the ids are
            // culture-independent.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override Object GetEntityIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            return entity.IPropertyId;
        }

       /// <summary>
       /// The id joins the entity type name from the type's attribute with the identifier from
       /// GetEntityIdentifier. For example, a type named P with identifier 42 gives "P_42".
       /// </summary>
       public override string GetXmiId(IPropertyRevision entity, RevisionExportContext context) 
		{ 
			RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType()); 
			return string.Format("{0}_{1}", entityAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context)); 
		}

        private IEnumerable<EntityIdentifier> GetChildElementPropertyReferencesIdentifiers(IPropertyRevision entity, RevisionExportContext context)
        {
            // The predicate returns true for every item, so Where keeps all element property
            // references.
            Func<ElementPropertyReferenceRevision, bool> filterChildEntityFunction = childEntityInstance =>
                                                                       {
                                                                           return true;
                                                                       };

            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();

            // Each child is keyed by its runtime type, and that type is later used to find the
            // exporter that will mark and write it.
            foreach (ElementPropertyReferenceRevision elementPropertyReferenceRevision in entity.GetElementPropertyReferences(context.RevisionExportCache).Where(filterChildEntityFunction))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(elementPropertyReferenceRevision.GetType(), EntityManager.GetIdentifier(elementPropertyReferenceRevision, context));
                entityIdentifiers.Add(entityIdentifier);
            }

            return entityIdentifiers;
        }

        /// <summary>
        /// Writes the XMI type attribute as a qualified name: the entity type name in the context's
        /// entities namespace. The writer resolves or declares the prefix for that namespace.
        /// </summary>
        public override void WriteTypeAttribute(IPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns null when the property has no owning element, and MarkDependencies then skips
        /// the parent link.
        /// </summary>
        private static EntityIdentifier GetParentParentIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            IElementRevision parent = entity.GetParent(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        /// <summary>
        /// Stamps the loaded entity with the export's revision point immediately after loading,
        /// before any mark or write method reads its relations.
        /// </summary>
        public override IPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IPropertyRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Resolves the property type that uses this property as its default value. A null result
        /// means the property is not used as a default anywhere, and no "DefaultValue" link is
        /// recorded.
        /// </summary>
        private static EntityIdentifier GetParentPropertyTypeWhereIAmDefaultIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            IPropertyTypeRevision parent = entity.GetPropertyTypeWhereIAmDefault(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        /// <summary>
        /// Uses the same cache lookup as WriteXmiReferenceAttributes, so an entity marked here is
        /// the one whose id is written later.
        /// </summary>
        private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            IElementRevision associatedValueAsReference = entity.GetValueAsReference(context.RevisionExportCache);
            if (associatedValueAsReference == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedValueAsReference.GetType(), EntityManager.GetIdentifier(associatedValueAsReference, context));
        }

        private EntityIdentifier GetAssociatedValueAsEnumValueIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            IEnumPropertyTypeValueRevision associatedValueAsEnumValue = entity.GetValueAsEnumValue(context.RevisionExportCache);
            if (associatedValueAsEnumValue == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedValueAsEnumValue.GetType(), EntityManager.GetIdentifier(associatedValueAsEnumValue, context));
        }

        /// <summary>
        /// Returns null when the property type cannot be resolved through the cache.
        /// </summary>
        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(IPropertyRevision entity, RevisionExportContext context)
        {
            IPropertyTypeRevision associatedPropertyType = entity.GetPropertyType(context.RevisionExportCache);
            if (associatedPropertyType == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedPropertyType.GetType(), EntityManager.GetIdentifier(associatedPropertyType, context));
        }

        #endregion
    }
}
