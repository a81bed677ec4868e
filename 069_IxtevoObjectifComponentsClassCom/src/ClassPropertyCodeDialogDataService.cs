/*
 * Builds the data for a class property's code dialog and writes dialog edits back. CopyFromEntity
 * builds the property's declaration tree in its assigned language and has that language generate
 * the signature text, then copies the accessor settings and owner id and nests the code view one
 * depth level shallower. CopyToEntity first rejects edits made against an older entity version,
 * then clears, inserts, or re-points and updates the code before copying the accessor settings and
 * saving. CreateEntity attaches a new property to a class or another element, unwrapping wrapper
 * parents by calling itself again.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using ParserExtensions = Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
  /// <summary>
  /// Provides methods to create and retrieve <see cref="ClassPropertyCodeDialogData"/>.
  /// </summary>
  public class ClassPropertyCodeDialogDataService : EntityViewDataServiceBase<ClassPropertyCodeDialogData, IClassProperty>
  {
    //---------------------------------------------------------------------
    /// <summary>
    /// Copies properties from a <see cref="IClassProperty"/> to a <see cref="ClassPropertyCodeDialogData"/>.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ClassPropertyCodeDialogData resultViewData, object parentEntity,
      IClassProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // One level shallower than the caller, never negative: depth 2 gives 1, depth 1 or 0 gives
      // 0.
      int codeDepth = Math.Max(0, depth - 1);
      ICode codeProperty = null;
      // The source is viewed as an element, so this null check also covers a null source property.
      IElement elem = sourceEntity;
      if (elem != null)
      {
        string assLang = elem.GetAssignedLanguage();
        // The language is looked up from the name assigned to the element and is used for both
        // building the tree and generating text.
        ILanguage lang = LC.GetLanguage(assLang);
        LanguageElementType elementType = LCServer.GetBasicLanguageElementType(sourceEntity);
        string signature = null;
        // The basic element type is combined with the declaration flag, so both the tree and the
        // generated text describe the declaration only.
        IList<object> codeList = LCServer.ConstructTreeAsList(elementType | LanguageElementType.DECLARATION, sourceEntity, lang,
          ParserExtensions.TreeWalkerConstructOptions.WalkingCodeStatementList, true, out DateTime lastChange);
        if (!lang.Generate(elementType | LanguageElementType.DECLARATION, codeList, out signature))
        {
          // When generation fails, the message key is thrown and none of the values below are
          // copied.
          throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");
        }
        resultViewData.Signature = signature;
        resultViewData.AssignedLanguage = assLang;
        // The code is captured here, so the code view below is queried only when a source property
        // exists.
        codeProperty = elem.Code;
      }

      // Initialize grandchild counts
      GrandChildCounts grandChildCounts = null;
      if (sourceEntity != null)
      {
        // Grandchild counts are computed only when depth is exactly 1.
        if (depth == 1)
        {
          var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
        }
        resultViewData.TechnicalName = sourceEntity.TechnicalName;
        resultViewData.HasGetterCode = sourceEntity.HasGetterCode;
        resultViewData.HasSetterCode = sourceEntity.HasSetterCode;
        resultViewData.GetterAccessType = sourceEntity.GetterAccessType;
        resultViewData.SetterAccessType = sourceEntity.SetterAccessType;
        resultViewData.IsAutoImplemented = sourceEntity.IsAutoImplemented;
        resultViewData.HasAutoAttribute = sourceEntity.HasAutoAttribute;
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // No source property: the owner comes from the parent when one is given.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      if (codeProperty != null)
      {
        // The code view is queried at the reduced depth.
        resultViewData.Code = ViewDataServiceFactory.QueryViewData<CodeViewData>(session, codeProperty, codeDepth, filter);
      }
    }
    //---------------------------------------------------------------------

    /// <summary>
    /// Copies properties from a <see cref="ClassPropertyCodeDialogData"/> to a <see cref="IClassProperty"/>.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, IClassProperty targetEntity,
      ClassPropertyCodeDialogData sourceViewData)
    {
      // Handle concurrency exception
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        // A version mismatch throws before anything is changed, so stale dialog edits never reach
        // the entity.
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      // Three cases: null code clears it, code without an id is new and gets inserted, and any
      // other code is re-pointed if needed and updated.
      if (sourceViewData.Code == null)
      {
        targetEntity.Code = null;
      }
      else if (string.IsNullOrEmpty(sourceViewData.Code.Id))
      {
        if (sourceViewData.Code.OwnerEntityId == null)
        {
          // New code needs an owner id, so a property that is not yet saved is saved first to get
          // one.
          if (targetEntity.IsEntityTransient)
          {
            session.Save(targetEntity);
          }
          sourceViewData.Code.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
        }
        var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Code);
        // Inserting returns the new entity id, which is then used to load the code entity and
        // attach it.
        targetEntity.Code = EntityService.QueryEntity<ICode>(session, entityId);
      }
      else
      {
        {
          // The code is loaded again only when none is attached or the attached one has a
          // different id than the view data.
          if (targetEntity.Code == null ||
              sourceViewData.Code.EntityId != EntityService.GetEntityId(session, targetEntity.Code))
          {
            targetEntity.Code = EntityService.QueryEntity<ICode>
              (session, sourceViewData.Code.EntityId);
          }
          // Runs whether or not the code was re-pointed, so edits to the code itself are saved in
          // both cases.
          ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Code);
        }
      }

      // The accessor settings are copied after the code handling, and the property is saved last.
      targetEntity.TechnicalName = sourceViewData.TechnicalName;
      targetEntity.HasGetterCode = sourceViewData.HasGetterCode;
      targetEntity.HasSetterCode = sourceViewData.HasSetterCode;
      targetEntity.GetterAccessType = sourceViewData.GetterAccessType;
      targetEntity.SetterAccessType = sourceViewData.SetterAccessType;
      targetEntity.IsAutoImplemented = sourceViewData.IsAutoImplemented;
      targetEntity.HasAutoAttribute = sourceViewData.HasAutoAttribute;
      session.SaveOrUpdate(targetEntity);
    }
    //---------------------------------------------------------------------
    /// <summary>
    /// If parent is a <see cref="IClass"/> creates a new <see cref="IClassProperty"/> with that parent
    /// and returns it.
    /// If parent is a <see cref="IElement"/> creates a new <see cref="IClassProperty"/>,
    /// adds it to the owned elements and returns it.
    /// </summary>
    protected override IClassProperty CreateEntity(RiaSession session, object parentEntity)
    {
      IClassProperty ce = null;
      // The class check runs first, so a class parent becomes Parent and never reaches the
      // owned-elements branch.
      if (parentEntity is IClass)
      {
        IClass cl = parentEntity as IClass;
        ce = new IClassProperty();
        ce.Parent = cl;
      }
      else if (parentEntity is IElement)
      {
        IElement ce2 = parentEntity as IElement;
        ce = new IClassProperty();
        // Any other element parent receives the new property in its owned elements.
        ce2.AddItemToOwnedElements(ce);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped with GetInstance and passed through the same checks again.
        ce = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // Null when the parent matches none of the three cases.
      return ce;
    }
    //---------------------------------------------------------------------
  }
}
