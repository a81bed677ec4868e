/*
 * Edits an aggregation link on a class diagram through a dialog and keeps the members that realise
 * each navigable end in line with the edits. Execute copies the dialog model before showing it.
 * After confirmation, UpdateAggregation compares the edited model with that copy, first for the
 * container end (members of the container class) and then for the part end (members of the part
 * class). For each end, the navigable, standard and attribute-or-property flags choose what
 * happens: building a member named after the opposite role, renaming it, linking a member picked
 * by id, unlinking, or removing a previously built member. Linking writes the aggregation's
 * EntityId into the member and the member's id into the dialog model.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// The required access combines the Write, Create and Read flags. Separately, Execute opens the
    /// dialog read-only when the dialog model reports no write access kind.
    /// </summary>
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create | AccessKind.Read)]
    public class ClassAggregationLinkViewEditCommand : UpdateViewWithDialogCmd<ClassAggregationLinkViewModel,ClassDiagramAggregationDialogModel>
    {
        #region IViewModelCommand implementation
        /// <summary>
        /// DefaultCommandExtension decides redirection from the aggregation's semantic element
        /// EntityId and the modifier-key state. The out command is whatever that call produces.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ClassAggregationLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }
        
        /// <summary>
        /// Runs query, copy, dialog, update and cleanup in that order. No class member is changed
        /// unless the dialog returns true.
        /// </summary>
        public override void Execute(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
			var dialogModel = ViewModelService.QueryViewModel<ClassDiagramAggregationDialogModel>(contextViewModel.Aggregation);
            // The copy is taken before the dialog is shown, so it keeps the pre-edit flags and
            // member ids. Every Rename and Remove helper below finds the old member through this
            // copy, because the dialog model's own ids may already name a different member.
            var originalCopyOfModel = dialogModel.BuildCopy();
			// IsReadOnly is derived from the dialog model's own HasWriteAccessKind, not from the
			// command's access attribute.
			dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
			if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
				// GetExecuteAsync is evaluated on the edited dialog model before UpdateAggregation
				// relinks members and rewrites its ids.
				bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
				UpdateAggregation(dialogModel, originalCopyOfModel);
				// The dialog model passed here already carries the link ids and intermediary ids
				// written by UpdateAggregation, together with the async flag.
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync);
			}
			// Reached on both confirm and cancel, so the queried dialog model is handed to
			// RemoveViewModelInstanceFromFactory in every case.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        /// <summary>
        /// Static, so it needs only the edited dialog model and its pre-edit copy. The two ends are
        /// handled independently: the container end changes members of ContainerClass and the
        /// Container ids, and the part end changes members of PartClass and the Part ids.
        /// </summary>
        public static void UpdateAggregation(ClassDiagramAggregationDialogModel aggregationDialog, ClassDiagramAggregationDialogModel originalAggregationDialog)
        {
            UpdateFirstAggregationEnd(aggregationDialog, originalAggregationDialog);
            UpdateSecondAggregationEnd(aggregationDialog, originalAggregationDialog);
        }

        /// <summary>
        /// A container end that is no longer navigable only tears down what the copy recorded. A
        /// navigable end may also build, rename or link members.
        /// </summary>
        static void UpdateFirstAggregationEnd(ClassDiagramAggregationDialogModel dialogModel, ClassDiagramAggregationDialogModel originalAggregation)
        {
            // Only an explicit false for ContainerIsNavigable takes the teardown path.
            if (dialogModel.ContainerIsNavigable == false)
            {
                UpdateFirstAggregationEndIfNotNavigable(dialogModel, originalAggregation);
                return;
            }
            UpdateFirstAggregationEndIfNavigable(dialogModel, originalAggregation);
        }

        /// <summary>
        /// Same dispatch as the container end, based on PartIsNavigable.
        /// </summary>
        static void UpdateSecondAggregationEnd(ClassDiagramAggregationDialogModel dialogModel, ClassDiagramAggregationDialogModel originalAggregation)
        {
            if (dialogModel.PartIsNavigable == false)
            {
                UpdateSecondAggregationEndIfNotNavigable(dialogModel, originalAggregation);
                return;
            }
            UpdateSecondAggregationEndIfNavigable(dialogModel, originalAggregation);
        }

        /// <summary>
        /// Decision table for a navigable container end. In the standard case the member is
        /// generated and named after PartRoleName; otherwise an existing member chosen by
        /// ContainerAttributeId or ContainerPropertyId is linked. Example: before, the end was
        /// navigable, standard and a property; now it is a standard attribute. That path reaches
        /// UnlinkContainerProperty, which clears the old property's link and ContainerPropertyId.
        /// Next, RemoveContainerProperty deletes that property via the copy's id. Finally,
        /// BuildAndLinkContainerIntermediaryAttribute adds an attribute named after PartRoleName.
        /// </summary>
        static void UpdateFirstAggregationEndIfNavigable(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel originalAggregation)
        {
            // ContainerIsStandard comes from the edited model. Each inner branch then checks the
            // copy to see what must be torn down first.
            if (aggregation.ContainerIsStandard)
            {
                if (originalAggregation.ContainerIsNavigable)
                {
                    // The previous member was generated, so when the kind changes it is deleted
                    // rather than left behind unlinked.
                    if (originalAggregation.ContainerIsStandard)
                    {
                        if (aggregation.ContainerIsAttribute)
                        {
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                // Same kind and still standard: the generated attribute is kept,
                                // and only its Name and TechnicalName follow the current
                                // PartRoleName. No new member is created, so its link stays as it
                                // was.
                                RenameContainerAttribute(aggregation, originalAggregation);
                            }
                            else
                            {
                                // Unlink finds the property through the dialog model's current
                                // ContainerPropertyId and then clears that id. Remove is
                                // unaffected because it looks the property up through the copy's
                                // id.
                                UnlinkContainerProperty(aggregation);
                                RemoveContainerProperty(aggregation, originalAggregation);
                                BuildAndLinkContainerIntermediaryAttribute(aggregation);
                            }
                        }
                        else
                        {
                            // Switching a generated attribute to a generated property: the old
                            // attribute is unlinked and deleted, then a new property is built.
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                UnlinkContainerAttribute(aggregation);
                                RemoveContainerAttribute(aggregation, originalAggregation);
                                BuildAndLinkContainerIntermediaryProperty(aggregation);
                            }
                            else
                            {
                                RenameContainerProperty(aggregation, originalAggregation);
                            }
                        }
                    }
                    else
                    {
                        // The previous member was picked rather than generated, so it only loses
                        // its link and stays in the class before a fresh member is generated.
                        if (aggregation.ContainerIsAttribute)
                        {
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                UnlinkContainerAttribute(aggregation);
                            }
                            else
                            {
                                UnlinkContainerProperty(aggregation);
                            }
                            BuildAndLinkContainerIntermediaryAttribute(aggregation);
                        }
                        else
                        {
                            // Same as above for a property target: the previously chosen member is
                            // unlinked according to its kind in the copy.
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                UnlinkContainerAttribute(aggregation);
                            }
                            else
                            {
                                UnlinkContainerProperty(aggregation);
                            }
                            BuildAndLinkContainerIntermediaryProperty(aggregation);
                        }
                    }
                }
                else
                {
                    // The end was not navigable before, so there is no previous member to unlink
                    // or remove.
                    if (aggregation.ContainerIsAttribute)
                    {
                        BuildAndLinkContainerIntermediaryAttribute(aggregation);
                    }
                    else
                    {
                        BuildAndLinkContainerIntermediaryProperty(aggregation);
                    }
                }
            }
            else
            {
                // Non-standard: the existing member whose id the dialog model holds is linked. No
                // member is created or renamed here.
                if(originalAggregation.ContainerIsNavigable)
                {
                    if (originalAggregation.ContainerIsStandard)
                    {
                        if (aggregation.ContainerIsAttribute)
                        {
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                // If the chosen attribute has the same id as the previously
                                // generated one, nothing is changed. Otherwise the new attribute
                                // is linked first and the generated one is removed through the
                                // copy's id.
                                if (originalAggregation.ContainerAttributeId.EqualsIgnoreVersion(aggregation.ContainerAttributeId) == false)
                                {
                                    LinkContainerAttribute(aggregation);
                                    RemoveContainerAttribute(aggregation, originalAggregation);
                                }
                            }
                            else
                            {
                                // Kind changed from a generated property to a chosen attribute:
                                // the generated property is unlinked and deleted before the chosen
                                // attribute is linked.
                                UnlinkContainerProperty(aggregation);
                                RemoveContainerProperty(aggregation, originalAggregation);
                                LinkContainerAttribute(aggregation);
                            }
                        }
                        else
                        {
                            if(originalAggregation.ContainerIsAttribute)
                            {
                                UnlinkContainerAttribute(aggregation);
                                RemoveContainerAttribute(aggregation, originalAggregation);
                                LinkContainerProperty(aggregation);
                            }
                            else
                            {
                                // Mirror of the attribute case: a different property takes the
                                // link and the generated property is deleted, while the same
                                // property leaves everything unchanged.
                                if (aggregation.ContainerPropertyId.EqualsIgnoreVersion(originalAggregation.ContainerPropertyId) == false)
                                {
                                    LinkContainerProperty(aggregation);
                                    RemoveContainerProperty(aggregation, originalAggregation);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With the same kind chosen again, only a different member of that kind
                        // moves the link from the previous member to the new one.
                        if (aggregation.ContainerIsAttribute)
                        {
                            if(originalAggregation.ContainerIsAttribute == false)
                            {
                                UnlinkContainerProperty(aggregation);
                                LinkContainerAttribute(aggregation);
                            }
                            else if (originalAggregation.ContainerAttributeId.EqualsIgnoreVersion(aggregation.ContainerAttributeId) == false)
                            {
                                // The old link is cleared through the copy's id instead of
                                // UnlinkContainerAttribute. ContainerAttributeId already holds the
                                // newly chosen attribute, so Unlink would clear the new one. First
                                // throws if the previous attribute is no longer in the class.
                                aggregation.ContainerClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(originalAggregation.ContainerAttributeId)).ImplementedPartAggregationId = null;
                                LinkContainerAttribute(aggregation);
                            }
                        }
                        else
                        {
                            // Choosing a property after a chosen attribute: the attribute loses
                            // its link and the property gains it, and neither is deleted.
                            if (originalAggregation.ContainerIsAttribute)
                            {
                                UnlinkContainerAttribute(aggregation);
                                LinkContainerProperty(aggregation);
                            }
                            else if (originalAggregation.ContainerPropertyId.EqualsIgnoreVersion(aggregation.ContainerPropertyId) == false)
                            {
                                // Same reasoning for properties: ContainerPropertyId already names
                                // the new property, so the old one is found through the copy.
                                aggregation.ContainerClass.ClassProperties.First(a => a.EntityId.EqualsIgnoreVersion(originalAggregation.ContainerPropertyId)).ImplementedPartAggregationId = null;
                                LinkContainerProperty(aggregation);
                            }
                        }
                    }
                }
                else
                {
                    // Previously not navigable, so only the new choice is linked.
                    if (aggregation.ContainerIsAttribute)
                    {
                        LinkContainerAttribute(aggregation);
                    }
                    else
                    {
                        LinkContainerProperty(aggregation);
                    }
                }
            }
        }

        /// <summary>
        /// Teardown only, and nothing happens if the end was not navigable before. A generated
        /// member is unlinked and deleted; a chosen one is only unlinked. The unlink helpers use
        /// the dialog model's current ids, so they reach the previous member only while those ids
        /// still hold the values recorded in the copy.
        /// </summary>
        static void UpdateFirstAggregationEndIfNotNavigable(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel originalAggregation)
        {
            if (originalAggregation.ContainerIsNavigable)
            {
                if (originalAggregation.ContainerIsStandard)
                {
                    if (originalAggregation.ContainerIsAttribute)
                    {
                        UnlinkContainerAttribute(aggregation);
                        RemoveContainerAttribute(aggregation, originalAggregation);
                    }
                    else
                    {
                        UnlinkContainerProperty(aggregation);
                        RemoveContainerProperty(aggregation, originalAggregation);
                    }
                }
                else
                {
                    if (originalAggregation.ContainerIsAttribute)
                    {
                        UnlinkContainerAttribute(aggregation);
                    }
                    else
                    {
                        UnlinkContainerProperty(aggregation);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the container-end table for the part end. Members live in PartClass, generated
        /// ones are named after ContainerRoleName, and the link is written to
        /// ImplementedContainerAggregationId with the Part ids on the dialog model.
        /// </summary>
        static void UpdateSecondAggregationEndIfNavigable(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel originalAggregation)
        {
            if (aggregation.PartIsStandard)
            {
                if (originalAggregation.PartIsNavigable)
                {
                    if (originalAggregation.PartIsStandard)
                    {
                        if (aggregation.PartIsAttribute)
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                // The generated attribute is kept and renamed to the current
                                // ContainerRoleName.
                                RenamePartAttribute(aggregation, originalAggregation);
                            }
                            else
                            {
                                // Unlink reads and clears the current PartPropertyId. Remove still
                                // finds the property through the copy's PartPropertyId.
                                UnlinkPartProperty(aggregation);
                                RemovePartProperty(aggregation, originalAggregation);
                                BuildAndLinkPartIntermediaryAttribute(aggregation);
                            }
                        }
                        else
                        {
                            // Generated attribute replaced by a generated property: unlink, delete
                            // through the copy, then build.
                            if (originalAggregation.PartIsAttribute)
                            {
                                UnlinkPartAttribute(aggregation);
                                RemovePartAttribute(aggregation, originalAggregation);
                                BuildAndLinkPartIntermediaryProperty(aggregation);
                            }
                            else
                            {
                                RenamePartProperty(aggregation, originalAggregation);
                            }
                        }
                    }
                    else
                    {
                        if (aggregation.PartIsAttribute)
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                // The previously chosen member only loses its link and stays in
                                // PartClass.
                                UnlinkPartAttribute(aggregation);
                            }
                            else
                            {
                                UnlinkPartProperty(aggregation);
                            }
                            BuildAndLinkPartIntermediaryAttribute(aggregation);
                        }
                        else
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                UnlinkPartAttribute(aggregation);
                            }
                            else
                            {
                                UnlinkPartProperty(aggregation);
                            }
                            BuildAndLinkPartIntermediaryProperty(aggregation);
                        }
                    }
                }
                else
                {
                    if (aggregation.PartIsAttribute)
                    {
                        BuildAndLinkPartIntermediaryAttribute(aggregation);
                    }
                    else
                    {
                        BuildAndLinkPartIntermediaryProperty(aggregation);
                    }
                }
            }
            else
            {
                if (originalAggregation.PartIsNavigable)
                {
                    if (originalAggregation.PartIsStandard)
                    {
                        if (aggregation.PartIsAttribute)
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                // The same id means the generated attribute was picked again and
                                // nothing changes. A different id links the new attribute and
                                // deletes the generated one.
                                if (aggregation.PartAttributeId.EqualsIgnoreVersion(originalAggregation.PartAttributeId) == false)
                                {
                                    LinkPartAttribute(aggregation);
                                    RemovePartAttribute(aggregation, originalAggregation);
                                }
                            }
                            else
                            {
                                // Generated property replaced by a chosen attribute, in the same
                                // order as for the container end.
                                UnlinkPartProperty(aggregation);
                                RemovePartProperty(aggregation, originalAggregation);
                                LinkPartAttribute(aggregation);
                            }
                        }
                        else
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                UnlinkPartAttribute(aggregation);
                                RemovePartAttribute(aggregation, originalAggregation);
                                LinkPartProperty(aggregation);
                            }
                            else
                            {
                                if (aggregation.PartPropertyId.EqualsIgnoreVersion(originalAggregation.PartPropertyId) == false)
                                {
                                    LinkPartProperty(aggregation);
                                    RemovePartProperty(aggregation, originalAggregation);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With the same kind chosen again, only a different member of that kind
                        // moves the link from the previous member to the new one.
                        if (aggregation.PartIsAttribute)
                        {
                            if (originalAggregation.PartIsAttribute == false)
                            {
                                UnlinkPartProperty(aggregation);
                                LinkPartAttribute(aggregation);
                            }
                            else if (originalAggregation.PartAttributeId.EqualsIgnoreVersion(aggregation.PartAttributeId) == false)
                            {
                                // Cleared through the copy's PartAttributeId because the dialog
                                // model's PartAttributeId already names the new attribute.
                                aggregation.PartClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(originalAggregation.PartAttributeId)).ImplementedContainerAggregationId = null;
                                LinkPartAttribute(aggregation);
                            }
                        }
                        else
                        {
                            if (originalAggregation.PartIsAttribute)
                            {
                                UnlinkPartAttribute(aggregation);
                                LinkPartProperty(aggregation);
                            }
                            else if (originalAggregation.PartPropertyId.EqualsIgnoreVersion(aggregation.PartPropertyId) == false)
                            {
                                aggregation.PartClass.ClassProperties.First(a => a.EntityId.EqualsIgnoreVersion(originalAggregation.PartPropertyId)).ImplementedContainerAggregationId = null;
                                LinkPartProperty(aggregation);
                            }
                        }
                    }
                }
                else
                {
                    // Previously not navigable, so only the chosen part member is linked.
                    if (aggregation.PartIsAttribute)
                    {
                        LinkPartAttribute(aggregation);
                    }
                    else
                    {
                        LinkPartProperty(aggregation);
                    }
                }
            }
        }

        /// <summary>
        /// Part-end teardown, mirroring the container end: a generated member is unlinked and
        /// deleted, and a chosen one is only unlinked. Nothing happens if the end was not navigable
        /// before.
        /// </summary>
        static void UpdateSecondAggregationEndIfNotNavigable(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel originalAggregation)
        {
            if (originalAggregation.PartIsNavigable)
            {
                if (originalAggregation.PartIsStandard)
                {
                    if (originalAggregation.PartIsAttribute)
                    {
                        UnlinkPartAttribute(aggregation);
                        RemovePartAttribute(aggregation, originalAggregation);
                    }
                    else
                    {
                        UnlinkPartProperty(aggregation);
                        RemovePartProperty(aggregation, originalAggregation);
                    }
                }
                else
                {
                    if (originalAggregation.PartIsAttribute)
                    {
                        UnlinkPartAttribute(aggregation);
                    }
                    else
                    {
                        UnlinkPartProperty(aggregation);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both directions of the link. The attribute found through the current
        /// ContainerAttributeId loses its ImplementedPartAggregationId, then the id on the dialog
        /// model is set to null. First throws InvalidOperationException if no attribute matches, so
        /// callers rely on the current id still naming a member of ContainerClass.
        /// </summary>
        static void UnlinkContainerAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            GetContainerAttribute(aggregation).ImplementedPartAggregationId = null;
            aggregation.ContainerAttributeId = null;
	    }

        static void UnlinkContainerProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            GetContainerProperty(aggregation).ImplementedPartAggregationId = null;
            aggregation.ContainerPropertyId = null;
	    }

	    /// <summary>
	    /// The part-side unlink writes ImplementedContainerAggregationId instead, on the member of
	    /// PartClass.
	    /// </summary>
	    static void UnlinkPartAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            GetPartAttribute(aggregation).ImplementedContainerAggregationId = null;
            aggregation.PartAttributeId = null;
        }

        static void UnlinkPartProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            GetPartProperty(aggregation).ImplementedContainerAggregationId = null;
            aggregation.PartPropertyId = null;
        }

        /// <summary>
        /// Links in both directions. The attribute selected by the current ContainerAttributeId
        /// gets the aggregation's EntityId, and ContainerAttributeId is rewritten with the
        /// attribute's own EntityId taken from the matched member.
        /// </summary>
        static void LinkContainerAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            var attribute = GetContainerAttribute(aggregation);
            attribute.ImplementedPartAggregationId = aggregation.EntityId;
            aggregation.ContainerAttributeId = attribute.EntityId;
        }

        static void LinkContainerProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            var property = GetContainerProperty(aggregation);
            property.ImplementedPartAggregationId = aggregation.EntityId;
            aggregation.ContainerPropertyId = property.EntityId;
        }

        /// <summary>
        /// Creates a new attribute in ContainerClass, named after the part's role and given a
        /// technical name from the class's language, then links it to the aggregation. The dialog
        /// model records the attribute's IntermediaryId in ContainerAttributeIntermediaryId;
        /// ContainerAttributeId is not set here.
        /// </summary>
        static void BuildAndLinkContainerIntermediaryAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            var attribute = aggregation.ContainerClass.CreateItemInAttributes(true);
            attribute.Name = aggregation.PartRoleName;
            attribute.TechnicalName = GetAttributeTechnicalName(aggregation.PartRoleName, aggregation.ContainerClass.AssignedLanguage);
            attribute.ImplementedPartAggregationId = aggregation.EntityId;
            aggregation.ContainerAttributeIntermediaryId = attribute.IntermediaryId;
        }

        /// <summary>
        /// Same steps as the attribute version, producing a class property with a PROPERTY
        /// technical name and recording its IntermediaryId in ContainerPropertyIntermediaryId.
        /// </summary>
        static void BuildAndLinkContainerIntermediaryProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            var property = aggregation.ContainerClass.CreateItemInClassProperties(true);
            property.Name = aggregation.PartRoleName;
            property.TechnicalName = GetPropertyTechnicalName(aggregation.PartRoleName, aggregation.ContainerClass.AssignedLanguage);
            property.ImplementedPartAggregationId = aggregation.EntityId;
            aggregation.ContainerPropertyIntermediaryId = property.IntermediaryId;
        }

        /// <summary>
        /// The attribute is found through the copy's ContainerAttributeId, meaning the member as it
        /// was linked before the dialog. First throws if it is absent.
        /// </summary>
        static void RenameContainerAttribute(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var attribute = aggregation.ContainerClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.ContainerAttributeId));
            attribute.Name = aggregation.PartRoleName;
            attribute.TechnicalName = GetAttributeTechnicalName(aggregation.PartRoleName, aggregation.ContainerClass.AssignedLanguage);
        }

        static void RenameContainerProperty(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var property = aggregation.ContainerClass.ClassProperties.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.ContainerPropertyId));
            property.Name = aggregation.PartRoleName;
            property.TechnicalName = GetPropertyTechnicalName(aggregation.PartRoleName, aggregation.ContainerClass.AssignedLanguage);
        }

        /// <summary>
        /// Deletes the previously generated attribute, located through the copy's id. The lookup
        /// still works after the dialog model's own id has been cleared or replaced.
        /// </summary>
        static void RemoveContainerAttribute(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var attributeToRemove = aggregation.ContainerClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.ContainerAttributeId));
            aggregation.ContainerClass.RemoveItemFromAttributes(attributeToRemove);
        }

        static void RemoveContainerProperty(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var propertyToRemove = aggregation.ContainerClass.ClassProperties.First(a=> a.EntityId.EqualsIgnoreVersion(clonedDialogModel.ContainerPropertyId));
            aggregation.ContainerClass.RemoveItemFromClassProperties(propertyToRemove);
        }

        /// <summary>
        /// Part-side link: sets ImplementedContainerAggregationId on the PartClass attribute and
        /// PartAttributeId on the dialog model.
        /// </summary>
        static void LinkPartAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            var attribute = GetPartAttribute(aggregation);
            attribute.ImplementedContainerAggregationId = aggregation.EntityId;
            aggregation.PartAttributeId = attribute.EntityId;
        }

        static void LinkPartProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            var property = GetPartProperty(aggregation);
            property.ImplementedContainerAggregationId = aggregation.EntityId;
            aggregation.PartPropertyId = property.EntityId;
        }

        /// <summary>
        /// Lookup helpers for Unlink and Link. They read the dialog model's current ids, not the
        /// copy's, and compare them with EqualsIgnoreVersion.
        /// </summary>
        static ClassDiagramClassAttributeViewModel GetContainerAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            return aggregation.ContainerClass.Attributes.First(x => x.EntityId.EqualsIgnoreVersion(aggregation.ContainerAttributeId));
        }

        static ClassDiagramClassPropertyViewModel GetContainerProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            return aggregation.ContainerClass.ClassProperties.First(x => x.EntityId.EqualsIgnoreVersion(aggregation.ContainerPropertyId));
        }

        /// <summary>
        /// Part-side lookups use PartClass and the current Part ids. Like the container ones, they
        /// throw when nothing matches.
        /// </summary>
        static ClassDiagramClassAttributeViewModel GetPartAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            return aggregation.PartClass.Attributes.First(x => x.EntityId.EqualsIgnoreVersion(aggregation.PartAttributeId));
	    }

        static ClassDiagramClassPropertyViewModel GetPartProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            return aggregation.PartClass.ClassProperties.First(x => x.EntityId.EqualsIgnoreVersion(aggregation.PartPropertyId));
        }

        /// <summary>
        /// Part-side build: the new attribute goes into PartClass and is named after
        /// ContainerRoleName using PartClass's language. Its IntermediaryId goes to
        /// PartAttributeIntermediaryId.
        /// </summary>
        static void BuildAndLinkPartIntermediaryAttribute(ClassDiagramAggregationDialogModel aggregation)
        {
            var attribute = aggregation.PartClass.CreateItemInAttributes(true);
            attribute.Name = aggregation.ContainerRoleName;
            attribute.TechnicalName = GetAttributeTechnicalName(aggregation.ContainerRoleName, aggregation.PartClass.AssignedLanguage);
            attribute.ImplementedContainerAggregationId = aggregation.EntityId;
            aggregation.PartAttributeIntermediaryId = attribute.IntermediaryId;
        }

        static void BuildAndLinkPartIntermediaryProperty(ClassDiagramAggregationDialogModel aggregation)
        {
            var property = aggregation.PartClass.CreateItemInClassProperties(true);
            property.Name = aggregation.ContainerRoleName;
            property.TechnicalName = GetPropertyTechnicalName(aggregation.ContainerRoleName, aggregation.PartClass.AssignedLanguage);
            property.ImplementedContainerAggregationId = aggregation.EntityId;
            aggregation.PartPropertyIntermediaryId = property.IntermediaryId;
        }

        /// <summary>
        /// Renames the previous part attribute, found through the copy, after ContainerRoleName.
        /// </summary>
        static void RenamePartAttribute(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var attribute = aggregation.PartClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.PartAttributeId));
            attribute.Name = aggregation.ContainerRoleName;
            attribute.TechnicalName = GetAttributeTechnicalName(aggregation.ContainerRoleName, aggregation.PartClass.AssignedLanguage);
        }

        static void RenamePartProperty(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var property = aggregation.PartClass.ClassProperties.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.PartPropertyId));
            property.Name = aggregation.ContainerRoleName;
            property.TechnicalName = GetPropertyTechnicalName(aggregation.ContainerRoleName, aggregation.PartClass.AssignedLanguage);
        }

        /// <summary>
        /// Deletes the previously generated part attribute, located through the copy's
        /// PartAttributeId.
        /// </summary>
        static void RemovePartAttribute(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var attributeToRemove = aggregation.PartClass.Attributes.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.PartAttributeId));
            if(attributeToRemove != null)
            {
                aggregation.PartClass.RemoveItemFromAttributes(attributeToRemove);
            }
        }

        static void RemovePartProperty(ClassDiagramAggregationDialogModel aggregation, ClassDiagramAggregationDialogModel clonedDialogModel)
        {
            var propertyToRemove = aggregation.PartClass.ClassProperties.First(a => a.EntityId.EqualsIgnoreVersion(clonedDialogModel.PartPropertyId));
            if (propertyToRemove != null)
            {
                aggregation.PartClass.RemoveItemFromClassProperties(propertyToRemove);
            }
        }

        /// <summary>
        /// Passes the assigned language name to LC.GetLanguage and calls ToIdentifier on the result
        /// with the FIELD element type and the role name. The property variant differs only in
        /// using PROPERTY.
        /// </summary>
        static string GetAttributeTechnicalName(string roleName, string assignedLanguage)
        {
            var language = LC.GetLanguage(assignedLanguage);
            return language.ToIdentifier(Const.LanguageElementType.FIELD, roleName);
        }

        static string GetPropertyTechnicalName(string roleName, string assignedLanguage)
        {
            var language = LC.GetLanguage(assignedLanguage);
            return language.ToIdentifier(Const.LanguageElementType.PROPERTY, roleName);
        }
    
    #endregion IViewModelCommand implementation
    }
}
