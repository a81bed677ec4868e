/*
 * Schedules automatic revisions of whichever source elements a connector refers to, both when the
 * connector is saved and when it is deleted. A connector exposes six separate source references: a
 * block aggregation, a flow port, a flow port part, a reference property, a standard port and a
 * standard port part. Each reference is tested on its own, so every one that is set is revised,
 * not just the first one found. The revisions are deferred to the commit of the session's
 * transaction.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the source elements of a connector.
    /// </summary>
    public class ConnectorRelationshipExtension : EntityWrapperExtensionBase<ConnectorRelationship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Creation and modification both trigger this extension.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, ConnectorRelationship entity)
        {
            // Six independent checks follow; a null reference is simply passed over, and the order
            // of the checks does not affect which elements are revised.
            if (entity.SourceBlockAggregation != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceBlockAggregation);
            }
            if (entity.SourceFlowPort != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceFlowPort);
            }
            if (entity.SourceFlowPortPart != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceFlowPortPart);
            }
            if (entity.SourceReferenceProperty != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceReferenceProperty);
            }
            if (entity.SourceStandardPort != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceStandardPort);
            }
            if (entity.SourceStandardPortPart != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceStandardPortPart);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, ConnectorRelationship entity)
        {
            // On delete, the same six references are checked. A source is revised only if it is
            // present and not itself marked deleted in the session. For example, if the connector
            // and its source flow port are deleted together, only the other sources that are still
            // set get a revision.
            if (entity.SourceBlockAggregation != null && !entity.SourceBlockAggregation.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceBlockAggregation);
            }
            if (entity.SourceFlowPort != null && !entity.SourceFlowPort.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceFlowPort);
            }
            if (entity.SourceFlowPortPart != null && !entity.SourceFlowPortPart.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceFlowPortPart);
            }
            if (entity.SourceReferenceProperty != null && !entity.SourceReferenceProperty.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceReferenceProperty);
            }
            if (entity.SourceStandardPort != null && !entity.SourceStandardPort.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceStandardPort);
            }
            if (entity.SourceStandardPortPart != null && !entity.SourceStandardPortPart.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceStandardPortPart);
            }
        }
    }
}
