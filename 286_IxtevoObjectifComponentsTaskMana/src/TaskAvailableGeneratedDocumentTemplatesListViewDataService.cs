/*
 * Builds the list of document templates a task can generate for a given context element. The
 * element's stereotype supplies the base list; if the element is a HierarchicalQuery or
 * QueryInstance, templates of the global stereotype named by its entity type or by its query
 * type's context element are appended. The combined sequence is mapped to
 * TaskAvailableGeneratedDocumentTemplateViewData items, and a source that is null or not an
 * IElement produces an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    /// <summary>
    /// Basisklasse für Sichtenfabrik für 'TaskAvailableGeneratedDocumentTemplatesListViewData'.
    /// </summary>
    public class TaskAvailableGeneratedDocumentTemplatesListViewDataService :
        EntityViewDataServiceBase<TaskAvailableGeneratedDocumentTemplatesListViewData, object>
    {
        /// <summary>
        /// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
        /// Hier können Eigenschaften des View Data Objekts mit Werten der aktuellen Sitzung oder der Entität befüllt werden.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TaskAvailableGeneratedDocumentTemplatesListViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            // Starts empty so a source that is not an element still maps to an empty collection.
            IEnumerable<AvailableDocumentTemplateForStereotype> list = new List<AvailableDocumentTemplateForStereotype>();

            IElement iElement;
            if (sourceEntity != null && sourceEntity.TryCastToIElement(out iElement))
            {
                // Templates for the element's own stereotype in the element's context; a null
                // result becomes an empty list so the appends below can concatenate onto it.
                list = iElement.StereoType.GetAllAvailableDocumentTemplatesForStereotype(session.GetNHibernateSession(), session.GetContext(iElement));
                if (list == null)
                {
                    list = new List<AvailableDocumentTemplateForStereotype>();
                }

                // The two type checks are independent, so each one that matches adds its own
                // templates.
                var hierarchicalQuery = iElement as HierarchicalQuery;
                if (hierarchicalQuery != null)
                {
                    // Passed by ref because the helper replaces the sequence with a longer
                    // concatenation.
                    AppendAvailableDocumentTemplateForStereotypesFromHierarchicalQuery(session, hierarchicalQuery, ref list);
                }

                var queryInstance = iElement as QueryInstance;
                if (queryInstance != null)
                {
                    AppendAvailableDocumentTemplateForStereotypesFromQueryInstance(session, queryInstance, ref list);
                }
            }

            // Mapped at the full depth; Concat does not remove duplicates, so a template found
            // under two stereotypes appears twice.
            resultViewData.TaskAvailableGeneratedDocumentTemplates =
                ViewDataServiceFactory.QueryViewDataCollection<TaskAvailableGeneratedDocumentTemplateViewData>(session, list, depth, filter);
        }

        private static void AppendAvailableDocumentTemplateForStereotypesFromHierarchicalQuery(RiaSession session, HierarchicalQuery hierarchicalQuery, ref IEnumerable<AvailableDocumentTemplateForStereotype> list)
        {
            // Without a type name there is no stereotype to look up, and the list stays unchanged.
            if (hierarchicalQuery is null || string.IsNullOrEmpty(hierarchicalQuery.EntityOrWrapperTypeFullName))
            {
                return;
            }

            // Only global stereotypes are searched by full type name; if none matches, nothing is
            // appended.
            var stereoType = session.TryGetGlobalStereoTypeByFullTypeName(hierarchicalQuery.EntityOrWrapperTypeFullName);
            if (stereoType is null)
            {
                return;
            }

            // Templates are fetched in the query's own context and appended after those already in
            // the list.
            var allAvailableDocumentTemplatesForStereotypes = stereoType.GetAllAvailableDocumentTemplatesForStereotype(session.GetNHibernateSession(), session.GetContext(hierarchicalQuery));
            list = list.Concat(allAvailableDocumentTemplatesForStereotypes);
        }

        private static void AppendAvailableDocumentTemplateForStereotypesFromQueryInstance(RiaSession session, QueryInstance queryInstance, ref IEnumerable<AvailableDocumentTemplateForStereotype> list)
        {
            // The null-conditional covers both a null instance and a null QueryType before the
            // context element name is checked.
            if (queryInstance?.QueryType is null || string.IsNullOrEmpty(queryInstance.QueryType.ContextElementFullName))
            {
                return;
            }

            var stereoType = session.TryGetGlobalStereoTypeByFullTypeName(queryInstance.QueryType.ContextElementFullName);
            if (stereoType is null)
            {
                return;
            }

            var allAvailableDocumentTemplatesForStereotypes = stereoType.GetAllAvailableDocumentTemplatesForStereotype(session.GetNHibernateSession(), session.GetContext(queryInstance));
            list = list.Concat(allAvailableDocumentTemplatesForStereotypes);
        }
    }
}
