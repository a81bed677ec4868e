/*
 * Maps an association entity to the dialog data of a class diagram's association editor and writes
 * edited dialog data back onto the entity. When loading, it copies the scalar fields and converts
 * each linked property or attribute to its entity id. It also builds nested view data for the two
 * end classes and for the element and variation parts. When saving, the chosen attributes and
 * properties are first typed to the opposite class, items known only by an intermediary id are
 * inserted, and those ids are turned into entity ids. Only then are the links resolved, the end
 * classes inserted or updated, and the entity saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Entity view data service for association dialogs; the base class calls the overrides below
    /// to load, save and create associations.
    /// </summary>
    public class ClassDiagramClassAssociationDialogDataService : EntityViewDataServiceBase<ClassDiagramClassAssociationDialogData, IAssociation>
    {
        /// <summary>
        /// Fills the dialog data from an existing association, or gives defaults for a new one when
        /// sourceEntity is null. In both cases the tab position settings are loaded for the
        /// session's database user.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramClassAssociationDialogData resultViewData, object parentEntity, IAssociation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // End classes are loaded one level shallower, never below zero. For example, depth 2
            // gives 1, while depth 1 and depth 0 both give 0.
            int childDepth = Math.Max(0, depth - 1);
            object firstClass = parentEntity;
            object secondClass = parentEntity;
            var user = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            // Existing association: copy its values into the view data. Linked entities become ids
            // or nested view data.
            if (sourceEntity != null)
            {
                GrandChildCounts elementChildCounts = null;

                // Grandchild counts are gathered only at depth 1. At any other depth the null
                // value goes to the end-class queries below.
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    elementChildCounts = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
                resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
                resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
                resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
                resultViewData.Constraints = sourceEntity.Constraints;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.FirstIsOrdered = sourceEntity.FirstIsOrdered;
                resultViewData.FirstIsUnique = sourceEntity.FirstIsUnique;
                resultViewData.FirstIsStandard = sourceEntity.FirstIsStandard;
                resultViewData.SecondIsOrdered = sourceEntity.SecondIsOrdered;
                resultViewData.SecondIsUnique = sourceEntity.SecondIsUnique;
                resultViewData.SecondIsStandard = sourceEntity.SecondIsStandard;

                // Each of the four optional links is stored as an entity id only when set, so an
                // unset link leaves its id property untouched.
                if (sourceEntity.FirstProperty != null)
                {
                    resultViewData.FirstPropertyId = EntityService.GetEntityId(session, sourceEntity.FirstProperty);
                }

                if (sourceEntity.SecondAttribute != null)
                {
                    resultViewData.SecondAttributeId = EntityService.GetEntityId(session, sourceEntity.SecondAttribute);
                }

                if (sourceEntity.FirstAttribute != null)
                {
                    resultViewData.FirstAttributeId = EntityService.GetEntityId(session, sourceEntity.FirstAttribute);
                }

                if (sourceEntity.SecondProperty != null)
                {
                    resultViewData.SecondPropertyId = EntityService.GetEntityId(session, sourceEntity.SecondProperty);
                }

                // Element and element variation data use the association itself at the caller's
                // depth, not the reduced child depth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.FirstClass != null)
                {
                    // Each end class is queried at the child depth, sharing the grandchild counts
                    // gathered above.
                    resultViewData.FirstClass = ViewDataServiceFactory.QueryViewData<ClassDiagramClassViewData>(session, sourceEntity.FirstClass, childDepth, filter, elementChildCounts);
                }

                if (sourceEntity.SecondClass != null)
                {
                    resultViewData.SecondClass = ViewDataServiceFactory.QueryViewData<ClassDiagramClassViewData>(session, sourceEntity.SecondClass, childDepth, filter, elementChildCounts);
                }

                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // New association: the parent, when given, becomes the owner. Nested view data is
                // initialised from it instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
                // Both end classes start from the same parent object, since firstClass and
                // secondClass are both set to parentEntity above.
                resultViewData.FirstClass = ViewDataServiceFactory.InitViewData<ClassDiagramClassViewData>(session, firstClass, childDepth, filter);
                resultViewData.SecondClass = ViewDataServiceFactory.InitViewData<ClassDiagramClassViewData>(session, secondClass, childDepth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes dialog data onto the association. The typing and insert steps must come before
        /// the links are resolved from ids, and every end class must be inserted or updated before
        /// the final save.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IAssociation targetEntity, ClassDiagramClassAssociationDialogData sourceViewData)
        {
            // Each typing step runs only when its end has an entity id or an intermediary id. It
            // reads FirstClass or SecondClass, so the matching class data must not be null here.
            if (sourceViewData.FirstAttributeId != null || sourceViewData.FirstAttributeIntermediaryId != null)
            {
                SetFirstAttributeType(sourceViewData);
            }

            if (sourceViewData.FirstPropertyId != null || sourceViewData.FirstPropertyIntermediaryId != null)
            {
                SetFirstPropertyType(sourceViewData);
            }

            if (sourceViewData.SecondAttributeId != null || sourceViewData.SecondAttributeIntermediaryId != null)
            {
                SetSecondAttributeType(sourceViewData);
            }

            if (sourceViewData.SecondPropertyId != null || sourceViewData.SecondPropertyIntermediaryId != null)
            {
                SetSecondPropertyType(sourceViewData);
            }

            // This must run before the association's links are queried. It replaces each
            // intermediary id with the entity id of the newly inserted item, so the queries in the
            // lines that follow see real ids. A null FirstClass or SecondClass is skipped there.
            InsertIntermediaryAttributesAndMapEntityIds(sourceViewData, session);

            // View settings are saved first; they come from the dialog data type, not the entity.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            // The links are looked up from ids that may have just been filled from intermediary
            // ids above, so an item created in this dialog is linked by its new entity id.
            targetEntity.FirstProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.FirstPropertyId);
            targetEntity.SecondProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.SecondPropertyId);
            targetEntity.FirstAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.FirstAttributeId);
            targetEntity.SecondAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.SecondAttributeId);
            targetEntity.FirstCardinality = sourceViewData.FirstCardinality;
            targetEntity.SecondCardinality = sourceViewData.SecondCardinality;
            targetEntity.FirstRoleName = sourceViewData.FirstRoleName;
            targetEntity.SecondRoleName = sourceViewData.SecondRoleName;
            targetEntity.Constraints = sourceViewData.Constraints;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.FirstIsOrdered = sourceViewData.FirstIsOrdered;
            targetEntity.FirstIsUnique = sourceViewData.FirstIsUnique;
            targetEntity.FirstIsStandard = sourceViewData.FirstIsStandard;
            targetEntity.SecondIsOrdered = sourceViewData.SecondIsOrdered;
            targetEntity.SecondIsUnique = sourceViewData.SecondIsUnique;
            targetEntity.SecondIsStandard = sourceViewData.SecondIsStandard;

            // The element and variation parts are written onto the association only when the
            // dialog sent them.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            // The first end is handled in one of three ways. A transient class is inserted and
            // linked. A persisted class is relinked only if its id differs and is then updated. A
            // missing class clears the link.
            if (sourceViewData.FirstClass != null)
            {
                if (sourceViewData.FirstClass.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.FirstClass);
                    targetEntity.FirstClass = EntityService.QueryEntity<IClass>(session, entityId);
                }
                else
                {
                    // The id comparison avoids re-querying the class when the link already points
                    // to the same entity.
                    if (targetEntity.FirstClass == null || sourceViewData.FirstClass.EntityId != EntityService.GetEntityId(session, targetEntity.FirstClass))
                    {
                        targetEntity.FirstClass = EntityService.QueryEntity<IClass>(session, sourceViewData.FirstClass.EntityId);
                    }

                    // The class view data is updated even when the link is unchanged, so edits
                    // made to the class inside the dialog are kept.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.FirstClass);
                }
            }
            else
            {
                // No first class in the dialog data removes the association's first end.
                targetEntity.FirstClass = null;
            }

            // The second end follows the same three cases as the first.
            if (sourceViewData.SecondClass != null)
            {
                if (sourceViewData.SecondClass.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SecondClass);
                    targetEntity.SecondClass = EntityService.QueryEntity<IClass>(session, entityId);
                }
                else
                {
                    if (targetEntity.SecondClass == null ||
                        sourceViewData.SecondClass.EntityId != EntityService.GetEntityId(session, targetEntity.SecondClass))
                    {
                        targetEntity.SecondClass = EntityService.QueryEntity<IClass>(session, sourceViewData.SecondClass.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SecondClass);
                }
            }
            else
            {
                targetEntity.SecondClass = null;
            }

            // Saved last, after every linked entity has been inserted or resolved within the same
            // session.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Inserts each attribute and property of both end classes that carries an intermediary id,
        /// writes the new entity id back onto its view data, and then resolves the four
        /// selected-item intermediary ids to those entity ids.
        /// </summary>
        private void InsertIntermediaryAttributesAndMapEntityIds(ClassDiagramClassAssociationDialogData sourceViewData, RiaSession session)
        {
            // Keys are intermediary id strings and values are the entity ids created in this call.
            // The map is shared across both classes and both item kinds.
            var intermediaryIdLookup = new Dictionary<string, EntityId>();

            if (sourceViewData.FirstClass != null)
            {
                foreach (var attribute in sourceViewData.FirstClass.Attributes.Items)
                {
                    // An intermediary id already in the map is not inserted again. Only the first
                    // item carrying it gets an entity id, and later items with the same id keep
                    // theirs unchanged.
                    if (attribute.IntermediaryId != null && !intermediaryIdLookup.ContainsKey(attribute.IntermediaryId))
                    {
                        var newEntityId = ViewDataServiceFactory.InsertViewData(session, attribute);
                        attribute.EntityId = newEntityId;
                        intermediaryIdLookup.Add(attribute.IntermediaryId, newEntityId);
                    }
                }

                foreach (var property in sourceViewData.FirstClass.ClassProperties.Items)
                {
                    if (property.IntermediaryId != null && !intermediaryIdLookup.ContainsKey(property.IntermediaryId))
                    {
                        var newEntityId = ViewDataServiceFactory.InsertViewData(session, property);
                        property.EntityId = newEntityId;
                        intermediaryIdLookup.Add(property.IntermediaryId, newEntityId);
                    }
                }
            }

            if (sourceViewData.SecondClass != null)
            {
                foreach (var attribute in sourceViewData.SecondClass.Attributes.Items)
                {
                    if (attribute.IntermediaryId != null && !intermediaryIdLookup.ContainsKey(attribute.IntermediaryId))
                    {
                        var newEntityId = ViewDataServiceFactory.InsertViewData(session, attribute);
                        attribute.EntityId = newEntityId;
                        intermediaryIdLookup.Add(attribute.IntermediaryId, newEntityId);
                    }
                }

                foreach (var property in sourceViewData.SecondClass.ClassProperties.Items)
                {
                    if (property.IntermediaryId != null && !intermediaryIdLookup.ContainsKey(property.IntermediaryId))
                    {
                        var newEntityId = ViewDataServiceFactory.InsertViewData(session, property);
                        property.EntityId = newEntityId;
                        intermediaryIdLookup.Add(property.IntermediaryId, newEntityId);
                    }
                }
            }

            // The dictionary indexer throws KeyNotFoundException when an intermediary id chosen in
            // the dialog matches no item inserted above.
            if (sourceViewData.FirstAttributeIntermediaryId != null)
            {
                sourceViewData.FirstAttributeId = intermediaryIdLookup[sourceViewData.FirstAttributeIntermediaryId];
            }

            if (sourceViewData.FirstPropertyIntermediaryId != null)
            {
                sourceViewData.FirstPropertyId = intermediaryIdLookup[sourceViewData.FirstPropertyIntermediaryId];
            }

            if (sourceViewData.SecondAttributeIntermediaryId != null)
            {
                sourceViewData.SecondAttributeId = intermediaryIdLookup[sourceViewData.SecondAttributeIntermediaryId];
            }

            if (sourceViewData.SecondPropertyIntermediaryId != null)
            {
                sourceViewData.SecondPropertyId = intermediaryIdLookup[sourceViewData.SecondPropertyIntermediaryId];
            }
        }

        /// <summary>
        /// Finds the attribute chosen for the first end in the first class's attributes and sets
        /// its TypeId to the second class's entity id.
        /// </summary>
        private void SetFirstAttributeType(ClassDiagramClassAssociationDialogData sourceViewData)
        {
            ClassDiagramClassAttributeViewData sourceAttribute = null;

            if (sourceViewData.FirstAttributeId != null)
            {
                // A set entity id wins over an intermediary id. Ids are compared ignoring version,
                // so a stale version still matches. First throws when no item matches.
                sourceAttribute = sourceViewData.FirstClass.Attributes.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.FirstAttributeId));
            }
            else if (sourceViewData.FirstAttributeIntermediaryId != null)
            {
                sourceAttribute = sourceViewData.FirstClass.Attributes.Items.First(a => a.IntermediaryId == sourceViewData.FirstAttributeIntermediaryId);
            }

            if (sourceAttribute == null)
            {
                throw new ArgumentException("Attribute not found.");
            }

            // The test is on the opposite end's cardinality, "1" or "0..1". Both branches assign
            // the same TypeId.
            if (sourceViewData.SecondCardinality == "1" || sourceViewData.SecondCardinality == "0..1")
            {
                sourceAttribute.TypeId = sourceViewData.SecondClass.EntityId;
            }
            else
            {
                sourceAttribute.TypeId = sourceViewData.SecondClass.EntityId;
            }
        }

        /// <summary>
        /// Mirror of SetFirstAttributeType. The attribute comes from the second class, the type is
        /// the first class's entity id, and the test reads FirstCardinality.
        /// </summary>
        private void SetSecondAttributeType(ClassDiagramClassAssociationDialogData sourceViewData)
        {
            ClassDiagramClassAttributeViewData sourceAttribute = null;

            if (sourceViewData.SecondAttributeId != null)
            {
                sourceAttribute = sourceViewData.SecondClass.Attributes.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.SecondAttributeId));
            }
            else if (sourceViewData.SecondAttributeIntermediaryId != null)
            {
                sourceAttribute = sourceViewData.SecondClass.Attributes.Items.First(a => a.IntermediaryId == sourceViewData.SecondAttributeIntermediaryId);
            }

            if (sourceAttribute == null)
            {
                throw new ArgumentException("Attribute not found.");
            }

            if (sourceViewData.FirstCardinality == "1" || sourceViewData.FirstCardinality == "0..1")
            {
                sourceAttribute.TypeId = sourceViewData.FirstClass.EntityId;
            }
            else
            {
                sourceAttribute.TypeId = sourceViewData.FirstClass.EntityId;
            }
        }

        /// <summary>
        /// Like SetFirstAttributeType, but it searches the first class's ClassProperties and sets
        /// the property's TypeId to the second class's entity id.
        /// </summary>
        private void SetFirstPropertyType(ClassDiagramClassAssociationDialogData sourceViewData)
        {
            ClassDiagramClassPropertyViewData sourceProperty = null;

            if (sourceViewData.FirstPropertyId != null)
            {
                sourceProperty = sourceViewData.FirstClass.ClassProperties.Items.First(p => p.EntityId.EqualsIgnoreVersion(sourceViewData.FirstPropertyId));
            }
            else if (sourceViewData.FirstPropertyIntermediaryId != null)
            {
                sourceProperty = sourceViewData.FirstClass.ClassProperties.Items.First(p => p.IntermediaryId == sourceViewData.FirstPropertyIntermediaryId);
            }

            if (sourceProperty == null)
            {
                throw new ArgumentException("Property not found.");
            }

            if (sourceViewData.SecondCardinality == "1" || sourceViewData.SecondCardinality == "0..1")
            {
                sourceProperty.TypeId = sourceViewData.SecondClass.EntityId;
            }
            else
            {
                sourceProperty.TypeId = sourceViewData.SecondClass.EntityId;
            }
        }

        /// <summary>
        /// Mirror of SetFirstPropertyType. The property comes from the second class and its TypeId
        /// is set to the first class's entity id.
        /// </summary>
        private void SetSecondPropertyType(ClassDiagramClassAssociationDialogData sourceViewData)
        {
            ClassDiagramClassPropertyViewData sourceProperty = null;

            if (sourceViewData.SecondPropertyId != null)
            {
                sourceProperty = sourceViewData.SecondClass.ClassProperties.Items.First(p => p.EntityId.EqualsIgnoreVersion(sourceViewData.SecondPropertyId));
            }
            else if (sourceViewData.SecondPropertyIntermediaryId != null)
            {
                sourceProperty = sourceViewData.SecondClass.ClassProperties.Items.First(p => p.IntermediaryId == sourceViewData.SecondPropertyIntermediaryId);
            }

            if (sourceProperty == null)
            {
                throw new ArgumentException("Property not found.");
            }

            if (sourceViewData.FirstCardinality == "1" || sourceViewData.FirstCardinality == "0..1")
            {
                sourceProperty.TypeId = sourceViewData.FirstClass.EntityId;
            }
            else
            {
                sourceProperty.TypeId = sourceViewData.FirstClass.EntityId;
            }
        }

        /// <summary>
        /// Creates a new association under the given parent. Its result depends on the kind of
        /// parent.
        /// </summary>
        protected override IAssociation CreateEntity(RiaSession session, object parentEntity)
        {
            IAssociation result = null;

            // A class parent is set as the association's Parent, and nothing is added to an
            // owned-element list.
            if (parentEntity is IClass)
            {
                var classObject = (IClass)parentEntity;

                result = new IAssociation();
                result.Parent = classObject;
            }
            else if (parentEntity is IElement)
            {
                // A plain element parent takes the new association into its owned elements instead
                // of being set as Parent.
                var elementObject = (IElement)parentEntity;

                result = new IAssociation();
                elementObject.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the wrapped instance, so nested
                // wrappers are unwrapped one level at a time.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null is returned when the parent matches none of the three cases.
            return result;
        }
    }
}
