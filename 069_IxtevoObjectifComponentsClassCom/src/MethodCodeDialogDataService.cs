/*
 * Fills and saves the dialog data used to edit a method's code. Reading generates the method's
 * declaration signature in its assigned language, falling back to the modeling language when none
 * is assigned. It then copies the technical name, the script, the nested code view data one level
 * shallower, and the owner id. Writing checks the version, copies name and script, and clears,
 * inserts or updates the nested code before saving the method. New methods are attached to a
 * class, to another element, or to the instance inside a domain wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using ParserExtensions = Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class MethodCodeDialogDataService : EntityViewDataServiceBase<MethodCodeDialogData, IMethod>
    {
        protected override void CopyFromEntity(RiaSession session, MethodCodeDialogData resultViewData, object parentEntity, IMethod sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested code is loaded one level shallower, and Math.Max keeps the depth from
            // going negative: depth 3 gives 2, while depth 0 stays 0.
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                string language =
                    sourceEntity.GetAssignedLanguage();

                if (language == LANGUAGE.UNDEFINED)
                    language = LANGUAGE.MODELING;

                ILanguage langCtx = LC.GetLanguage(language);
                Const.LanguageElementType basicType = LCServer.GetBasicLanguageElementType(sourceEntity);
                string s = null;
                DateTime calculationStart;
                // A declaration tree is built for the method's basic element type combined with
                // the DECLARATION flag, then rendered by the language context. A false result
                // aborts the whole read with a message-key exception, so the view data never gets
                // a missing signature.
                if (!langCtx.Generate(basicType | Const.LanguageElementType.DECLARATION, LCServer.ConstructTreeAsList(basicType | Const.LanguageElementType.DECLARATION, sourceEntity, langCtx, ParserExtensions.TreeWalkerConstructOptions.RespectSemanticHierarchy, true, out calculationStart), out s))
                    throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");

                resultViewData.Signature = s;
                resultViewData.AssignedLanguage = language;
            }
            else
            {
                // With no method, only the language is derived, from the parent cast to IElement,
                // with the same UNDEFINED-to-MODELING fallback.
                if (parentEntity != null)
                {
                    resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
                    if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
                        resultViewData.AssignedLanguage = LANGUAGE.MODELING;
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only at depth 1 and handed to the nested code
                // query, which itself runs at newDepth.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Script = sourceEntity.Script;
                if (sourceEntity.Code != null)
                {
                    resultViewData.Code = ViewDataServiceFactory.QueryViewData<CodeViewData>(session, sourceEntity.Code, newDepth, filter, grandChildCounts);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                    return;
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    return;
                }
            }
        }


        protected override void CopyToEntity(RiaSession session, IMethod targetEntity, MethodCodeDialogData sourceViewData)
        {
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            targetEntity.TechnicalName = sourceViewData.TechnicalName;
            targetEntity.Script = sourceViewData.Script;

            // A null code in the view data removes the method's code reference.
            if (sourceViewData.Code == null)
            {
                targetEntity.Code = null;
            }
            else
            {
                if (sourceViewData.Code.IsTransient)
                {
                    // A new code with no owner id needs the method's id as its owner, so a
                    // transient method is saved first to obtain an id before the code is inserted.
                    if (sourceViewData.Code.OwnerEntityId == null)
                    {
                        if (targetEntity.IsEntityTransient)
                            session.Save(targetEntity);

                        sourceViewData.Code.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                    }

                    // The inserted code's id is resolved back to an entity so that the method
                    // references the stored code.
                    EntityId newCodeId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Code);
                    targetEntity.Code = EntityService.QueryEntity<ICode>(session, newCodeId);
                }
                else
                {
                    // For an existing code, the reference is switched only when the method has
                    // none or points to a different code id; the code's own fields are then
                    // updated through its service.
                    if ((targetEntity.Code == null) || (sourceViewData.Code.EntityId != EntityService.GetEntityId(session, targetEntity.Code)))
                        targetEntity.Code = EntityService.QueryEntity<ICode>(session, sourceViewData.Code.EntityId);

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Code);
                }
            }

            // The method is saved last, after its code reference is settled.
            session.SaveOrUpdate(targetEntity);
        }
        

        protected override IMethod CreateEntity(RiaSession session, object parentEntity)
        {
            IMethod entity = null;
            if (parentEntity is IClass)     
            {
                IClass parentClass = (IClass)parentEntity;
                entity = new IMethod();
                entity.Parent = parentClass;
            }
            else
            {
                if (parentEntity is IElement)
                {
                    IElement parentObject = (IElement)parentEntity;
                    entity = new IMethod();
                    parentObject.AddItemToOwnedElements(entity);
                }
                else
                {
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                        entity =
                            CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }
            return entity;
        }
    }
}
