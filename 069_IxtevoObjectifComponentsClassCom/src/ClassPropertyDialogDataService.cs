using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// The DataService class to the ViewData class ClassPropertyDialogData.
    /// </summary>
    public class ClassPropertyDialogDataService : EntityViewDataServiceBase<ClassPropertyDialogData, IClassProperty>
    {
        /// <summary>
        /// Copies the data from Entity sourceEntity to ViewData resultViewData.
        /// This method is called from ViewDataServiceBase.GetViewData().
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassPropertyDialogData resultViewData, object parentEntity, IClassProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Reduce the QueryViewData depths when a new ViewData entities are created 
            // from the source entities with QueryViewData method
            int queryDepth = Math.Max(0, depth - 1);

            // The local variable sets to contain the enclosing package because the wrapper ClassNode does not contain enclosing package
            IPackage enclosingPackage = null;

            // Sometimes the source feature is within the ClassNode object instead of the Class.
            if (parentEntity is ClassNode)
            {
                // The wrapper is replaced by its Class so that the casts to IElement below apply
                // to the real element rather than the wrapper.
                parentEntity = ((ClassNode)parentEntity).Class;
            }

            // Check the feature text signature using the language server
            if (sourceEntity != null)
            {
                string languageName = sourceEntity.GetAssignedLanguage();
                ILanguage language = LC.GetLanguage(languageName);
                LanguageElementType parseType = LCServer.GetBasicLanguageElementType(sourceEntity);
                DateTime constructTime;
                // The tree is built with error reporting on so that a model the language cannot
                // express makes Generate fail rather than return a partial signature.
                IList<object> technicalModel = LCServer.ConstructTreeAsList(parseType | LanguageElementType.DECLARATION, sourceEntity, language, TreeWalkerConstructOptions.Semantic, true, out constructTime);
                string signature = null;
                // signature starts as null and is filled by Generate only on success; a false
                // result is turned into the exception below.
                bool parseOk = language.Generate(parseType | LanguageElementType.DECLARATION, technicalModel, out signature);

                // This error should never be shown. If it will show, we have problem writing things in language or language server's worker class
                if (!parseOk)
                {
                    // The text is a message key, not user text; the "_MESSAGE_|" prefix marks it
                    // for lookup.
                    throw new Exception("_MESSAGE_|ClassComponent_Exceptions_CannotCreateSignature");
                }

                resultViewData.Signature = signature;
                resultViewData.AssignedLanguage = languageName;
                enclosingPackage = sourceEntity.GetEnclosingPackage();
            }
            else
            {
                // When we are creating a new class, get the language and default type selection of the package from the parentEntity
                if (parentEntity != null)
                {
                    // For a new property there is no entity yet, so the language and the enclosing
                    // package come from the parent, which must be an IElement here or the cast
                    // throws.
                    resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
                    enclosingPackage = ((IElement)parentEntity).GetEnclosingPackage();
                }
            }

            DatabaseUser databaseUser = session.GetDatabaseUser();
            // Tab layout is loaded for every call, new or existing, keyed by the view data type.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at the top level of the query; deeper nested
                // queries skip this work.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.HasGetterCode = sourceEntity.HasGetterCode;
                resultViewData.HasSetterCode = sourceEntity.HasSetterCode;
                resultViewData.StdAttribute = sourceEntity.StdAttribute;
                resultViewData.GetterAccessType = sourceEntity.GetterAccessType;
                resultViewData.SetterAccessType = sourceEntity.SetterAccessType;
                resultViewData.IsAutoImplemented = sourceEntity.IsAutoImplemented;

                // Copy the element general data
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                // An existing property takes its owner from the entity; the parent passed in is
                // ignored.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // A new property has no owner of its own yet, so the parent's ID stands in for
                    // it.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Try to initialize the general piece of the viewdata always, even if the parent has no ID (as it happens during import)
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            // Without an enclosing package no type choices are offered, and TypeSelection stays
            // unset.
            if (enclosingPackage != null)
            {
                // The depth is reduced by one, floored at zero, so the nested query does not go as
                // deep as this one.
                resultViewData.TypeSelection = ViewDataServiceFactory.QueryViewData<TypeSelectionViewData>(session, enclosingPackage, queryDepth, filter);
            }
        }

        /// <summary>
        /// Copies the data from ViewData sourceViewData to the Entity targetEntity.
        /// This method is called from EntityViewDataServiceBase.Save().
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IClassProperty targetEntity, ClassPropertyDialogData sourceViewData)
        {
            // Save the feature's technical part with the help of the language server
            LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, sourceViewData.Signature, sourceViewData.AssignedLanguage, false);
            // Save tab settings
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // Copy properties of sourceViewData to targetEntity
            // Do not save properties which are not on the view in the viewdata descendants!
            // The viewdata initialization sets new values, which are not comming from the view!
            targetEntity.Name = sourceViewData.Name;
            // These fields are copied after UpdateTechnicalPart, so they overwrite any value that
            // call set for them.
            targetEntity.Note = sourceViewData.Note;
            targetEntity.HasGetterCode = sourceViewData.HasGetterCode;
            targetEntity.HasSetterCode = sourceViewData.HasSetterCode;
            targetEntity.StdAttribute = sourceViewData.StdAttribute;
            targetEntity.GetterAccessType = sourceViewData.GetterAccessType;
            targetEntity.SetterAccessType = sourceViewData.SetterAccessType;
            targetEntity.IsAutoImplemented = sourceViewData.IsAutoImplemented;

            // Copy the element general data
            if (sourceViewData.Element != null)
            {
                // A null Element leaves the general element data unchanged.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Saved last so all changes above, including the element data, are written together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new property attached to its parent; for a wrapper it unwraps and retries. Any
        /// other parent yields null.
        /// </summary>
        protected override IClassProperty CreateEntity(RiaSession session, object parentEntity)
        {
            IClassProperty result = null;
            if (parentEntity is IClass)
            {
                IClass parentClass = (IClass)parentEntity;
                // Under a class the property is linked through Parent; under any other element it
                // is added to the owned elements.
                result = new IClassProperty();
                result.Parent = parentClass;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new IClassProperty();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion ends once GetInstance returns a class or element; a null parent throws
                // on GetType.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
