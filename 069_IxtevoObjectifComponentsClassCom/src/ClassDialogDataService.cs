/*
 * Converts class entities, and revisions of them, to and from the view data of the class dialog,
 * and creates new class entities under a parent. CopyFromEntity fills the view data either from an
 * existing class or, when no class is given, from the parent alone. CopyToEntity writes the
 * dialog's values back, keeps the "Base" and "Constraints" named codes in step with the SuperTypes
 * and Constraints texts, and saves the class. CreateEntity picks how the new class is linked by
 * the parent's runtime type, and also puts default values into the incoming view data. Nested
 * element state and variation view data are read, initialised and updated through
 * ViewDataServiceFactory.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.UtilsComponent.Constants;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ClassDialogDataService : EntityAndRevisionViewDataServiceBase<ClassDialogData, IClass, IClassRevision>
    {
        #region Methods

        /// <summary>
        /// A null sourceEntity means a new class is being prepared, and then only parentEntity
        /// informs the result. The depth argument decides whether grandchild counts are loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDialogData resultViewData, object parentEntity, IClass sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The empty list is only a default, because AdditionalChildren is filled only when a
            // source class exists.
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<ClassDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            //If wrapper was send set package
            if (parentEntity is ClassDiagram)
            {
                // From here on the package stands in for the diagram, so the language lookup, the
                // owner id and InitViewData all receive the package.
                parentEntity = ((ClassDiagram)parentEntity).Package;
            }

            //get Assigned Language from parent node with AssignedLanguage is definied (ExtendedInterface, DataModel, Modeling)
            if (sourceEntity != null)
            {  // case entity is edited
                resultViewData.AssignedLanguage = IElementExtension.GetAssignedLanguage(sourceEntity);
            }
            else if (parentEntity != null)
            {   // case new entity
                // parentEntity must implement IElement here, because any other non-null type makes
                // the cast throw InvalidCastException.
                resultViewData.AssignedLanguage = IElementExtension.GetAssignedLanguage((IElement)parentEntity);
            }
            // case new entity without parent
            if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
            {
                resultViewData.AssignedLanguage = LANGUAGE.MODELING;
            }

            if (sourceEntity != null)
            {
                // case class editing
                resultViewData.TemplateParameterString = IClassExtension.GetTemplateParameterString(sourceEntity);

                // SuperTypes is the raw String of the named code "Base", or null when the class
                // has no such code. CopyToEntity reverses this mapping.
                var baseNamedCode = IElementExtension.GetNamedCode(sourceEntity, "Base");
                resultViewData.SuperTypes = baseNamedCode != null ? baseNamedCode.String : null;

                // Constraints follows the same rule, using the named code "Constraints".
                var constraintsNamedCode = IElementExtension.GetNamedCode(sourceEntity, "Constraints");
                resultViewData.Constraints = constraintsNamedCode != null ? constraintsNamedCode.String : null;
            }

            // get user from session
            var dbuser = SessionExtension.GetDatabaseUser(session);
            // get settings from service by hand (as Settings are neither entities nor editables, the service can not be programmed automatically so far)
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbuser, resultViewData.GetType());

            // Dialog settings were already loaded above for both the edit case and the new case.
            // Everything below applies only to an existing class.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1. At any other depth, null is
                // passed on to QueryViewDataCollection.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.IsPartial = sourceEntity.IsPartial;
                resultViewData.AccessType = sourceEntity.AccessType;
                resultViewData.Specifiers = sourceEntity.Specifiers;
                // The nested view data are queried with the same depth and filter that this call
                // received.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    // OwnerEntityId stays unset when the class has no owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // For a new class, the parent becomes the owner, and this may be the package
                    // taken from a diagram.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives the parent instead of an entity, because the class does
                // not exist yet.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes the view data into an existing class or a newly created one, then saves it
        /// through the session. Named codes and template parameters are changed before the
        /// stereotype check, so a failed check comes after those changes.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IClass targetEntity, ClassDialogData sourceViewData)
        {
            // This comparison sees the class's old technical name, because TechnicalName is only
            // assigned further down. The comparison is ordinal and case-sensitive, so "Order" to
            // "order" also triggers the update.
            if (!string.Equals(targetEntity.TechnicalName, sourceViewData.TechnicalName))
                LCServer.UpdateNamedCodes(session, targetEntity, sourceViewData.TechnicalName, sourceViewData.AssignedLanguage);

          
            // Set TemplateParameterString
            targetEntity.SetTemplateParameterString(session, sourceViewData.TemplateParameterString);

            // Set SuperTypes
            INamedCode baseNamedCode = targetEntity.GetNamedCode("Base");
            // There are three cases. An existing code with empty input is removed. Non-empty input
            // creates the code if it is missing and then sets its text. When there is no code and
            // the input is empty, nothing happens.
            if (baseNamedCode != null && String.IsNullOrEmpty(sourceViewData.SuperTypes))
            {
                baseNamedCode.Remove();
            }
            else if (!String.IsNullOrEmpty(sourceViewData.SuperTypes))
            {
                if (baseNamedCode == null)
                {
                    baseNamedCode = targetEntity.CreateNamedCode("Base", true);
                }
                baseNamedCode.String = sourceViewData.SuperTypes;
            }

            // Set Constraints
            var constraintsNamedCode = targetEntity.GetNamedCode("Constraints");
            // This block handles Constraints with the same three cases as SuperTypes above.
            if (constraintsNamedCode != null && string.IsNullOrEmpty(sourceViewData.Constraints))
            {
                constraintsNamedCode.Remove();
            }
            else if (!string.IsNullOrEmpty(sourceViewData.Constraints))
            {
                if (constraintsNamedCode == null)
                {
                    constraintsNamedCode = targetEntity.CreateNamedCode("Constraints", true);
                }
                constraintsNamedCode.String = sourceViewData.Constraints;
            }

            // Form validation 
            var stereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            // The StereoTypeId carried in the element view data has to resolve to a stereotype,
            // otherwise saving stops with this exception.
            if (stereoType == null)
            {
                throw new Exception("_MESSAGE_|ClassComponent_Exceptions_NoStereotypeSet");
            }


            // Update or create dialog settings entity with given view data
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            // update other attributes
            targetEntity.Name = sourceViewData.Name;
            // Here the technical name is assigned after UpdateNamedCodes has used the old value
            // for comparison.
            targetEntity.TechnicalName = sourceViewData.TechnicalName;     
            targetEntity.Color = sourceViewData.Color;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.IsPartial = sourceViewData.IsPartial;
            targetEntity.AccessType = sourceViewData.AccessType;
            targetEntity.Specifiers = sourceViewData.Specifiers;

            // Nested view data are written only when the dialog supplied them.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the class through the two-argument overload, then fills defaults into the view
        /// data rather than into the entity. An empty TechnicalName is derived from Name; for
        /// example, "Order Item" becomes "Order_Item". The result is null when the parent type
        /// matches none of the cases.
        /// </summary>
        protected override IClass CreateEntity(RiaSession session, object parentEntity, ClassDialogData sourceViewData)
        {
            var entity = CreateEntity(session, parentEntity);

            // Default values
            if (String.IsNullOrEmpty(sourceViewData.TechnicalName))
            {
                // A null Name would throw NullReferenceException here.
                sourceViewData.TechnicalName = sourceViewData.Name.Replace(" ", "_");
            }

            if (String.IsNullOrEmpty(sourceViewData.AssignedLanguage))
            {
                // This cast requires the parent to implement IElement.
                sourceViewData.AssignedLanguage = IElementExtension.GetAssignedLanguage((IElement)parentEntity);
            }

            if (sourceViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
            {
                sourceViewData.AssignedLanguage = LANGUAGE.MODELING;
            }

            return entity;
        }

        /// <summary>
        /// The type checks run in this order and the first match wins, so a package, class or
        /// pattern parent is linked directly before the general IElement case is considered. A
        /// wrapper is unwrapped and handled recursively. Any other non-null parent returns null,
        /// and a null parent reaches GetType and throws NullReferenceException.
        /// </summary>
        protected override IClass CreateEntity(RiaSession session, object parentEntity)
        {
            IClass entity = null;

            if (parentEntity is IPackage)
            {
                // package as parent class
                var parentPackage = (IPackage)parentEntity;
                entity = new IClass();
                entity.ParentAsPackage = parentPackage;
            }
            else if (parentEntity is IClass)
            {
                // class as parent class
                var parentClass = (IClass)parentEntity;
                entity = new IClass();
                entity.ParentAsClass = parentClass;
            }
            else if (parentEntity is Pattern)
            {
                // pattern as parent class
                var parentPattern = (Pattern)parentEntity;
                entity = new IClass();
                entity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                // access parent via selection
                var parentElement = (IElement)parentEntity;
                entity = new IClass();
                // For any other element, the new class is attached as one of that element's owned
                // elements instead of through a typed parent property.
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {   // usecase: interface wrapper for class as parent
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }


        /// <summary>
        /// This revision path reads the same fields from a class revision but ignores parentEntity.
        /// It sets no owner, template parameters, super types, constraints or dialog settings. With
        /// a null revision, nothing at all is written to the view data.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDialogData resultViewData, object parentEntity, IClassRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<ClassDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                // case revision editing
                resultViewData.AssignedLanguage = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IElementRevisionExtension.GetAssignedLanguage(sourceEntity);

                // case new revision entity (without parent, parent normaly into AssignedLanguage)
                if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
                {
                    resultViewData.AssignedLanguage = LANGUAGE.MODELING;
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in CopyFromEntity, grandchild counts are loaded only at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }


                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.IsPartial = sourceEntity.IsPartial;
                resultViewData.AccessType = sourceEntity.AccessType;
                resultViewData.Specifiers = sourceEntity.Specifiers;
                // This is the QueryViewData overload without an entity type, which is used for
                // revisions.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
            }

        }


        #endregion

    }
}
