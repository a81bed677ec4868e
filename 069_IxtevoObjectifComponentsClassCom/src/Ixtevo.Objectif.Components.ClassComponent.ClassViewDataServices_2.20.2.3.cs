/*
 * Maps method entities to and from the MethodDialogData used by a method dialog. CopyFromEntity
 * records the owning class name and resolves the method's language with a MODELING fallback. For
 * an existing method it renders a declaration signature, copies its kind, note and partial flags,
 * and queries nested Element view data. For a new method it defaults the kind and initialises
 * nested data from the parent. CopyToEntity passes name, signature and language to LCServer,
 * copies the fields, writes Element if present and saves. CreateEntity fills in a default
 * signature and language before the entity is populated.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class MethodDialogDataService : EntityViewDataServiceBase<MethodDialogData, IMethod>
{
    protected override void CopyFromEntity(RiaSession session, MethodDialogData resultViewData, object parentEntity, IMethod sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // One level shallower than the dialog and never negative: depth 3 gives 2, while depth 0
        // gives 0.
        int childDepth = Math.Max(0, depth - 1);
        IPackage enclosingPackage = null;
        // A ClassNode parent is swapped for its Class before the class-name and IElement checks
        // below.
        if (parentEntity is ClassNode)
        {
            parentEntity = ((ClassNode)parentEntity).Class;
        }
        // ClassName is filled only when the resolved parent is an IClass; otherwise it is left
        // untouched.
        if (parentEntity is IClass)
        {
            var parentClass = parentEntity as IClass;
            resultViewData.ClassName = parentClass.Name;
        }
        if (sourceEntity != null)
        {
            // An undefined language becomes MODELING before the language object is looked up.
            string language = sourceEntity.GetAssignedLanguage();
            if (language == LANGUAGE.UNDEFINED) language = LANGUAGE.MODELING;
            ILanguage loc = LC.GetLanguage(language);
            LanguageElementType ofrtToGenerate = LCServer.GetBasicLanguageElementType(sourceEntity);
            string sig = null;
            DateTime timeStamp;
            // Builds the declaration tree of the method, ignoring language groups, and Generate
            // renders it as the signature string.
            IList<object> ofrt = LCServer.ConstructTreeAsList(ofrtToGenerate | LanguageElementType.DECLARATION, sourceEntity, loc, TreeWalkerConstructOptions.IgnoreLanguageGroup, true, out timeStamp);
            // A failed rendering throws with a message key rather than returning view data without
            // a signature.
            if (!loc.Generate(ofrtToGenerate | LanguageElementType.DECLARATION, ofrt, out sig))
            {
                throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");
            }
            resultViewData.Signature = sig;
            resultViewData.AssignedLanguage = language;
            enclosingPackage = sourceEntity.GetEnclosingPackage();
        }
        else if (parentEntity != null)
        {
            // A new method takes its language and enclosing package from the parent, which is cast
            // to IElement.
            resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
            if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED) resultViewData.AssignedLanguage = LANGUAGE.MODELING;
            enclosingPackage = ((IElement)parentEntity).GetEnclosingPackage();
        }
        // A new method starts as METHODKIND_METHOD, while an existing method's kind is copied from
        // the entity further down.
        if (sourceEntity == null)
        {
            resultViewData.Kind = MethodKind.METHODKIND_METHOD;
        }
        DatabaseUser dbuser = session.GetDatabaseUser();
        resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session,dbuser, resultViewData.GetType());
        if (sourceEntity != null)
        {
            // Grandchild counts are computed only for a depth-1 load.
            if (depth == 1)
            {
                var iEntityId = EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, iEntityId);
            }
            resultViewData.Name = sourceEntity.Name;
            resultViewData.Kind = sourceEntity.Kind;
            resultViewData.Note = sourceEntity.Note;
            resultViewData.IsPartial = sourceEntity.IsPartial;
            resultViewData.IsPartialDefinition = sourceEntity.IsPartialDefinition;
            // Only Element view data is loaded for methods, with no ElementVariation section.
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType,depth, filter);
            if (sourceEntity.Owner != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
        else
        {
            // With no method yet, the owner id is the parent's, and Element is initialised from
            // the parent rather than queried.
            if (parentEntity != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType,depth, filter);
        }
        if (enclosingPackage != null)
        {
            // Type choices come from the enclosing package at childDepth.
            resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<TypeSelectionViewData>(session, enclosingPackage, childDepth, filter);
        }
    }
    protected override void CopyToEntity(RiaSession session, IMethod targetEntity, MethodDialogData sourceViewData)
    {
			targetEntity.Kind = sourceViewData.Kind;
			// UpdateTechnicalPart receives the dialog's name, signature and language before the
			// individual fields are assigned.
			LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Kind = sourceViewData.Kind;
			targetEntity.Note = sourceViewData.Note;
			targetEntity.IsPartial = sourceViewData.IsPartial;
			targetEntity.IsPartialDefinition = sourceViewData.IsPartialDefinition;
			// Element is applied only when present, and the method is saved after all assignments.
			if (sourceViewData.Element != null) ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			session.SaveOrUpdate(targetEntity);
    }
    protected override IMethod CreateEntity(RiaSession session, object parentEntity, MethodDialogData sourceViewData)
    {
			IMethod entity = CreateEntity(session, parentEntity);
			// With no signature, one is built from the name with spaces turned into underscores,
			// and the kind is forced to METHODKIND_METHOD. For example, the name "Compute Total"
			// gives "nothing Compute_Total()".
			if (string.IsNullOrEmpty(sourceViewData.Signature))
			{
				sourceViewData.Signature = string.Format("nothing {0}()",sourceViewData.Name.Replace(" ","_"));
				sourceViewData.Kind = MethodKind.METHODKIND_METHOD;
			}
			// An empty language is taken from the parent, and an undefined one becomes MODELING.
			if (string.IsNullOrEmpty(sourceViewData.AssignedLanguage)) sourceViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
			if (sourceViewData.AssignedLanguage == LANGUAGE.UNDEFINED) sourceViewData.AssignedLanguage = LANGUAGE.MODELING;
			return entity;
    }
    protected override IMethod CreateEntity(RiaSession session, object parentEntity)
    {
			IMethod entity = null;
			// An IClass parent gets the method through Parent; any other IElement adds it to its
			// owned elements.
			if (parentEntity is IClass) 
			{
				var scClass = (IClass)parentEntity;
				entity = new IMethod();
				entity.Parent = scClass;
			}
			else if (parentEntity is IElement) 
			{
				IElement element = (IElement)parentEntity;
				entity = new IMethod();
				element.AddItemToOwnedElements(entity);
			}
			else if ( typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) 
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;

    }
}}
