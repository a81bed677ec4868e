/*
 * Maps a Mail entity to and from MailDescriptionViewData, the detailed form that also carries
 * body, recipients, priority, thread topic, attachment relationships and extending children.
 * Reading copies the scalar fields and loads extending entities under the "AdditionalChildren"
 * key. It then builds both child collections through ViewDataServiceFactory, passing grand-child
 * counts that are fetched only at depth 1. Writing copies the same fields back, saves the Mail,
 * then syncs its owned attachment list. CreateEntity hangs a new Mail under a Mailbox or IElement
 * parent and unwraps IDomainEntityWrapper parents recursively.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class MailDescriptionViewDataService : EntityViewDataServiceBase<MailDescriptionViewData, Mail>
    {
        /// <summary>
        /// With a null sourceEntity only OwnerEntityId is filled, from parentEntity when one is
        /// given; every other field keeps its default.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MailDescriptionViewData resultViewData, object parentEntity, Mail sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            IEnumerable<KeyValuePair<object, Type>> refObjects = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                refObjects = ViewDataServiceFactory.LoadExtendingEntities<MailDescriptionViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                
                // Grand-child counts are fetched only when depth is 1; at any other depth null is
                // handed to both collection queries below.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                
                resultViewData.Subject = sourceEntity.Subject;
                resultViewData.Body = sourceEntity.Body;
                resultViewData.To = sourceEntity.To;
                resultViewData.CC = sourceEntity.CC;
                resultViewData.Bcc = sourceEntity.Bcc;
                resultViewData.From = sourceEntity.From;
                resultViewData.MailPriority = sourceEntity.MailPriority;
                resultViewData.ReceiveDateTime = sourceEntity.ReceiveDateTime;
                resultViewData.ThreadTopic = sourceEntity.ThreadTopic;
                resultViewData.Seen = sourceEntity.Seen;
                // The attachment relationships go through GetItems with their property name and
                // the filters, and only that result is projected into
                // MailDescriptionAttachmentViewData.
                var sortedAttachments = GetItems(session, sourceEntity.MailAttachmentRships, nameof(Mail.MailAttachmentRships), filter);
                resultViewData.MailAttachmentRships = ViewDataServiceFactory.QueryViewDataCollection<MailDescriptionAttachmentViewData>(session, sortedAttachments, depth, filter, grandChildCounts);
                // Extending entities arrive as object/Type pairs, so they are projected into the
                // base ViewData type rather than into one specific view data class.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, refObjects, depth, filter, grandChildCounts);

                // A Mail without an Owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }

        /// <summary>
        /// Ten scalar fields are copied back. SaveOwnedEntityList runs only after SaveOrUpdate,
        /// with the saved Mail passed as the owner of the MailAttachmentRship list.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Mail targetEntity, MailDescriptionViewData sourceViewData)
        {
            targetEntity.Subject = sourceViewData.Subject;
            targetEntity.Body = sourceViewData.Body;
            targetEntity.To = sourceViewData.To;
            targetEntity.CC = sourceViewData.CC;
            targetEntity.Bcc = sourceViewData.Bcc;
            targetEntity.From = sourceViewData.From;
            targetEntity.MailPriority = sourceViewData.MailPriority;
            targetEntity.ReceiveDateTime = sourceViewData.ReceiveDateTime;
            targetEntity.ThreadTopic = sourceViewData.ThreadTopic;
            targetEntity.Seen = sourceViewData.Seen;
            
            session.SaveOrUpdate(targetEntity);
            
            ViewDataServiceFactory.SaveOwnedEntityList<MailAttachmentRship, MailDescriptionAttachmentViewData>(session, targetEntity, targetEntity.MailAttachmentRships, sourceViewData.MailAttachmentRships);
        }

        /// <summary>
        /// A Mailbox parent becomes the Mail's Mailbox, and an IElement parent receives the Mail
        /// through AddItemToOwnedElements. A wrapper is unwrapped with GetInstance and tried again,
        /// so nested wrappers unwrap one level per call. Any other parent type yields null.
        /// </summary>
        protected override Mail CreateEntity(RiaSession session, object parentEntity)
        {
            Mail newObject = null;
            if (parentEntity is Mailbox parentMailbox)
            {
                newObject = new Mail();
                newObject.Mailbox = parentMailbox;
            }
            else if (parentEntity is IElement parentElement)
            {
                newObject = new Mail();
                parentElement.AddItemToOwnedElements(newObject);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newObject = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newObject;
        }
    }
}
