/*
 * Exports one hierarchical query revision as an XMI element, in two phases. First the marking
 * phase runs: MarkDependencies marks the context and derived context stereotypes for export, and
 * MarkChildren marks the four child collections with their own children and records each child
 * under a collection name. Then the writing phase runs: value attributes, reference attributes,
 * file streams and child elements, with WriteXmiObjectElements replaying the children recorded
 * earlier under the same names. Nearly every override first delegates to
 * context.IElementRevisionExportInstance, so the shared element data is handled before the
 * query-specific data. All related revisions are read through context.RevisionExportCache.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Xml;
using System.Xml.Serialization;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exporter for HierarchicalQueryRevision, plugged into the generic revision export base with
    /// RevisionExportContext as the shared state for one export run.
    /// </summary>
    public class HierarchicalQueryRevisionExport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityRevisionExportBase<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the query's scalar properties as attributes on the element that is already open
        /// in the writer, after the element-level attributes written by the delegated call.
        /// </summary>
        public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // The element exporter writes its attributes first, so they come before the query
            // attributes on the same XML start tag.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Written with no null or ExportProperty check, unlike the optional reference-typed
            // properties below.
            writer.WriteAttributeString("EntityOrWrapperTypeFullName", entity.EntityOrWrapperTypeFullName);
            // XmlConvert renders a bool as "true" or "false", the lowercase XML Schema form,
            // rather than the "True"/"False" that bool.ToString gives.
            writer.WriteAttributeString("IsRow", XmlConvert.ToString(((entity.IsRow))));
			
            // Optional string properties follow one rule: the attribute is emitted only when
            // ExportProperty allows that name for this context and the value is non-null. On
            // import, a missing attribute can therefore mean either null or excluded.
            if (this.ExportProperty("WhereConditions", context) && entity.WhereConditions != null)
            {
                writer.WriteAttributeString("WhereConditions", (entity.WhereConditions));
            }
            if (this.ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The byte array is written as Base64, so every 3 bytes become 4 characters; for
                // example, a 6-byte icon yields an 8-character attribute value.
                writer.WriteAttributeString("Icon", System.Convert.ToBase64String(entity.Icon));
            }
            if (this.ExportProperty("ContextMenuConfiguration", context) && entity.ContextMenuConfiguration != null)
            {
                writer.WriteAttributeString("ContextMenuConfiguration", (entity.ContextMenuConfiguration));
            }
            // Enum values go through the context's XmlEnumConvert rather than Enum.ToString, so
            // their text form is whatever that converter defines for the run.
            writer.WriteAttributeString("ExecutionKind", context.XmlEnumConvert.ToString(entity.ExecutionKind));
            // Color is nullable, so HasValue replaces the null check; an unset color produces no
            // attribute at all.
            if (this.ExportProperty("Color", context) && entity.Color.HasValue)
            {
                writer.WriteAttributeString("Color", XmlConvert.ToString(((entity.Color.Value))));
            }
            // WorkloadUnit, TimeUnit and ShowMultiLineRTF are written every time, whatever
            // ExportProperty would say.
            writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));
            writer.WriteAttributeString("TimeUnit", context.XmlEnumConvert.ToString(entity.TimeUnit));
            writer.WriteAttributeString("ShowMultiLineRTF", XmlConvert.ToString(((entity.ShowMultiLineRTF))));
            if (this.ExportProperty("DerivedEntityOrWrapperTypeFullName", context) && entity.DerivedEntityOrWrapperTypeFullName != null)
            {
                writer.WriteAttributeString("DerivedEntityOrWrapperTypeFullName", (entity.DerivedEntityOrWrapperTypeFullName));
            }
            // Both grid paging settings are nullable and checked independently, so one can be
            // present without the other.
            if (this.ExportProperty("GridPagingIsEnabled", context) && entity.GridPagingIsEnabled.HasValue)
            {
                writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString(((entity.GridPagingIsEnabled.Value))));
            }
            if (this.ExportProperty("GridPagingDefaultSize", context) && entity.GridPagingDefaultSize.HasValue)
            {
                writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString(((entity.GridPagingDefaultSize.Value))));
            }
            // Also written unconditionally; it is the last attribute on the tag.
            writer.WriteAttributeString("ShowRTFAsPlainText", XmlConvert.ToString(((entity.ShowRTFAsPlainText))));
        }

        /// <summary>
        /// Writes associations as attributes whose values are the XMI ids of the referenced
        /// stereotype revisions, so they can be resolved against elements exported elsewhere in the
        /// document.
        /// </summary>
        public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The stereotype comes from the export cache; when there is none, the attribute is
            // omitted rather than written empty.
            IStereoTypeRevision proxiedContextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if(proxiedContextStereoType != null)
            {
                // The id comes from the stereotype exporter's GetXmiId, so it matches the id that
                // exporter gives the stereotype's own element.
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(proxiedContextStereoType, context));
            }

            // Handled exactly like the context stereotype, under its own attribute name.
            IStereoTypeRevision proxiedDerivedContextStereoType = entity.GetDerivedContextStereoType(context.RevisionExportCache);
            if(proxiedDerivedContextStereoType != null)
            {
                writer.WriteAttributeString("DerivedContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(proxiedDerivedContextStereoType, context));
            }

        }

        /// <summary>
        /// Adds no file stream references of its own; only the element-level ones are written.
        /// </summary>
        public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Like WriteFileStreamReferences, this only forwards to the element exporter.
        /// </summary>
        public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

        /// <summary>
        /// Writes child elements. After the element-level children, the four collections are
        /// written in a fixed order: context elements, joins, properties, then navigation infos.
        /// That order is the order of the children in the output.
        /// </summary>
        public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children recorded by MarkChildren under the name "ContextElements" are listed
            // here, so the name string must match the one used there exactly.
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ContextElements", context))
            {
                // The exporter is chosen by the child's runtime type, and the collection name is
                // passed on as the role under which the child is written.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ContextElements", writer, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryJoins", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "QueryJoins", writer, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryProperties", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "QueryProperties", writer, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryNavigationInfos", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "QueryNavigationInfos", writer, context);
            }
        }

        /// <summary>
        /// Marks revisions that this query references but does not own, so they are exported too
        /// and the reference attributes written later can resolve.
        /// </summary>
        public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The element-level dependencies are marked before the query's own.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Null when the query has no context stereotype, in which case nothing is marked.
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier contextStereoTypeIdentifier = this.GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (contextStereoTypeIdentifier != null)
            {
                // MarkForExport is used here, not MarkForExportWithChildren as for owned children,
                // so only the stereotype itself is requested.
                context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
            }
            // Same handling for the derived context stereotype, through its own lookup.
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier derivedContextStereoTypeIdentifier = this.GetAssociatedDerivedContextStereoTypeIdentifier(entity, context);
            if (derivedContextStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(derivedContextStereoTypeIdentifier.Type).MarkForExport(derivedContextStereoTypeIdentifier, context);
            }

        }

        /// <summary>
        /// Marks the owned child revisions of all four collections and records each under its
        /// collection name, so that WriteXmiObjectElements can later write them nested under this
        /// query.
        /// </summary>
        public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            // Every context element is included, because the helper's candidate filter accepts all
            // children.
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetChildContextElementsIdentifiers(entity, context))
            {
                // The child is marked together with its own children, and only then recorded under
                // the parent. A child whose exporter type differs is still handled, because the
                // exporter is looked up by runtime type.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ContextElements", childEntityIdentifier, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetChildQueryJoinsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // The recorded name "QueryJoins" is the key WriteXmiObjectElements reads back.
                this.AddMarkedChildEntity(entityIdentifier, "QueryJoins", childEntityIdentifier, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetChildQueryPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // Recorded under "QueryProperties"; renaming one side without the other would
                // leave those children out of the output.
                this.AddMarkedChildEntity(entityIdentifier, "QueryProperties", childEntityIdentifier, context);
            }
            foreach (Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier in this.GetChildQueryNavigationInfosIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // The last collection, recorded under "QueryNavigationInfos".
                this.AddMarkedChildEntity(entityIdentifier, "QueryNavigationInfos", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// The UUID of a query is whatever the element exporter computes for it; there is no
        /// query-specific logic.
        /// </summary>
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Builds identifiers for the query's context elements as loaded from the export cache. The
        /// candidate predicate returns true for each child, so the filter keeps every element.
        /// </summary>
        private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildContextElementsIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision, bool> isCandidate = new Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision, bool>(childEntityInstance =>
            {
                return true;
            });

            // The identifiers are copied into a collection, so the list is built once at call time
            // rather than re-evaluated lazily by the caller.
            Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> result = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision childEntityInstance in entity.GetContextElements(context.RevisionExportCache).Where(isCandidate))
            {
                // Each identifier pairs the child's runtime type with the key from
                // EntityManager.GetIdentifier; that type later selects the child's exporter.
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// Delegates to the element exporter, as GetUuid and GetCuid do.
        /// </summary>
        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);

        }

        /// <summary>
        /// Same pattern as for context elements, applied to the query joins.
        /// </summary>
        private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildQueryJoinsIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision, bool> isCandidate = new Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision, bool>(childEntityInstance =>
            {
                return true;
            });

            Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> result = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision childEntityInstance in entity.GetQueryJoins(context.RevisionExportCache).Where(isCandidate))
            {
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// Same pattern, applied to the query properties.
        /// </summary>
        private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildQueryPropertiesIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryPropertyRevision, bool> isCandidate = new Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryPropertyRevision, bool>(childEntityInstance =>
            {
                return true;
            });

            Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> result = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryPropertyRevision childEntityInstance in entity.GetQueryProperties(context.RevisionExportCache).Where(isCandidate))
            {
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// Delegates to the element exporter.
        /// </summary>
        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);

        }

        /// <summary>
        /// Same pattern, applied to the query navigation infos.
        /// </summary>
        private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildQueryNavigationInfosIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryNavigationInfoRevision, bool> isCandidate = new Func<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryNavigationInfoRevision, bool>(childEntityInstance =>
            {
                return true;
            });

            Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> result = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryNavigationInfoRevision childEntityInstance in entity.GetQueryNavigationInfos(context.RevisionExportCache).Where(isCandidate))
            {
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childEntityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// The query's identity for export is its HierarchicalQueryId, which GetXmiId builds on.
        /// </summary>
        public override object GetEntityIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            return entity.HierarchicalQueryId;
        }

        /// <summary>
        /// The id is "&lt;entity type name&gt;_&lt;HierarchicalQueryId&gt;", with the name taken
        /// from the RevisionedEntityTypeAttribute on the revision's runtime type. For example, an
        /// entity type named X and id 42 give "X_42". The revision class name itself is not part of
        /// the id.
        /// </summary>
        public override string GetXmiId(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Turns the context stereotype into an identifier for MarkDependencies, or null if the
        /// query has none. The runtime type is kept so the matching exporter can be found.
        /// </summary>
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedContextStereoTypeIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {

            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision associatedEntity = entity.GetContextStereoType(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }

            return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(associatedEntity.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(associatedEntity, context));
        }

        /// <summary>
        /// Writes the type attribute in the XMI namespace. Its value is a qualified name made of
        /// the attribute's entity type name and context.EntitiesNamespace, so the writer uses the
        /// prefix bound to that namespace.
        /// </summary>
        public override void WriteTypeAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Loads the revision through the base class, then fills in a missing context revision
        /// point. For example, an entity with ContextRevisionPointId 0 and a context value of 17
        /// comes back with 17, while an entity that already holds 5 keeps 5.
        /// </summary>
        public override Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision GetEntity(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity = base.GetEntity(entityIdentifier, context);
            // Zero means the point is unset. In that case the loaded instance itself is changed,
            // so anything else holding the same instance sees the new value.
            if (entity.ContextRevisionPointId == 0)
            {
                entity.ContextRevisionPointId = context.ContextRevisionPointId;
            }

            return entity;
        }

        /// <summary>
        /// Same pattern as GetAssociatedContextStereoTypeIdentifier, for the derived context
        /// stereotype; it returns null when there is none.
        /// </summary>
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedDerivedContextStereoTypeIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision entity, RevisionExportContext context)
        {

            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision associatedEntity = entity.GetDerivedContextStereoType(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }

            return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(associatedEntity.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(associatedEntity, context));
        }
    }
}
