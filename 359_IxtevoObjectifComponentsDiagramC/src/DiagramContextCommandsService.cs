/*
 * A model service that answers context-dialog requests from the diagram: given one node, or every
 * node in the input, it loads the semantic entity by id and collects its relationship entries into
 * a ShowNodeContextDialogData. ExecuteCommand routes an operation id string to one of the two
 * query methods. BuildEntries first builds an entity-type to view-data-name map from the element
 * and relationship info view datas in the same input. That map filters what each builder emits. It
 * then dispatches on the entity's interface to the builder for classes, packages, use cases,
 * actors, activity elements or wrapped domain entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
	/// <summary>
	/// Holds no fields; each call works only on its arguments.
	/// </summary>
	public class DiagramContextCommandsService : IModelService
    {
        public ViewData GetContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is read as the node, so it must be a
            // NodeContextInformationViewData. An empty input makes First throw, and any other
            // first item makes the cast throw.
            EntityId entityId = ((NodeContextInformationViewData) inputViewDatas.First()).SemanticElementId;

            var viewDatas = new List<ShowNodeContextEntryViewData>();
            // If the id resolves to nothing, or to an entity of an unhandled kind, BuildEntries
            // adds nothing and the dialog gets an empty Entries collection.
            object entity = EntityService.QueryEntity(session, entityId);
            BuildEntries(session, entity, viewDatas, inputViewDatas);

            return new ShowNodeContextDialogData()
            {
                Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(viewDatas)
            };
        }

        /// <summary>
        /// Handles many nodes at once. Every NodeContextInformationViewData in the input adds its
        /// entries to one shared list. If there are no such items, the dialog comes back empty.
        /// </summary>
        public ViewData GetDiagramContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewDatas = new List<ShowNodeContextEntryViewData>();

            foreach (var nodeContextInformationViewData in inputViewDatas.OfType<NodeContextInformationViewData>())
            {
                EntityId entityId = nodeContextInformationViewData.SemanticElementId;

                object entity = EntityService.QueryEntity(session, entityId);
                // The whole input is passed each time, so the type map is rebuilt per node from
                // the same element and relationship info, and every node is filtered the same way.
                BuildEntries(session, entity, viewDatas, inputViewDatas);
            }

            return new ShowNodeContextDialogData()
            {
                Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(viewDatas)
            };
        }

        private void BuildEntries(RiaSession session, object entity, List<ShowNodeContextEntryViewData> entryViewDatas, IEnumerable<ViewData> inputViewDatas)
        {
             // The map is built before dispatch because every builder uses it to decide which
             // relationship and element types may appear.
             ViewDataTypeInformation viewDataTypeInformation = CollectEntityTypeToViewDataTypeFullNameInformation(session, inputViewDatas);

             // Checks run in this order, and the first match returns. An entity implementing
             // several of these interfaces is therefore handled only by the earliest matching
             // builder. A null entity matches none and adds nothing.
             if (entity is IClass)
            {
                IClass classEntity = (IClass)entity;
                var builder = new ClassContextEntriesBuilder();
                builder.BuildClassEntries(session, classEntity, entryViewDatas, viewDataTypeInformation);
                return;
            }

            if (entity is IPackage)
            {
                IPackage packageEntity = (IPackage)entity;
                var builder = new PackageContextEntriesBuilder();
                builder.BuildPackageEntries(session, packageEntity, entryViewDatas, viewDataTypeInformation);
                return;
            }

            if (entity is IUseCase)
            {
                IUseCase useCaseEntity = (IUseCase)entity;
                var builder = new UseCaseContextEntriesBuilder();
                builder.BuildUseCaseEntries(session, useCaseEntity, entryViewDatas, viewDataTypeInformation);
                return;
            }

            if (entity is IActor)
            {
                IActor componentElementEntity = (IActor)entity;
                var builder = new ActorContextEntriesBuilder();
                builder.BuildActorEntries(session, componentElementEntity, entryViewDatas, viewDataTypeInformation);
                return;
            }

            if (entity is ModelActivityElement)
            {
                ModelActivityElement activityElement = (ModelActivityElement)entity;
                var builder = new ActivityElementEntriesBuilder();
                builder.BuildActivityElementEntries(session, activityElement, entryViewDatas, viewDataTypeInformation);
                return;
            }

            // This is the last branch, reached only by wrapped entities that are none of the
            // specific kinds above.
            if (entity is IDomainEntityWrapper)
            {
                IDomainEntityWrapper wrapper = (IDomainEntityWrapper) entity;
                var builder = new DomainEntityWrapperContextEntriesBuilder();
                builder.BuildEntityWrapperEntries(session, wrapper, entryViewDatas, viewDataTypeInformation);
            }
        }

        /// <summary>
        /// Maps each entity type to the view data full name the client asked for, using both
        /// element and relationship info items. For example, a relationship info naming some
        /// association view data registers that view data service's EntityType, which lets
        /// associations pass the builders' filters.
        /// </summary>
        private ViewDataTypeInformation CollectEntityTypeToViewDataTypeFullNameInformation(RiaSession session, IEnumerable<ViewData> inputViewDatas)
        {
            var nodeContextElementInformationViewDatas = inputViewDatas.OfType<NodeContextElementInformationViewData>();
            var nodeContextRelationshipInformationViewDatas = inputViewDatas.OfType<NodeContextRelationshipInformationViewData>();

            var viewDataTypeInformation = new ViewDataTypeInformation();

            foreach (var viewData in nodeContextElementInformationViewDatas)
            {
                // The factory result is cast to IEntityViewDataService, so each requested view
                // data name must resolve to a service of that kind or the cast throws.
                var service = (IEntityViewDataService) ViewDataServiceFactory.GetViewDataService(session, viewData.ViewDataFullName);
                Type entityType = service.EntityType;

                viewDataTypeInformation.Add(entityType, viewData.ViewDataFullName);
            }

            foreach (var viewData in nodeContextRelationshipInformationViewDatas)
            {
                var service = (IEntityViewDataService)ViewDataServiceFactory.GetViewDataService(session, viewData.ViewDataFullName);
                Type entityType = service.EntityType;

                viewDataTypeInformation.Add(entityType, viewData.ViewDataFullName);
            }

            return viewDataTypeInformation;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Operation ids are compared with ordinal, case-sensitive string equality; any other
            // id, including null, ends in the exception below.
            if (operationId == "GetContextRelationships")
                result = GetContextRelationships(session, contextEntity, inputViewDatas, filter);
            else if(operationId=="GetDiagramContextRelationships")
                result = GetDiagramContextRelationships(session, contextEntity, inputViewDatas, filter);
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return result;
        }

	}
}
