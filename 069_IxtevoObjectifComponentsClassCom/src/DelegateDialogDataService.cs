/*
 * Converts a delegate entity into the data shown in its dialog, writes dialog edits back onto the
 * entity, and creates a new delegate under a parent. When reading, an existing delegate's
 * signature text is generated again from its model, and its name, note, element data and owner are
 * copied. A new delegate has no entity yet, so its language, enclosing package and owner come from
 * the parent instead. The type selection list is then loaded from whichever package was found.
 * Writing applies the technical part first, then settings, name, note and element data, and saves
 * the entity last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.RiaDinamic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
  [DynamicViewdata(ViewDataTypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.DelegateDialogData"), DynamicEntityRule(EntityName = "Delegate")]
  public class DelegateDialogDataService : EntityViewDataServiceBase<DelegateDialogData, IDelegate>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      DelegateDialogData resultViewData,
      object parentEntity,
      IDelegate sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Nested type selection is queried one level shallower than this dialog, and the result is
      // clamped at zero: depth 2 gives 1, while depth 0 gives 0 rather than -1.
      int num = Math.Max(0, depth - 1);
      IPackage package = null;
      // A diagram or node parent is replaced by the package or class behind it, so a new delegate
      // takes its language, package and owner from that model element.
      if (parentEntity is ClassDiagram)
        parentEntity = (parentEntity as ClassDiagram).Package;
      if (parentEntity is ClassNode)
        parentEntity = (parentEntity as ClassNode).Class;
      if (sourceEntity != null)
      {
        // The signature is not stored as a field: it is rebuilt by generating a declaration from a
        // tree of the delegate's model, and OR-ing DECLARATION onto the basic element type selects
        // that form.
        string assignedLanguage = sourceEntity.GetAssignedLanguage();
        ILanguage language = LC.GetLanguage(assignedLanguage);
        Const.LanguageElementType basicLanguageElementType = LCServer.GetBasicLanguageElementType(sourceEntity);
        IList<object> tree = LCServer.ConstructTreeAsList(basicLanguageElementType | Const.LanguageElementType.DECLARATION, sourceEntity, language, (TreeWalkerConstructOptions)1, true, out DateTime _);
        string result = null;
        // A failed generation aborts the whole load. The message is the "_MESSAGE_|key|" prefix
        // followed by the language's LastError.
        if (!language.Generate(basicLanguageElementType | Const.LanguageElementType.DECLARATION, tree, out result))
          throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignatureWithMessage|" + language.LastError);
        resultViewData.Signature = result;
        resultViewData.AssignedLanguage = assignedLanguage;
        package = sourceEntity.GetEnclosingPackage();
      }
      else if (parentEntity != null)
      {
        // With no delegate yet, the unwrapped parent must be an IElement, or this cast throws
        // InvalidCastException.
        resultViewData.AssignedLanguage = ((IElement) parentEntity).GetAssignedLanguage();
        package = ((IElement) parentEntity).GetEnclosingPackage();
      }
      DatabaseUser databaseUser = session.GetDatabaseUser();
      // Tab settings are looked up per database user of the session and per concrete view data
      // type.
      resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Note = sourceEntity.Note;
        // Element data is queried at the full requested depth, unlike the type selection below.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        // A new delegate has no element data to query, so it is initialised from the parent.
        resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
      }
      // If there is neither a source entity nor a parent, no package is found and TypeSelection is
      // left unset.
      if (package != null)
        resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<TypeSelectionViewData>(session, package, num, filter);
    }

    protected override void CopyToEntity(
      RiaSession session,
      IDelegate targetEntity,
      DelegateDialogData sourceViewData)
    {
      // The technical part receives the new name explicitly because targetEntity.Name is only
      // assigned afterwards.
      LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);
      SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
      targetEntity.Name = sourceViewData.Name;
      targetEntity.Note = sourceViewData.Note;
      // Element changes are applied only when the dialog sent element data back.
      if (sourceViewData.Element != null)
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      // Persisted last, after every field has been set.
      session.SaveOrUpdate(targetEntity);
    }

    protected override IDelegate CreateEntity(
      RiaSession session,
      object parentEntity)
    {
      // The order of the checks matters: a parent that is both a package and an element is
      // attached through ParentAsPackage. A wrapper is unwrapped with GetInstance and the same
      // checks run again. Any other parent yields null.
      IDelegate entity = null;
      if (parentEntity is IPackage)
      {
        IPackage package = (IPackage) parentEntity;
        entity = new IDelegate();
        entity.ParentAsPackage = package;
      }
      else if (parentEntity is IClass)
      {
        IClass @class = (IClass) parentEntity;
        entity = new IDelegate();
        entity.ParentAsClass = @class;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement) parentEntity;
        entity = new IDelegate();
        element.AddItemToOwnedElements(entity);
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      return entity;
    }
  }
}
