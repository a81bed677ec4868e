/*
 * Moves a text field's text, name and element data between the entity and its dialog view data,
 * and creates new fields under a class, a source file or another element. Reading nests an element
 * view data built by the factory. Writing first checks the entity version against the one the
 * dialog was loaded with. It then applies text, name and the nested element view before saving.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassUninterpretedTextFieldDialogDataService : EntityViewDataServiceBase<ClassUninterpretedTextFieldDialogData, IUninterpretedTextField> {
        
        protected override void CopyFromEntity(RiaSession session, ClassUninterpretedTextFieldDialogData resultViewData, object parentEntity, IUninterpretedTextField sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            // Text is read through the extension method, and it is empty when there is no source
            // entity.
            resultViewData.Text = ((sourceEntity != null) 
                        ? IUninterpretedTextFieldExtensions.GetText(sourceEntity) : "");
            if ((sourceEntity != null)) {
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                // The nested element view is queried from the same entity with the same type,
                // depth and filter.
                resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
                if ((sourceEntity.Owner != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else {
                if ((parentEntity != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no source entity, the element view is initialised from the parent instead,
                // so a new field's dialog still has one.
                resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        
        protected override void CopyToEntity(RiaSession session, IUninterpretedTextField targetEntity, ClassUninterpretedTextFieldDialogData sourceViewData) {
            // If the stored version differs from the one carried by the view data, the method
            // throws a version-conflict MultiUserException before changing anything.
            if ((EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)) {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Text goes through the extension method, mirroring how it is read.
            IUninterpretedTextFieldExtensions.SetText(targetEntity, sourceViewData.Text);
            targetEntity.Name = sourceViewData.Name;
            // The nested element view is written back through the factory only when the dialog
            // sent one.
            if ((sourceViewData.ElementView != null)) {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementView);
            }
            session.SaveOrUpdate(targetEntity);
        }
        
        protected override IUninterpretedTextField CreateEntity(RiaSession session, object parentEntity) {
            IUninterpretedTextField entityAsUninterpretedTextField = null;
            // Tests run in order, so a parent that matches an earlier type takes that branch even
            // if it also matches a later one. A class or a source file sets the matching parent
            // property, and any other element adds the new field to its owned elements.
            if ((parentEntity is IClass)) {
                IClass parentEntityAsClass = ((IClass)(parentEntity));
                entityAsUninterpretedTextField = new IUninterpretedTextField();
                entityAsUninterpretedTextField.ParentAsClass = parentEntityAsClass;
            }
            else {
                if ((parentEntity is SourceFile)) {
                    SourceFile parentEntityAsSourceFile = ((SourceFile)(parentEntity));
                    entityAsUninterpretedTextField = new IUninterpretedTextField();
                    entityAsUninterpretedTextField.ParentAsSourceFile = parentEntityAsSourceFile;
                }
                else {
                    if ((parentEntity is IElement)) {
                        IElement ownerElement = ((IElement)(parentEntity));
                        entityAsUninterpretedTextField = new IUninterpretedTextField();
                        ownerElement.AddItemToOwnedElements(entityAsUninterpretedTextField);
                    }
                    else {
                        // A domain wrapper is unwrapped and the call is retried with its instance.
                        // parentEntity must be non-null, since GetType is called on it here.
                        if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                            entityAsUninterpretedTextField = this.CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
                        }
                    }
                }
            }
            // Null when no branch matched, including a wrapper whose instance matched none.
            return entityAsUninterpretedTextField;
        }
    }
}
