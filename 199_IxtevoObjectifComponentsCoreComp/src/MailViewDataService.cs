/*
 * Maps a Mail entity to and from MailViewData, a compact form holding only subject, sender,
 * receive time, read flag and owner id. Reading copies those four fields plus the owner. Writing
 * copies the same four back and saves, leaving the Mail's other fields as stored. CreateEntity
 * uses the same parent rules as the detailed mail service.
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

    public class MailViewDataService : EntityViewDataServiceBase<MailViewData, Mail>
    {
        /// <summary>
        /// A null sourceEntity gives an otherwise empty view data whose OwnerEntityId comes from
        /// parentEntity, if one is supplied.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MailViewData resultViewData, object parentEntity, Mail sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Subject = sourceEntity.Subject;
                resultViewData.From = sourceEntity.From;
                resultViewData.ReceiveDateTime = sourceEntity.ReceiveDateTime;
                resultViewData.Seen = sourceEntity.Seen;
                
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
        /// Only Subject, From, ReceiveDateTime and Seen are written. Body, recipients and
        /// attachments on the entity keep their stored values, and no attachment sync happens here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Mail targetEntity, MailViewData sourceViewData)
        {
            targetEntity.Subject = sourceViewData.Subject;
            targetEntity.From = sourceViewData.From;
            targetEntity.ReceiveDateTime = sourceViewData.ReceiveDateTime;
            targetEntity.Seen = sourceViewData.Seen;
            
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A Mailbox parent is set as Mailbox, an IElement parent adopts the Mail, and a wrapper is
        /// unwrapped and retried. Any other parent returns null.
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
