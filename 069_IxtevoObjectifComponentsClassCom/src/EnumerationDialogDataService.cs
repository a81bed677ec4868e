/*
 * Serves the enumeration dialog. It reads an enumeration, or the parent of a new one, into dialog
 * data, writes the edits back, and creates new enumerations with default values. The flow matches
 * the other dialog services, but an UNDEFINED language is replaced by MODELING everywhere a
 * language is read or set. The type selection list comes from the enclosing package. Creation runs
 * in two stages: the entity is attached to its parent by kind, then an empty signature or language
 * in the dialog data is filled so that a later write has values to apply.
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
  [DynamicViewdata(ViewDataTypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.EnumerationDialogData"), DynamicEntityRule(EntityName = "Enumeration")]
  public class EnumerationDialogDataService : EntityViewDataServiceBase<EnumerationDialogData, IEnumeration>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      EnumerationDialogData resultViewData,
      object parentEntity,
      IEnumeration sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // The type selection is loaded one level shallower and never below zero: depth 3 gives 2,
      // and depth 0 stays 0.
      int num = Math.Max(0, depth - 1);
      IPackage package = null;
      // Only a diagram is unwrapped here, to its package. A class node parent is passed on
      // unchanged.
      if (parentEntity is ClassDiagram)
        parentEntity = (parentEntity as ClassDiagram).Package;
      if (sourceEntity != null)
      {
        string str = sourceEntity.GetAssignedLanguage();
        // An enumeration with no language is shown and generated as a modeling element, so the
        // dialog never carries UNDEFINED.
        if (str == LANGUAGE.UNDEFINED)
          str = LANGUAGE.MODELING;
        ILanguage language = LC.GetLanguage(str);
        Const.LanguageElementType basicLanguageElementType = LCServer.GetBasicLanguageElementType(sourceEntity);
        IList<object> tree = LCServer.ConstructTreeAsList(basicLanguageElementType | Const.LanguageElementType.DECLARATION, sourceEntity, language, (TreeWalkerConstructOptions)1, true, out DateTime _);
        string result = null;
        // The declaration form of the enumeration is generated into the signature text. On failure
        // the load stops, with the language's LastError on a new line.
        if (!language.Generate(basicLanguageElementType | Const.LanguageElementType.DECLARATION, tree, out result))
          throw new Exception("Cannot create signature." + Environment.NewLine + language.LastError);
        resultViewData.Signature = result;
        resultViewData.AssignedLanguage = str;
        package = sourceEntity.GetEnclosingPackage();
      }
      else if (parentEntity != null)
      {
        // The parent must be an IElement here, or the cast throws. Its language gets the same
        // UNDEFINED to MODELING fallback.
        resultViewData.AssignedLanguage = ((IElement) parentEntity).GetAssignedLanguage();
        if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
          resultViewData.AssignedLanguage = LANGUAGE.MODELING;
        package = ((IElement) parentEntity).GetEnclosingPackage();
      }
      DatabaseUser databaseUser = session.GetDatabaseUser();
      // These are dialog settings rather than tab positions, kept per database user and view data
      // type.
      resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, entityId);
        }
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Note = sourceEntity.Note;
        // Enumerations use the element state view data for both existing and new entities.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
      }
      if (package != null)
        resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<TypeSelectionViewData>(session, package, num, filter);
    }

    protected override void CopyToEntity(
      RiaSession session,
      IEnumeration targetEntity,
      EnumerationDialogData sourceViewData)
    {
      // The technical part is updated from the dialog's name, signature and language before the
      // entity's own Name changes.
      LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);
      SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
      targetEntity.Name = sourceViewData.Name;
      targetEntity.Note = sourceViewData.Note;
      if (sourceViewData.Element != null)
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      session.SaveOrUpdate(targetEntity);
    }

    protected override IEnumeration CreateEntity(
      RiaSession session,
      object parentEntity,
      EnumerationDialogData sourceViewData)
    {
      IEnumeration entity = this.CreateEntity(session, parentEntity);
      // A new enumeration without a signature gets a default one built from its name, with spaces
      // replaced: "Order Status" gives "enum Order_Status".
      if (string.IsNullOrEmpty(sourceViewData.Signature))
        sourceViewData.Signature = string.Format("enum {0}", sourceViewData.Name.Replace(" ", "_"));
      // An empty language is taken from the raw parent argument, which must be an IElement here.
      // The check below then turns an inherited UNDEFINED into MODELING as well.
      if (string.IsNullOrEmpty(sourceViewData.AssignedLanguage))
        sourceViewData.AssignedLanguage = ((IElement) parentEntity).GetAssignedLanguage();
      if (sourceViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
        sourceViewData.AssignedLanguage = LANGUAGE.MODELING;
      return entity;
    }

    protected override IEnumeration CreateEntity(
      RiaSession session,
      object parentEntity)
    {
      // Parents are tested package, then class, then general element, so the most specific link is
      // used. A wrapper is unwrapped and tested again, and anything else returns null.
      IEnumeration entity = null;
      if (parentEntity is IPackage)
      {
        IPackage package = (IPackage) parentEntity;
        entity = new IEnumeration();
        entity.ParentAsPackage = package;
      }
      else if (parentEntity is IClass)
      {
        IClass @class = (IClass) parentEntity;
        entity = new IEnumeration();
        entity.ParentAsClass = @class;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement) parentEntity;
        entity = new IEnumeration();
        element.AddItemToOwnedElements(entity);
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      return entity;
    }
  }
}
