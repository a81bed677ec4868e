/*
 * Maps attribute entities to and from the AttributeDialogData used by an attribute dialog.
 * CopyFromEntity fills the view data in one of two ways. For an existing attribute it renders a
 * declaration signature in the attribute's language, copies its fields and queries nested Element
 * and ElementVariation view data. For a new attribute it takes the language, owner id and initial
 * nested data from the parent. CopyToEntity hands name, signature and language to LCServer, copies
 * the plain fields and nested data, then saves. The CreateEntity overloads attach a new attribute
 * to its parent and default its language.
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
    public  class AttributeDialogDataService : EntityViewDataServiceBase<AttributeDialogData,IAttribute>
    {
        protected override void CopyFromEntity(RiaSession session, AttributeDialogData resultViewData, object parentEntity, IAttribute sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			// One level shallower than the dialog, clamped at zero: depth 2 gives 1, while depth 1
			// or 0 gives 0 rather than -1.
			int childDepth = Math.Max(0, depth - 1);
			IPackage enclosingPackage = null;
			// A ClassNode parent is replaced by its Class so that the IElement casts and the owner
			// id below refer to the class itself.
			if (parentEntity is ClassNode) 
			{
				parentEntity = ((ClassNode)parentEntity).Class;
			}
			if (sourceEntity != null) 
			{
				string language = sourceEntity.GetAssignedLanguage();
				// An undefined language falls back to MODELING, so LC.GetLanguage always gets a
				// concrete language name.
				if (language == LANGUAGE.UNDEFINED) language = LANGUAGE.MODELING;
				ILanguage loc = LC.GetLanguage(language);
				LanguageElementType ofrtToGenerate = LCServer.GetBasicLanguageElementType(sourceEntity);
				string sig = null;
				DateTime timeStamp;
				// Builds the attribute's declaration tree in the chosen language, ignoring
				// language groups; Generate then renders that tree to the signature text.
				IList<object> ofrt = LCServer.ConstructTreeAsList(ofrtToGenerate | LanguageElementType.DECLARATION, sourceEntity, loc, TreeWalkerConstructOptions.IgnoreLanguageGroup, true, out timeStamp);
				// A failed generation throws with a message key instead of leaving Signature
				// empty.
				if (!loc.Generate(ofrtToGenerate | LanguageElementType.DECLARATION, ofrt, out sig)) {
                    throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");
                }
				resultViewData.Signature = sig;
				resultViewData.AssignedLanguage = language;
				enclosingPackage = sourceEntity.GetEnclosingPackage();
			}
			else if (parentEntity != null) 
			{
				// A new attribute inherits the parent's language, with the same MODELING fallback;
				// this assumes the parent is an IElement.
				resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
				if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED) resultViewData.AssignedLanguage = LANGUAGE.MODELING;
				enclosingPackage = ((IElement)parentEntity).GetEnclosingPackage();
			}
			DatabaseUser dbuser = session.GetDatabaseUser();
			// Tab positions are loaded per database user and keyed by the view data type;
			// CopyToEntity saves them under the same type.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session,dbuser, resultViewData.GetType());
			if (sourceEntity != null) 
			{
				// Grandchild counts are fetched only when the dialog is loaded at depth 1.
				if (depth == 1) 
				{
					var iEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, iEntityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Note = sourceEntity.Note;
				resultViewData.ByteArrayFormat = sourceEntity.ByteArrayFormat;
				resultViewData.LargeTextFormat = sourceEntity.LargeTextFormat;
				// Nested view data is queried at the dialog's own depth and filter, while a new
				// attribute gets it initialised from the parent instead.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType,depth, filter);
				resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType,depth, filter);
				if (sourceEntity.Owner != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
			}
			else 
			{
				if (parentEntity != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType,depth, filter);
				resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType,depth, filter);
			}
			if (enclosingPackage != null) 
			{
				// The type selection list comes from the enclosing package, one level shallower
				// than the dialog.
				resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<TypeSelectionViewData>(session, enclosingPackage, childDepth, filter);
			}
        }
        protected override void CopyToEntity(RiaSession session, IAttribute targetEntity, AttributeDialogData sourceViewData)
        {
			// Name, signature and language go to UpdateTechnicalPart before the plain fields are
			// copied onto the entity.
			LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			targetEntity.ByteArrayFormat = sourceViewData.ByteArrayFormat;
			targetEntity.LargeTextFormat = sourceViewData.LargeTextFormat;
			// Nested view data is written only when the client sent it, so a null section leaves
			// the entity's data unchanged.
			if (sourceViewData.Element != null) ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			if (sourceViewData.ElementVariation != null) ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
			// Persisting comes last, after every field and nested section has been applied.
			session.SaveOrUpdate(targetEntity);
        }
        protected override IAttribute CreateEntity(RiaSession session, object parentEntity, AttributeDialogData sourceViewData)
        {
			IAttribute entity = CreateEntity(session, parentEntity);
			// An empty language from the client is replaced by the parent's, then an undefined
			// language becomes MODELING.
			if (string.IsNullOrEmpty(sourceViewData.AssignedLanguage)) sourceViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
			if (sourceViewData.AssignedLanguage == LANGUAGE.UNDEFINED) sourceViewData.AssignedLanguage = LANGUAGE.MODELING;
			return entity;
        }
     
        protected override IAttribute CreateEntity(RiaSession session, object parentEntity)
        {
			IAttribute entity = null;
			// IClass is tested first and sets Parent, while any other IElement adds the attribute
			// to its owned elements.
			if (parentEntity is IClass) 
			{
				var scClass = (IClass)parentEntity;
				entity = new IAttribute();
				entity.Parent = scClass;
			}
			else if (parentEntity is IElement) 
			{
				IElement element = (IElement)parentEntity;
				entity = new IAttribute();
				element.AddItemToOwnedElements(entity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) 
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;

        }
    }
}
