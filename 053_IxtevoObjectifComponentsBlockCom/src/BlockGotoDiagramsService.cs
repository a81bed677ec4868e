/*
 * Answers the "FindDiagrams" request for block-model elements by delegating to the core
 * goto-diagrams service and then widening its answer with the diagrams of related elements.
 * FindDiagrams resolves the element named in the input FindDiagramsInfoViewData and gets the core
 * result for it. It then asks FindDiagramsToMerge for more result sets and appends their diagrams,
 * skipping any whose id is already present (version ignored). The extra sets come from running the
 * core service again on a block's containers, on an element's block or on a signal, and from
 * listing a block's own internal block diagrams. The core service learns which element to search
 * from the shared info view data, which each extra lookup overwrites in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    public class BlockGotoDiagramsService : IModelService
    {
        //maintain at the same point as in the service, otherwise the interface won't be applicable
        private const String ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.GotoDiagramsService";
        /// <summary>
        /// Both the operation this service accepts and the operation it requests from the core
        /// service at ServiceId.
        /// </summary>
        private const String OperationId = "FindDiagrams";

        /// <summary>
        /// Only an exact, case-sensitive match of "FindDiagrams" is served; any other id, null
        /// included, throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;

            if (operationId == OperationId)
            {
                resultViewData = FindDiagrams(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Throws if the inputs carry no FindDiagramsInfoViewData, or if the core service returns
        /// anything other than a SelectDiagramsDialogData.
        /// </summary>
        public ViewData FindDiagrams(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            FindDiagramsInfoViewData infoViewData = inputViewDatas.FirstOrDefault(cur => cur is FindDiagramsInfoViewData) as FindDiagramsInfoViewData;
            if (infoViewData == null)
            {
                throw new Exception();
            }

            EntityId entityId = infoViewData.FindDiagramsForEntityId;
            // The requested element is loaded so that its runtime type can decide, in
            // FindDiagramsToMerge, which related elements are searched as well.
            object currentContextEntity = EntityService.QueryEntity(session, entityId);

            // The unchanged inputs are forwarded, so the core service reads the same info view
            // data and searches for the element given by entityId; the caller's filters are not
            // passed on.
            SelectDiagramsDialogData result = ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, currentContextEntity, inputViewDatas, Enumerable.Empty<Filter>()) as SelectDiagramsDialogData;
            if (result == null)
            {
                throw new Exception();
            }

            List<SelectDiagramsDialogData> diagramsToMerge = FindDiagramsToMerge(session, inputViewDatas, currentContextEntity);
            foreach (SelectDiagramsDialogData diagramsToMergeItem in diagramsToMerge)
            {
                // Diagrams with a null EntityId in the merged sets are dropped, since they cannot
                // be compared.
                foreach (ResultDiagramViewData diagram in diagramsToMergeItem.Diagrams.Items.Where(i => i.EntityId != null))
                {
                    // The result list is re-read on every check, so a diagram added from an
                    // earlier set also blocks later duplicates. Example: if the core result holds
                    // D1 v2 and a container set holds D1 v3 and D2, only D2 is appended.
                    if (result.Diagrams.Items.Where(ri => ri.EntityId != null).All(cur => !cur.EntityId.EqualsIgnoreVersion( diagram.EntityId)))
                    {
                        result.Diagrams.Add(diagram);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the related elements by the runtime type of the context entity; the first matching
        /// branch wins, and an entity of any other type yields an empty list.
        /// </summary>
        private static List<SelectDiagramsDialogData> FindDiagramsToMerge(RiaSession session, IEnumerable<ViewData> inputViewDatas, object currentContextEntity)
        {
            FindDiagramsInfoViewData infoViewData = inputViewDatas.FirstOrDefault(cur => cur is FindDiagramsInfoViewData) as FindDiagramsInfoViewData;
            List<SelectDiagramsDialogData> diagramsToMerge = new List<SelectDiagramsDialogData>();

            if (currentContextEntity is Block)
            {
                Block block = currentContextEntity as Block;
                // Each part aggregation that contains this block is searched through the core
                // service, and then the block's own internal block diagrams are added as one more
                // set.
                foreach (BlockAggregation part in block.Containers)
                {
                    FindDiagramsToMerge(session, inputViewDatas, infoViewData, part, diagramsToMerge);
                }
                AddChildInternalBlockDiagrams(session, inputViewDatas, block, diagramsToMerge);
            }
            else if (currentContextEntity is BlockAggregation)
            {
                // For an aggregation, part node, internal block diagram or reference property, the
                // related element is the block it points to, searched once through the core
                // service.
                Block block = (currentContextEntity as BlockAggregation).Part;
                FindDiagramsToMerge(session, inputViewDatas, infoViewData, block, diagramsToMerge);
            }
            else if (currentContextEntity is PartNode)
            {
                Block block = (currentContextEntity as PartNode).BlockAggregation.Part;
                FindDiagramsToMerge(session, inputViewDatas, infoViewData, block, diagramsToMerge);
            }
            else if (currentContextEntity is InternalBlockDiagram)
            {
                Block block = (currentContextEntity as InternalBlockDiagram).Block;
                FindDiagramsToMerge(session, inputViewDatas, infoViewData, block, diagramsToMerge);
            }
            else if (currentContextEntity is ReferenceProperty)
            {
                Block block = (currentContextEntity as ReferenceProperty).Block;
                FindDiagramsToMerge(session, inputViewDatas, infoViewData, block, diagramsToMerge);
            }
            else if (currentContextEntity is StandardPort)
            {
                // For these port kinds the search restarts with the port's block, so the result
                // equals that of the Block branch: its containers plus its internal block
                // diagrams.
                Block block = (currentContextEntity as StandardPort).Block;
                diagramsToMerge = FindDiagramsToMerge(session, inputViewDatas, block);
            }
            else if (currentContextEntity is FlowPort)
            {
                Block block = (currentContextEntity as FlowPort).Block;
                diagramsToMerge = FindDiagramsToMerge(session, inputViewDatas, block);
            }
            else if (currentContextEntity is Port)
            {
                Block block = (currentContextEntity as Port).Block;
                diagramsToMerge = FindDiagramsToMerge(session, inputViewDatas, block);
            }
            else if (currentContextEntity is SignalProperty)
            {
                // For a signal property, the signal itself is searched.
                Signal signal = (currentContextEntity as SignalProperty).Signal;
                FindDiagramsToMerge(session, inputViewDatas, infoViewData, signal, diagramsToMerge);
            }

            return diagramsToMerge;
        }

        /// <summary>
        /// Lists the internal block diagrams of contextBlock as one SelectDiagramsDialogData and
        /// appends it to diagramsToMerge, even when it is empty.
        /// </summary>
        private static void AddChildInternalBlockDiagrams(RiaSession session, IEnumerable<ViewData> inputViewDatas, Block contextBlock, List<SelectDiagramsDialogData> diagramsToMerge)
        {
            // The candidate view data services come from the DiagramTypeInformationViewData
            // entries of the inputs, so only diagram kinds named by the caller can be listed.
            List<IEntityViewDataService> entityViewDataServices = new CoreComponent.CoreServices.GotoDiagramsService().GetEntityViewDataServicesFromViewTypes(session, inputViewDatas.OfType<DiagramTypeInformationViewData>());
            SelectDiagramsDialogData data = new SelectDiagramsDialogData();
            data.Diagrams = new ViewDataCollection<ResultDiagramViewData>();
            foreach (InternalBlockDiagram diagram in contextBlock.InternalBlockDiagrams)
            {
                var diagramId = EntityService.GetEntityId(session, diagram);
                IDomainEntityWrapper diagramWrapper = EntityService.GetWrapperInstance(session, diagram.Instance.SubtypeName);
                // If no service matches the diagram's wrapper type this is null, and the
                // diagram is skipped.
                IEntityViewDataService entityViewDataService = entityViewDataServices.FirstOrDefault(vds => vds.EntityType.IsAssignableFrom(diagramWrapper.GetType()));
                if (entityViewDataService == null)
                {
                    continue;
                }
                // The first service whose entity type accepts the diagram's wrapper type supplies
                // the view data type name.
                ResultDiagramViewData resultDiagram =
                    new ResultDiagramViewData
                        {
                            Name = diagram.Name,
                            EntityId = diagramId,
                            ViewDataTypeId = entityViewDataService.ViewDataType.FullName,
                            StereoTypeName = diagram.StereoType.Name,
                            StereoTypeHierarchy = diagram.StereoType.GetStereoTypeHierarchy(session)
                        };
                data.Diagrams.Add(resultDiagram);
            }
            diagramsToMerge.Add(data);
        }

        /// <summary>
        /// Runs the core service for one related element by first pointing the shared info view
        /// data at it, then appends the cast result as is, which is null if the service returns
        /// another type.
        /// </summary>
        private static void FindDiagramsToMerge(RiaSession session, IEnumerable<ViewData> inputViewDatas, FindDiagramsInfoViewData infoViewData, object contextEntity, List<SelectDiagramsDialogData> diagramsToMerge)
        {
            // This overwrite is how the core service learns the target, since the same input list
            // is forwarded. It also leaves the info view data pointing at this element after the
            // call.
            infoViewData.FindDiagramsForEntityId = EntityService.GetEntityId(session, contextEntity);
            SelectDiagramsDialogData findResult = ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, contextEntity, inputViewDatas, Enumerable.Empty<Filter>()) as SelectDiagramsDialogData;
            diagramsToMerge.Add(findResult);
        }
    }
}
