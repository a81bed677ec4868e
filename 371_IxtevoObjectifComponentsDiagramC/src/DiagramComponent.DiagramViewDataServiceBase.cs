/*
 * Services that fill dialog view data for diagram nodes and printing, and copy node geometry back
 * to entities. The dialog services for node context and printing build their child collections
 * (entries, printers, page sizes) through ViewDataServiceFactory from source lists that are
 * created empty. The node dialog service copies ZIndex, Width, X, Y and Height in both directions.
 * Before writing back, it checks the entity version. It creates new nodes under an element parent,
 * unwrapping wrapped parents first.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using P = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using E = Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    
    
    /// <summary>
    /// Entries comes from the factory over an empty source list, and the incoming depth and filter
    /// are passed through unchanged rather than nextDepth.
    /// </summary>
    public class ShowNodeContextDialogDataService : EntityViewDataServiceBase<P.ShowNodeContextDialogData, object> {
        protected override void CopyFromEntity(RiaSession session, P.ShowNodeContextDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // nextDepth is clamped at zero, so depth 3 gives 2 and depth 0 gives 0 instead of -1.
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<object> entrySourceList = new List<object>();
            // Entries
            resultViewData.Entries = ViewDataServiceFactory.QueryViewDataCollection<P.ShowNodeContextEntryViewData>
            (session, entrySourceList, depth, filter);
        }
    }
    
    
    /// <summary>
    /// CopyFromEntity has an empty body, so entry view data is left exactly as the base class and
    /// factory supply it.
    /// </summary>
    public class ShowNodeContextEntryViewDataService : EntityViewDataServiceBase<P.ShowNodeContextEntryViewData, object> {
        protected override void CopyFromEntity(RiaSession session, P.ShowNodeContextEntryViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }
    
    
    /// <summary>
    /// Printers follows the same pattern as Entries above: an empty source list, with the original
    /// depth and filter handed to the factory.
    /// </summary>
    public class PrintDiagramDialogDataService : EntityViewDataServiceBase<P.PrintDiagramDialogData, object> {
        protected override void CopyFromEntity(RiaSession session, P.PrintDiagramDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<object> printerSourceList = new List<object>();
            // Printers
            resultViewData.Printers = ViewDataServiceFactory.QueryViewDataCollection<P.PrintDiagramDialogPrinterViewData>
            (session, printerSourceList, depth, filter);
        }
    }
    
    
    /// <summary>
    /// Each printer's PageSizes collection is queried from an empty list, passing depth and filter
    /// as received.
    /// </summary>
    public class PrintDiagramDialogPrinterViewDataService : EntityViewDataServiceBase<P.PrintDiagramDialogPrinterViewData, object> {
        protected override void CopyFromEntity(RiaSession session, P.PrintDiagramDialogPrinterViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<object> pageSizeSourceList = new List<object>();
            // PageSizes
            resultViewData.PageSizes = ViewDataServiceFactory.QueryViewDataCollection<P.PrintDiagramDialogPrinterPageSizeViewData>
            (session, pageSizeSourceList, depth, filter);
        }
    }
    
    
    /// <summary>
    /// No fields are copied here, so page size view data is left as supplied.
    /// </summary>
    public class PrintDiagramDialogPrinterPageSizeViewDataService : EntityViewDataServiceBase<P.PrintDiagramDialogPrinterPageSizeViewData, object> {
        protected override void CopyFromEntity(RiaSession session, P.PrintDiagramDialogPrinterPageSizeViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }
    
    
    public class BaseNodeDialogDataService : EntityViewDataServiceBase<P.BaseNodeDialogData, E.IAbstractDiagramNode> {
        
        /// <summary>
        /// When a node is given, its five geometry values and its owner's id are copied. When no
        /// node is given, only OwnerEntityId is taken from parentEntity, and if both are null
        /// nothing is set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, P.BaseNodeDialogData resultViewData, object parentEntity, E.IAbstractDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            
            if (sourceEntity != null) {
                
                // ZIndex
                resultViewData.ZIndex = sourceEntity.ZIndex;
                
                // Width
                resultViewData.Width = sourceEntity.Width;
                
                // X
                resultViewData.X = sourceEntity.X;
                
                // Y
                resultViewData.Y = sourceEntity.Y;
                
                // Height
                resultViewData.Height = sourceEntity.Height;
                /* Source: IAbstractDiagramNode.Owner -> OwnerEntityId
                 */
                if (sourceEntity.Owner != null) {
                    // If Owner is null, OwnerEntityId is left at whatever value the view data
                    // already held.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else {
                // Parent is not defined, searching for
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        
        /// <summary>
        /// The version carried in the view data must match the entity's current version. For
        /// example, if the dialog was read at version 4 and another save raised it to 5, a
        /// MultiUserException with EntityVersionConflict is thrown before any field is written.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, E.IAbstractDiagramNode targetEntity, P.BaseNodeDialogData sourceViewData) {
            long currentVersion = EntityService.GetEntityVersion(targetEntity);
            if (currentVersion != sourceViewData.Version) {
                throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }
            /* Source: IAbstractDiagramNode */
            
            // ZIndex
            targetEntity.ZIndex = sourceViewData.ZIndex;
            
            // Width
            targetEntity.Width = sourceViewData.Width;
            
            // X
            targetEntity.X = sourceViewData.X;
            
            // Y
            targetEntity.Y = sourceViewData.Y;
            
            // Height
            targetEntity.Height = sourceViewData.Height;
            // Saving comes after all five assignments, so the persisted entity carries the
            // complete set of copied values.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Returns null when the parent is neither an IElement nor an IDomainEntityWrapper.
        /// </summary>
        protected override E.IAbstractDiagramNode CreateEntity(RiaSession session, object parentEntity) {
            E.IAbstractDiagramNode newEntity = null;
            // IElement is tested first, so a parent that is both an IElement and a wrapper takes
            // this branch.
            if (typeof(E.IElement).IsAssignableFrom(parentEntity.GetType())) {
                E.IElement parent = ((E.IElement)(parentEntity));
                newEntity = new E.IAbstractDiagramNode();
                newEntity.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped through GetInstance and the method recurses, so nested
                // wrappers are peeled until an element or another type is reached.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return newEntity;
        }
    }
}
