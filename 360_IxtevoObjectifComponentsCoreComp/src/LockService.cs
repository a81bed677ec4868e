/*
 * Locks and unlocks model elements on behalf of a session, dispatched by ExecuteCommand over four
 * operation ids. Lock and Unlock act on the context entity when no input view datas are given, and
 * otherwise on the entity each view data's EntityId names. LockWithVersionCheck always works from
 * the input view datas and refuses an element whose stored version differs from the one the caller
 * holds. Each target may be an IElement or an IDomainEntityWrapper around one, and any other type
 * throws. Every operation returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class LockService : IModelService
    {
        public ViewData Lock(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // An empty input sequence means the context entity itself is the target; Count()
            // enumerates the whole sequence to decide this.
            if (inputViewDatas.Count() == 0)
            {
                LockElement(session, contextEntity);
            }
            else
            {
                foreach (var viewData in inputViewDatas)
                {
                    // Elements are looked up and locked one after another, so when a later one
                    // throws, Lock has already been called on the earlier ones.
                    LockElement(session, (EntityService.QueryEntity(session, viewData.EntityId)));
                }
            }
            return null;
        }

        private static void LockElement(RiaSession session, object objectToLock)
        {
            // Resolves the target either as an IElement directly or as the instance inside a
            // domain entity wrapper; a wrapper around a non-element also ends in the exception.
            var elementToLock = (objectToLock as IElement);
            if (elementToLock == null)
            {
                var ew = (objectToLock as IDomainEntityWrapper);
                if (ew != null)
                {
                    elementToLock = ew.GetInstance() as IElement;
                }
            }
            
            if (elementToLock == null)
            {
                throw new Exception(string.Format("Unable to lock element of Type <{0}>",objectToLock.GetType().FullName));
            }

            elementToLock.Lock(session);
        }

        public ViewData LockWithVersionCheck(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike Lock, the context entity is never used here, and an empty input sequence
            // locks nothing.
            foreach (var viewData in inputViewDatas)
            {
                var obj = EntityService.QueryEntity(session, viewData.EntityId);
                var elementToLock = (obj as IElement);
                if (elementToLock == null)
                {
                    var ew = (obj as IDomainEntityWrapper);
                    if (ew != null)
                    {
                        elementToLock = ew.GetInstance() as IElement;
                    }
                }
                
                if (elementToLock == null)
                {
                    throw new Exception(string.Format("Unable to lock element of Type <{0}>",obj.GetType().FullName));
                }
                
                // Compares the stored version with the version the caller's EntityId carries. For
                // example, a caller holding version 3 of an element now stored as version 4 gets
                // an EntityVersionConflict and that element is not locked. Elements earlier in the
                // sequence have already been locked at that point.
                if (elementToLock.Version != viewData.EntityId.Version)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "Unable to lock element. Version differs");
                }

                elementToLock.Lock(session);
            }
            return null;
        }
                
        public ViewData Unlock(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Mirrors Lock: an empty input sequence unlocks the context entity, otherwise each
            // entity named by an input view data.
            if (inputViewDatas.Count() == 0)
            {
                UnlockElement(session, contextEntity);
            }
            else
            {
                foreach (var viewData in inputViewDatas)
                {
                    UnlockElement(session, (EntityService.QueryEntity(session, viewData.EntityId)));
                }
            }
            return null;
        }

        private static void UnlockElement(RiaSession session, Object objectToLock)
        {
            // Same resolution as LockElement, with an unlock-specific message when no element can
            // be obtained.
            var elementToLock = (objectToLock as IElement);
            if (elementToLock == null)
            {
                var ew = (objectToLock as IDomainEntityWrapper);
                if (ew != null)
                {
                    elementToLock = ew.GetInstance() as IElement;
                }
            }

            if (elementToLock == null)
            {
                throw new Exception(string.Format("Unable to unlock element of Type <{0}>", objectToLock.GetType().FullName));
            }

            elementToLock.Unlock(session);
        }


        public ViewData UnlockAllElementsButFiles(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Without a session context the call does nothing and returns null; otherwise the work
            // is delegated to the session's database user.
            var context = session.GetContextOrDefault();
            if(context == null)
            {
                return null;
            }
            
            session.GetDatabaseUser().UnlockAllElementsButFiles(session);
            return null;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Matches operationId by exact string equality; an unknown id throws instead of
            // returning null.
            ViewData result = null;
            if (operationId == "Lock")
            {
                result = Lock(session, contextEntity, inputViewDatas, filter);
            }            
            else if (operationId == "Unlock")
            {
                result = Unlock(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LockWithVersionCheck")
            {
                result = LockWithVersionCheck(session, contextEntity, inputViewDatas, filter);
            }            
            else if (operationId == "UnlockAllElementsButFiles")
            {
                result = UnlockAllElementsButFiles(session, contextEntity, inputViewDatas, filter);
            }            
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }
    }
}
