/*
 * Applies the edits made in an association link dialog back to the two classes that the
 * association joins. Execute takes a BuildCopy snapshot of the dialog model and shows the dialog.
 * When the user confirms, it processes each end of the association in turn. For each end it
 * compares the edited association with the snapshot and then renames, builds, links, unlinks or
 * removes the attribute or property that implements that end. A standard end is backed by a member
 * that the command creates and names from the opposite role name, while a non-standard end points
 * at an existing member picked by id. First-class members carry the association's EntityId in
 * ImplementedSecondAssociationId, and second-class members carry it in
 * ImplementedFirstAssociationId.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

[CommandPosition(1800)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassDiagramClassAssociationLinkViewEditCommand : UpdateViewWithDialogCmd<ClassDiagramClassAssociationLinkViewModel, ClassDiagramClassAssociationLinkDialogModel>
{
    /// <summary>
    /// Redirection is decided entirely by the context view model for the entity behind the link
    /// (its SemanticElement's EntityId); redirectionCommand is whatever that call puts out.
    /// </summary>
    public override bool IsViewModelCommandRedirected(ClassDiagramClassAssociationLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
        return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
    }

    public override void Execute(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
    {
        // The dialog model comes from the context view model and is edited in place by the dialog,
        // which is why the update steps below read the user's choices straight from dialogModel.
        var dialogModel = contextViewModel.QueryViewModel<ClassDiagramClassAssociationLinkDialogModel>();
        // This snapshot must be taken before the dialog opens. Every Update path compares against
        // it, and the Remove and Rename helpers use its ids to find the old members once the live
        // ids have been overwritten or nulled.
        var originalDialogModel = dialogModel.BuildCopy();
        // The dialog and its association are both flagged read-only when the association lacks
        // write access, so the same dialog can display a link that may not be changed.
        if (dialogModel.Association != null)
        {
            dialogModel.IsReadOnly = !dialogModel.Association.HasWriteAccessKind;
            dialogModel.Association.IsReadOnly = dialogModel.IsReadOnly;
        }

        // Model changes happen only when ShowDialog returns true; otherwise the dialog model is
        // just released below, with no member touched.
        if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
        {
            // The flag is obtained before either end is rewritten and is passed unchanged as the
            // last argument to UpdateViewModelAndQueryResult.
            var isRoleChanged = GetExecuteAsync(contextViewModel, dialogModel);

            // The first end works on FirstClass members and the second end works on SecondClass
            // members. Both ends compare against the same untouched snapshot, so each end's
            // decisions do not depend on the other end's updates.
            UpdateFirstAssociationEnd(dialogModel, originalDialogModel);
            UpdateSecondAssociationEnd(dialogModel, originalDialogModel);

            // Only after both ends have been rewritten are the dialog's values pushed back into
            // the context view model and its query result.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel,
                isRoleChanged);
        }

        // Runs whether or not the dialog was confirmed, so the dialog model queried at the start
        // is always handed back to the factory.
        ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
    }

    /// <summary>
    /// Dispatches on the edited navigability only; the chosen branch then inspects the snapshot.
    /// For example, navigable before and not navigable now goes to the NotNavigable path, which
    /// tears down whatever the snapshot shows.
    /// </summary>
    public void UpdateFirstAssociationEnd(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        if (dialogModel.Association.FirstIsNavigable)
        {
            UpdateFirstAssociationEndIfNavigable(dialogModel, originalDialogModel);
        }
        else
        {
            UpdateFirstAssociationEndIfNotNavigable(dialogModel, originalDialogModel);
        }
    }

    /// <summary>
    /// Same dispatch as the first end, applied to the second end. The second end's generated
    /// members are named from FirstRoleName rather than SecondRoleName.
    /// </summary>
    public void UpdateSecondAssociationEnd(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        if (dialogModel.Association.SecondIsNavigable)
        {
            UpdateSecondAssociationEndIfNavigable(dialogModel, originalDialogModel);
        }
        else
        {
            UpdateSecondAssociationEndIfNotNavigable(dialogModel, originalDialogModel);
        }
    }

    /// <summary>
    /// The action depends on five facts: whether the edited end is standard, whether the old end
    /// was navigable, whether it was standard, the edited kind and the old kind. Members generated
    /// for a standard end belong to this association. They are removed only when the old end was
    /// navigable and standard, whereas members picked for a non-standard end are only ever
    /// unlinked.
    /// </summary>
    private void UpdateFirstAssociationEndIfNavigable(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        var association = dialogModel.Association;
        var originalAssociation = originalDialogModel.Association;

        // The edited end is standard, so its implementing member is generated and named from
        // SecondRoleName rather than picked by the user.
        if (association.FirstIsStandard)
        {
            if (originalAssociation.FirstIsNavigable)
            {
                if (originalAssociation.FirstIsStandard)
                {
                    // When the end was standard before and after, the existing generated member is
                    // kept if its kind is unchanged and is only renamed. For example, attribute to
                    // attribute renames the attribute. Attribute to property unlinks and removes
                    // the old attribute, then builds a new property.
                    if (association.FirstIsAttribute)
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            RenameFirstAttribute(dialogModel, originalDialogModel);
                        }
                        else
                        {
                            // Unlink must run first. It finds the property by the current
                            // FirstPropertyId and then nulls that id. Remove goes by the
                            // snapshot's id, so it still finds the same property afterwards.
                            UnlinkFirstProperty(dialogModel);
                            RemoveFirstProperty(dialogModel, originalDialogModel);
                            BuildAndLinkFirstIntermediaryAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstAttribute(dialogModel);
                            RemoveFirstAttribute(dialogModel, originalDialogModel);
                            BuildAndLinkFirstIntermediaryProperty(dialogModel);
                        }
                        else
                        {
                            RenameFirstProperty(dialogModel, originalDialogModel);
                        }
                    }
                }
                else
                {
                    // The old member was one the user had picked, not one this command generated.
                    // It is therefore only unlinked, never removed, before a fresh generated
                    // member is built.
                    if (association.FirstIsAttribute)
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstAttribute(dialogModel);
                            BuildAndLinkFirstIntermediaryAttribute(dialogModel);
                        }
                        else
                        {
                            UnlinkFirstProperty(dialogModel);
                            BuildAndLinkFirstIntermediaryAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstAttribute(dialogModel);
                            BuildAndLinkFirstIntermediaryProperty(dialogModel);
                        }
                        else
                        {
                            UnlinkFirstProperty(dialogModel);
                            BuildAndLinkFirstIntermediaryProperty(dialogModel);
                        }
                    }
                }
            }
            else
            {
                // The end was not navigable before, so nothing is linked yet and only the new
                // generated member is built.
                if (association.FirstIsAttribute)
                {
                    BuildAndLinkFirstIntermediaryAttribute(dialogModel);
                }
                else
                {
                    BuildAndLinkFirstIntermediaryProperty(dialogModel);
                }
            }
        }
        else
        {
            // The edited end is non-standard, meaning the user picked an existing member whose id
            // is already in the association; that member gets linked.
            if (originalAssociation.FirstIsNavigable)
            {
                if (originalAssociation.FirstIsStandard)
                {
                    if (association.FirstIsAttribute)
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            // An unchanged attribute id (compared with EqualsIgnoreVersion) leads
                            // to no call at all. Otherwise the newly picked attribute is linked,
                            // and the previously generated one is found through the snapshot's id
                            // and removed.
                            if (!association.FirstAttributeId.EqualsIgnoreVersion(originalAssociation.FirstAttributeId))
                            {
                                LinkFirstAttribute(dialogModel);
                                RemoveFirstAttribute(dialogModel, originalDialogModel);
                            }
                        }
                        else
                        {
                            // Generated property before, picked attribute now: the generated
                            // property loses its back-reference and is removed from FirstClass,
                            // and then the chosen attribute is linked.
                            UnlinkFirstProperty(dialogModel);
                            RemoveFirstProperty(dialogModel, originalDialogModel);
                            LinkFirstAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstAttribute(dialogModel);
                            RemoveFirstAttribute(dialogModel, originalDialogModel);
                            LinkFirstProperty(dialogModel);
                        }
                        else
                        {
                            // Same rule as for attributes: only a different property id triggers
                            // linking the new property and removing the generated old one.
                            if (!association.FirstPropertyId.EqualsIgnoreVersion(originalAssociation.FirstPropertyId))
                            {
                                LinkFirstProperty(dialogModel);
                                RemoveFirstProperty(dialogModel, originalDialogModel);
                            }
                        }
                    }
                }
                else
                {
                    // Was non-standard before as well. Switching kind, or choosing another member
                    // of the same kind, unlinks the old member and links the new one.
                    if (association.FirstIsAttribute)
                    {
                        if (!originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstProperty(dialogModel);
                            LinkFirstAttribute(dialogModel);
                        }
                        else if (!association.FirstAttributeId.EqualsIgnoreVersion(originalAssociation.FirstAttributeId))
                        {
                            // UnlinkFirstAttribute can't be used here, because it looks up by the
                            // current FirstAttributeId, which already names the new choice. The
                            // old attribute is instead located by the snapshot's id and its
                            // back-reference cleared, and then the new one is linked.
                            association.FirstClass.Attributes.First(a =>
                                a.EntityId.EqualsIgnoreVersion(originalAssociation.FirstAttributeId)).ImplementedSecondAssociationId = null;
                            LinkFirstAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.FirstIsAttribute)
                        {
                            UnlinkFirstAttribute(dialogModel);
                            LinkFirstProperty(dialogModel);
                        }
                        else if (!association.FirstPropertyId.EqualsIgnoreVersion(originalAssociation.FirstPropertyId))
                        {
                            // Same reasoning for properties: the old property is found by the
                            // snapshot's FirstPropertyId, because the live id already points at
                            // the newly chosen property.
                            association.FirstClass.ClassProperties.First(a =>
                                a.EntityId.EqualsIgnoreVersion(originalAssociation.FirstPropertyId)).ImplementedSecondAssociationId = null;
                            LinkFirstProperty(dialogModel);
                        }
                    }
                }
            }
            else
            {
                // The end was not navigable before, so there is nothing to undo and the chosen
                // member is simply linked.
                if (association.FirstIsAttribute)
                {
                    LinkFirstAttribute(dialogModel);
                }
                else
                {
                    LinkFirstProperty(dialogModel);
                }
            }
        }
    }

    /// <summary>
    /// Undoes only what the snapshot shows. A generated member on a standard end is unlinked and
    /// removed, and a picked member is only unlinked. If the end was already non-navigable, nothing
    /// happens.
    /// </summary>
    private void UpdateFirstAssociationEndIfNotNavigable(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        var originalAssociation = originalDialogModel.Association;

        // Unlink uses the live ids here, so this relies on the dialog still holding the member id
        // from before the edit; First throws if no member of FirstClass matches.
        if (originalAssociation.FirstIsNavigable)
        {
            if (originalAssociation.FirstIsStandard)
            {
                if (originalAssociation.FirstIsAttribute)
                {
                    UnlinkFirstAttribute(dialogModel);
                    RemoveFirstAttribute(dialogModel, originalDialogModel);
                }
                else
                {
                    UnlinkFirstProperty(dialogModel);
                    RemoveFirstProperty(dialogModel, originalDialogModel);
                }
            }
            else
            {
                if (originalAssociation.FirstIsAttribute)
                {
                    UnlinkFirstAttribute(dialogModel);
                }
                else
                {
                    UnlinkFirstProperty(dialogModel);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the first-end decision tree on SecondClass. Generated members take FirstRoleName and
    /// point back through ImplementedFirstAssociationId.
    /// </summary>
    private void UpdateSecondAssociationEndIfNavigable(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        var association = dialogModel.Association;
        var originalAssociation = originalDialogModel.Association;

        // The edited second end is standard, so its member is generated from FirstRoleName; the
        // old navigability, standardness and kind then decide between renaming, replacing and
        // building.
        if (association.SecondIsStandard)
        {
            if (originalAssociation.SecondIsNavigable)
            {
                if (originalAssociation.SecondIsStandard)
                {
                    if (association.SecondIsAttribute)
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            RenameSecondAttribute(dialogModel, originalDialogModel);
                        }
                        else
                        {
                            UnlinkSecondProperty(dialogModel);
                            RemoveSecondProperty(dialogModel, originalDialogModel);
                            BuildAndLinkSecondIntermediaryAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondAttribute(dialogModel);
                            RemoveSecondAttribute(dialogModel, originalDialogModel);
                            BuildAndLinkSecondIntermediaryProperty(dialogModel);
                        }
                        else
                        {
                            RenameSecondProperty(dialogModel, originalDialogModel);
                        }
                    }
                }
                else
                {
                    if (association.SecondIsAttribute)
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondAttribute(dialogModel);
                            BuildAndLinkSecondIntermediaryAttribute(dialogModel);
                        }
                        else
                        {
                            UnlinkSecondProperty(dialogModel);
                            BuildAndLinkSecondIntermediaryAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondAttribute(dialogModel);
                            BuildAndLinkSecondIntermediaryProperty(dialogModel);
                        }
                        else
                        {
                            UnlinkSecondProperty(dialogModel);
                            BuildAndLinkSecondIntermediaryProperty(dialogModel);
                        }
                    }
                }
            }
            else
            {
                if (association.SecondIsAttribute)
                {
                    BuildAndLinkSecondIntermediaryAttribute(dialogModel);
                }
                else
                {
                    BuildAndLinkSecondIntermediaryProperty(dialogModel);
                }
            }
        }
        else
        {
            // Non-standard second end: the member the user picked is linked, and a generated
            // predecessor is removed only if the snapshot shows the end as navigable and standard.
            if (originalAssociation.SecondIsNavigable)
            {
                if (originalAssociation.SecondIsStandard)
                {
                    if (association.SecondIsAttribute)
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            // An unchanged id means nothing to do; otherwise the new attribute is
                            // linked and the generated attribute found through the snapshot is
                            // removed.
                            if (!association.SecondAttributeId.EqualsIgnoreVersion(originalAssociation.SecondAttributeId))
                            {
                                LinkSecondAttribute(dialogModel);
                                RemoveSecondAttribute(dialogModel, originalDialogModel);
                            }
                        }
                        else
                        {
                            UnlinkSecondProperty(dialogModel);
                            RemoveSecondProperty(dialogModel, originalDialogModel);
                            LinkSecondAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondAttribute(dialogModel);
                            RemoveSecondAttribute(dialogModel, originalDialogModel);
                            LinkSecondProperty(dialogModel);
                        }
                        else
                        {
                            if (!association.SecondPropertyId.EqualsIgnoreVersion(originalAssociation.SecondPropertyId))
                            {
                                LinkSecondProperty(dialogModel);
                                RemoveSecondProperty(dialogModel, originalDialogModel);
                            }
                        }
                    }
                }
                else
                {
                    // Non-standard before and after: switching kind or choosing a different member
                    // unlinks the old member and links the new one, without removing anything.
                    if (association.SecondIsAttribute)
                    {
                        if (!originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondProperty(dialogModel);
                            LinkSecondAttribute(dialogModel);
                        }
                        else if (!association.SecondAttributeId.EqualsIgnoreVersion(originalAssociation.SecondAttributeId))
                        {
                            // The old attribute is cleared by the snapshot's id because the live
                            // SecondAttributeId already names the new pick, which
                            // LinkSecondAttribute then binds.
                            association.SecondClass.Attributes.First(a =>
                                a.EntityId.EqualsIgnoreVersion(originalAssociation.SecondAttributeId)).ImplementedFirstAssociationId = null;
                            LinkSecondAttribute(dialogModel);
                        }
                    }
                    else
                    {
                        if (originalAssociation.SecondIsAttribute)
                        {
                            UnlinkSecondAttribute(dialogModel);
                            LinkSecondProperty(dialogModel);
                        }
                        else if (!association.SecondPropertyId.EqualsIgnoreVersion(originalAssociation.SecondPropertyId))
                        {
                            association.SecondClass.ClassProperties.First(a =>
                                a.EntityId.EqualsIgnoreVersion(originalAssociation.SecondPropertyId)).ImplementedFirstAssociationId = null;
                            LinkSecondProperty(dialogModel);
                        }
                    }
                }
            }
            else
            {
                if (association.SecondIsAttribute)
                {
                    LinkSecondAttribute(dialogModel);
                }
                else
                {
                    LinkSecondProperty(dialogModel);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the first end: a generated member is unlinked and removed, a picked member only
    /// unlinked, and nothing happens if the snapshot shows the second end was already
    /// non-navigable.
    /// </summary>
    private void UpdateSecondAssociationEndIfNotNavigable(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel originalDialogModel)
    {
        var association = dialogModel.Association;
        var originalAssociation = originalDialogModel.Association;

        if (originalAssociation.SecondIsNavigable)
        {
            if (originalAssociation.SecondIsStandard)
            {
                if (originalAssociation.SecondIsAttribute)
                {
                    UnlinkSecondAttribute(dialogModel);
                    RemoveSecondAttribute(dialogModel, originalDialogModel);
                }
                else
                {
                    UnlinkSecondProperty(dialogModel);
                    RemoveSecondProperty(dialogModel, originalDialogModel);
                }
            }
            else
            {
                if (originalAssociation.SecondIsAttribute)
                {
                    UnlinkSecondAttribute(dialogModel);
                }
                else
                {
                    UnlinkSecondProperty(dialogModel);
                }
            }
        }
    }

    /// <summary>
    /// Clears both directions of the link: the attribute's back-reference and the association's
    /// FirstAttributeId. The attribute is found through the live id, so this must run before
    /// anything else changes that id.
    /// </summary>
    private void UnlinkFirstAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstAttribute = GetFirstAttribute(dialogModel);
        firstAttribute.ImplementedSecondAssociationId = null;
        // With this id nulled, a later GetFirstAttribute on the same dialog model would no longer
        // find the attribute, which is why the Remove helpers look up by the snapshot instead.
        dialogModel.Association.FirstAttributeId = null;
    }

    /// <summary>
    /// Property counterpart of UnlinkFirstAttribute: found by the live FirstPropertyId,
    /// back-reference cleared, then that id nulled.
    /// </summary>
    private void UnlinkFirstProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstProperty = GetFirstProperty(dialogModel);
        firstProperty.ImplementedSecondAssociationId = null;
        dialogModel.Association.FirstPropertyId = null;
    }

    /// <summary>
    /// Second-end version: the property's ImplementedFirstAssociationId is cleared, because
    /// second-class members point back through the First-named field.
    /// </summary>
    private void UnlinkSecondProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondProperty = GetSecondProperty(dialogModel);
        secondProperty.ImplementedFirstAssociationId = null;
        dialogModel.Association.SecondPropertyId = null;
    }

    private void UnlinkSecondAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondAttribute = GetSecondAttribute(dialogModel);
        secondAttribute.ImplementedFirstAssociationId = null;
        dialogModel.Association.SecondAttributeId = null;
    }

    /// <summary>
    /// Finds the attribute by the id the dialog currently holds and points it at this association.
    /// It then writes the attribute's own EntityId back, which may differ from the stored id in
    /// whatever EqualsIgnoreVersion disregards.
    /// </summary>
    private void LinkFirstAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstAttribute = GetFirstAttribute(dialogModel);
        firstAttribute.ImplementedSecondAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.FirstAttributeId = firstAttribute.EntityId;
    }

    /// <summary>
    /// Same as LinkFirstAttribute for properties: the property chosen through the live
    /// FirstPropertyId gets this association's EntityId as its back-reference.
    /// </summary>
    private void LinkFirstProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstProperty = GetFirstProperty(dialogModel);
        firstProperty.ImplementedSecondAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.FirstPropertyId = GetFirstProperty(dialogModel).EntityId;
    }

    /// <summary>
    /// The four Get helpers look up by the association's live ids. LINQ First throws
    /// InvalidOperationException when nothing matches, so callers need the id to name an existing
    /// member of the matching class.
    /// </summary>
    private ClassDiagramClassAttributeViewModel GetFirstAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        return dialogModel.Association.FirstClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(dialogModel.Association.FirstAttributeId));
    }

    private ClassDiagramClassAttributeViewModel GetSecondAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        return dialogModel.Association.SecondClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(dialogModel.Association.SecondAttributeId));
    }

    private ClassDiagramClassPropertyViewModel GetFirstProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        return dialogModel.Association.FirstClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(dialogModel.Association.FirstPropertyId));
    }

    private ClassDiagramClassPropertyViewModel GetSecondProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        return dialogModel.Association.SecondClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(dialogModel.Association.SecondPropertyId));
    }

    /// <summary>
    /// CreateItemInAttributes(true) adds a new attribute to FirstClass. For example, a
    /// SecondRoleName of "owner" gives Name "owner" and a TechnicalName from
    /// GetAttributeTechnicalName("owner", FirstClass.AssignedLanguage).
    /// </summary>
    private void BuildAndLinkFirstIntermediaryAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstIntermediaryAttribute = dialogModel.Association.FirstClass.CreateItemInAttributes(true);
        firstIntermediaryAttribute.Name = dialogModel.Association.SecondRoleName;
        firstIntermediaryAttribute.TechnicalName = GetAttributeTechnicalName(dialogModel.Association.SecondRoleName, dialogModel.Association.FirstClass.AssignedLanguage);
        firstIntermediaryAttribute.ImplementedSecondAssociationId = dialogModel.Association.EntityId;
        // The association records the new attribute's IntermediaryId in
        // FirstAttributeIntermediaryId; FirstAttributeId itself is not set here.
        dialogModel.Association.FirstAttributeIntermediaryId = firstIntermediaryAttribute.IntermediaryId;
    }

    /// <summary>
    /// Property counterpart: the new property is created in FirstClass, named from SecondRoleName,
    /// and recorded by IntermediaryId in FirstPropertyIntermediaryId.
    /// </summary>
    private void BuildAndLinkFirstIntermediaryProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var firstIntermediaryProperty = dialogModel.Association.FirstClass.CreateItemInClassProperties(true);
        firstIntermediaryProperty.Name = dialogModel.Association.SecondRoleName;
        firstIntermediaryProperty.TechnicalName = GetPropertyTechnicalName(dialogModel.Association.SecondRoleName, dialogModel.Association.FirstClass.AssignedLanguage);
        firstIntermediaryProperty.ImplementedSecondAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.FirstPropertyIntermediaryId = firstIntermediaryProperty.IntermediaryId;
    }

    /// <summary>
    /// Finds the generated attribute by the snapshot's id and re-derives Name and TechnicalName
    /// from the possibly edited SecondRoleName. The back-reference is left untouched, so the link
    /// stays as it was.
    /// </summary>
    private void RenameFirstAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var firstAttribute = dialogModel.Association.FirstClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.FirstAttributeId));
        firstAttribute.Name = dialogModel.Association.SecondRoleName;
        firstAttribute.TechnicalName = GetAttributeTechnicalName(dialogModel.Association.SecondRoleName, dialogModel.Association.FirstClass.AssignedLanguage);
    }

    /// <summary>
    /// Same as RenameFirstAttribute for properties, except that the technical name uses the
    /// PROPERTY element type.
    /// </summary>
    private void RenameFirstProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var firstProperty = dialogModel.Association.FirstClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.FirstPropertyId));
        firstProperty.Name = dialogModel.Association.SecondRoleName;
        firstProperty.TechnicalName = GetPropertyTechnicalName(dialogModel.Association.SecondRoleName, dialogModel.Association.FirstClass.AssignedLanguage);
    }

    /// <summary>
    /// Looks up by the snapshot's FirstAttributeId, so it still finds the attribute after
    /// UnlinkFirstAttribute has nulled the live id.
    /// </summary>
    private void RemoveFirstAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var firstAttribute = dialogModel.Association.FirstClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.FirstAttributeId));
        dialogModel.Association.FirstClass.RemoveItemFromAttributes(firstAttribute);
    }

    /// <summary>
    /// Like RemoveFirstAttribute, goes by the snapshot's FirstPropertyId, so it works after
    /// UnlinkFirstProperty or after the live id has been changed to a new pick.
    /// </summary>
    private void RemoveFirstProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var firstProperty = dialogModel.Association.FirstClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.FirstPropertyId));
        dialogModel.Association.FirstClass.RemoveItemFromClassProperties(firstProperty);
    }

    /// <summary>
    /// Second-end version of LinkFirstAttribute: the attribute named by the live SecondAttributeId
    /// gets ImplementedFirstAssociationId, and its own EntityId is stored back.
    /// </summary>
    private void LinkSecondAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondAttribute = GetSecondAttribute(dialogModel);
        secondAttribute.ImplementedFirstAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.SecondAttributeId = secondAttribute.EntityId;
    }

    private void LinkSecondProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondProperty = GetSecondProperty(dialogModel);
        secondProperty.ImplementedFirstAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.SecondPropertyId = secondProperty.EntityId;
    }

    /// <summary>
    /// Builds the second end's generated attribute in SecondClass, naming it from FirstRoleName
    /// with SecondClass's AssignedLanguage. It records the attribute through
    /// SecondAttributeIntermediaryId.
    /// </summary>
    private void BuildAndLinkSecondIntermediaryAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondIntermediaryAttribute = dialogModel.Association.SecondClass.CreateItemInAttributes(true);
        secondIntermediaryAttribute.Name = dialogModel.Association.FirstRoleName;
        secondIntermediaryAttribute.TechnicalName = GetAttributeTechnicalName(dialogModel.Association.FirstRoleName, dialogModel.Association.SecondClass.AssignedLanguage);
        secondIntermediaryAttribute.ImplementedFirstAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.SecondAttributeIntermediaryId = secondIntermediaryAttribute.IntermediaryId;
    }

    /// <summary>
    /// Property counterpart in SecondClass: it is named from FirstRoleName and recorded in
    /// SecondPropertyIntermediaryId, while SecondPropertyId is left as is.
    /// </summary>
    private void BuildAndLinkSecondIntermediaryProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel)
    {
        var secondIntermediaryProperty = dialogModel.Association.SecondClass.CreateItemInClassProperties(true);
        secondIntermediaryProperty.Name = dialogModel.Association.FirstRoleName;
        secondIntermediaryProperty.TechnicalName = GetPropertyTechnicalName(dialogModel.Association.FirstRoleName, dialogModel.Association.SecondClass.AssignedLanguage);
        secondIntermediaryProperty.ImplementedFirstAssociationId = dialogModel.Association.EntityId;
        dialogModel.Association.SecondPropertyIntermediaryId = secondIntermediaryProperty.IntermediaryId;
    }

    /// <summary>
    /// Renames the generated attribute found through the snapshot's SecondAttributeId after
    /// FirstRoleName; the link itself is unchanged.
    /// </summary>
    private void RenameSecondAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var secondAttribute = dialogModel.Association.SecondClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.SecondAttributeId));
        secondAttribute.Name = dialogModel.Association.FirstRoleName;
        secondAttribute.TechnicalName = GetAttributeTechnicalName(dialogModel.Association.FirstRoleName, dialogModel.Association.SecondClass.AssignedLanguage);
    }

    private void RenameSecondProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var secondProperty = dialogModel.Association.SecondClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.SecondPropertyId));
        secondProperty.Name = dialogModel.Association.FirstRoleName;
        secondProperty.TechnicalName = GetPropertyTechnicalName(dialogModel.Association.FirstRoleName, dialogModel.Association.SecondClass.AssignedLanguage);
    }

    /// <summary>
    /// Uses the snapshot's SecondAttributeId, like the first-end version, so it works after
    /// UnlinkSecondAttribute has cleared the live id.
    /// </summary>
    private void RemoveSecondAttribute(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var secondAttribute = dialogModel.Association.SecondClass.Attributes.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.SecondAttributeId));
        if (secondAttribute != null)
        {
            dialogModel.Association.SecondClass.RemoveItemFromAttributes(secondAttribute);
        }
    }

    private void RemoveSecondProperty(ClassDiagramClassAssociationLinkDialogModel dialogModel, ClassDiagramClassAssociationLinkDialogModel clonedDialogModel)
    {
        var secondProperty = dialogModel.Association.SecondClass.ClassProperties.First(a =>
            a.EntityId.EqualsIgnoreVersion(clonedDialogModel.Association.SecondPropertyId));

        if (secondProperty != null)
        {
            dialogModel.Association.SecondClass.RemoveItemFromClassProperties(secondProperty);
        }
    }

    /// <summary>
    /// Converts a role name into an identifier with the FIELD element type, for the language of the
    /// class that receives the member, as passed in by each caller.
    /// </summary>
    private string GetAttributeTechnicalName(string roleName, string assignedLanguage)
    {
        return LC.GetLanguage(assignedLanguage).ToIdentifier(Const.LanguageElementType.FIELD, roleName);
    }

    /// <summary>
    /// Same conversion with the PROPERTY element type, so a property and an attribute built from
    /// one role name go through different element types.
    /// </summary>
    private string GetPropertyTechnicalName(string roleName, string assignedLanguage)
    {
        return LC.GetLanguage(assignedLanguage).ToIdentifier(Const.LanguageElementType.PROPERTY, roleName);
    }

    /// <summary>
    /// Only forwards to the base implementation; the bool it returns is what Execute passes to
    /// UpdateViewModelAndQueryResult as isRoleChanged.
    /// </summary>
    protected override bool GetExecuteAsync(ClassDiagramClassAssociationLinkViewModel contextViewModel, ClassDiagramClassAssociationLinkDialogModel inputViewModel)
    {
        return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
}
