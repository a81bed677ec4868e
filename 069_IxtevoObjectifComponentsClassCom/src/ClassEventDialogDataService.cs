/*
 * Builds the dialog data for a class event and writes edits back to the event. When an event
 * exists, its declaration signature is generated through the language component for its assigned
 * language, and its name, note, add/remove flag, element data and owner id are copied. For a new
 * event, the language, enclosing package and owner come from the parent, with a class node first
 * replaced by its class. Tab position settings are loaded per database user and view-data type on
 * read and stored on write. Writing updates the technical part from the edited name, signature and
 * language before copying the simple fields and saving.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using ClassEntityWrappers = Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using ClassViewDatas = Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using ELanguage = Ixtevo.Objectif.Components.LanguageComponent;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityExtensions = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using CoreComponent = Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using LCCommon = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using LCServer = Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.LCServer;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
  public class ClassEventDialogDataService :
    EntityViewDataServiceBase<ClassViewDatas.ClassEventDialogData, Entities.IClassEvent>
  {
    protected override void CopyFromEntity(RiaSession session, ClassViewDatas.ClassEventDialogData resultViewData,
      Object parentEntity, Entities.IClassEvent sourceEntity, Type entityType, Int32 depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      Int32 localDepth = Math.Max(0, depth - 1);

      Entities.IPackage package = null;

      // A class node parent is replaced by its class, so the later element casts and owner id
      // refer to the class rather than the diagram node.
      if (parentEntity is ClassEntityWrappers.ClassNode)
      {
        parentEntity = ((ClassEntityWrappers.ClassNode)parentEntity).Class;
      }

      if (sourceEntity != null)
      {
        String assignedLanguage = (sourceEntity).GetAssignedLanguage();
        LCCommon.ILanguage lcLanguage = LCCommon.LC.GetLanguage(assignedLanguage);
        LCCommon.Const.LanguageElementType elementType =
          LCServer.GetBasicLanguageElementType(sourceEntity);
        String fileDelta = null;
        DateTime newTimestamp;
        // The element type is combined with DECLARATION, so the tree built and generated below
        // covers only the event's declaration.
        IList<Object> processesToGenerate =
          LCServer.ConstructTreeAsList(elementType | LCCommon.Const.LanguageElementType.DECLARATION, sourceEntity, lcLanguage,
            ELanguage.LanguageServer.ParserExtensions.TreeWalkerConstructOptions.AsForDifferenceTreeBuilding, true, out newTimestamp);
        // If generation fails, an exception carrying a "_MESSAGE_|" prefixed key is thrown; on
        // success the generated text becomes the dialog's Signature.
        if (!lcLanguage.Generate(elementType | LCCommon.Const.LanguageElementType.DECLARATION, processesToGenerate, out fileDelta))
        {
          throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");
        }

        resultViewData.Signature = fileDelta;
        resultViewData.AssignedLanguage = assignedLanguage;

        package = ((sourceEntity)).GetEnclosingPackage();
      }
      else if (parentEntity != null)
      {
        // The parent is cast to IElement here, so a parent of any other type throws
        // InvalidCastException.
        resultViewData.AssignedLanguage = ((Entities.IElement)parentEntity).GetAssignedLanguage();
        package = ((Entities.IElement)parentEntity).GetEnclosingPackage();
      }

      Entities.DatabaseUser databaseUser = ServerExtensions.SessionExtension.GetDatabaseUser(session);
      // Settings are keyed by the runtime type of the view data, the same key CopyToEntity uses to
      // store them.
      resultViewData.TabPositionSettings = CoreComponent.CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          base.GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Name;
        resultViewData.Note = sourceEntity.Note;
        resultViewData.HasAddRemoveCode = sourceEntity.HasAddRemoveCode;
        // Element data is queried from the event itself with the full depth, not the reduced
        // localDepth.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<CoreViewDatas.ElementViewData>(session, sourceEntity, entityType, depth, filter);

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // For a new event, element data is initialised from the parent instead of queried.
        resultViewData.Element = ViewDataServiceFactory.InitViewData<CoreViewDatas.ElementViewData>(session, parentEntity, entityType, depth, filter);
      }
      // Package is null when there is neither a source entity nor a parent, and then no type
      // selection is produced.
      if (package != null)
      {
        // Type selection goes one level shallower, floored at zero: depth 2 gives 1, depth 1 or 0
        // gives 0.
        resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<CoreViewDatas.TypeSelectionViewData>(session, package, localDepth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, Entities.IClassEvent targetEntity, ClassViewDatas.ClassEventDialogData sourceViewData)
    {
      // The technical part is updated from the edited name, signature and language before the
      // entity's own fields are overwritten below.
      LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);

      //Store the last TabPositionSettings to the database
      CoreComponent.CoreServices.Utils.SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

      targetEntity.Name = sourceViewData.Name;
      targetEntity.Note = sourceViewData.Note;
      targetEntity.HasAddRemoveCode = sourceViewData.HasAddRemoveCode;

      // Element data is optional; when absent the element part of the event is left unchanged.
      if (sourceViewData.Element != null)
      {
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      }

      session.SaveOrUpdate(targetEntity);
    }

    protected override Entities.IClassEvent CreateEntity(RiaSession session,
      Object parentEntity)
    {
      Entities.IClassEvent result = null;

      // IClass is tested first so a class parent is set as Parent; any other element gets the
      // event through AddItemToOwnedElements.
      if (parentEntity is Entities.IClass)
      {
        Entities.IClass parentClass = (Entities.IClass)parentEntity;
        result = new Entities.IClassEvent();

        result.Parent = parentClass;
      }
      else if (parentEntity is Entities.IElement)
      {
        Entities.IElement owner = (Entities.IElement)parentEntity;
        result = new Entities.IClassEvent();

        owner.AddItemToOwnedElements(result);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return result;
    }
  }
}
