/*
 * Builds form layouts and form controls for a form designer from an entity's properties and joins.
 * When the type loads, it reflects over the fully enabled form controls to fill two shared tables:
 * one maps property-type names to the control types that can edit them, and one maps
 * pseudo-property names to the control that shows them. The public entry points either build a
 * layout straight away, or first open the designer's auto-generator dialog, fill in its
 * suggestions, selection and expansion, and then turn the user's chosen joins and properties into
 * controls. The Name, stereotype, identifier and state selections get fixed controls first. Every
 * other selection is created in path order and passed through one shared properties pane, which
 * applies the default control settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    /// <summary>
    /// HandledByAutoGenerator flags on the join and property view models carry state between
    /// GenerateControlsForPanel and HandleOtherProperties, so a selection that gets a special
    /// control is skipped by the generic pass.
    /// </summary>
    public static class LayoutAutoGenerator
    {
        #region Static members

        /// <summary>
        /// Maps an accepted type name, full or short as declared, to the control types that can
        /// edit it, in the order GetAvailableFormControls yields them. The first entry of a list
        /// becomes the preferred control, so that order matters. One control can appear under many
        /// keys.
        /// </summary>
        private static readonly Dictionary<string, List<Type>> SupportedTypes = new Dictionary<string, List<Type>>();
        /// <summary>
        /// Maps a pseudo-property name to a single control type. If two controls declare the same
        /// name, the one enumerated first is kept.
        /// </summary>
        private static readonly Dictionary<string, Type> SupportedPseudoProperties = new Dictionary<string, Type>();

        /// <summary>
        /// This is the properties pane which will be used as tool to easily assign controls to the form layout.
        /// </summary>
        private static readonly FormDesignerPropertiesPaneModel _propertiesPane = new FormDesignerPropertiesPaneModel();

        /// <summary>
        /// Static constructor.
        /// </summary>
        static LayoutAutoGenerator()
        {
            // Initial fill of the Dictionary with all editable Form Control types and ther corresponding attribute values.
            GetFormControlsSupportedTypes();
            // The properties pane and its primary presenter are set up only once, here.
            // HandleOtherProperties then reuses them for every generated control.
            GetFormControlsSupportedPseudoProperties();
            _propertiesPane.InitPresenters();
            // Use own presenter for save use of its properties.
            _propertiesPane.PrimaryPresenter.InitPresenterWithAllProperties(FormUsageKind.EditElementProperties);
        }

        /// <summary>
        /// Registers each enabled control under every type name its editable property accepts.
        /// Controls with no property marked EditableCustomizableProperty contribute nothing.
        /// </summary>
        private static void GetFormControlsSupportedTypes()
        {
            foreach (Type type in FormControlAttribute.GetAvailableFormControls(fullyEnabledControlsOnly: true))
            {
                EditableCustomizablePropertyAttribute editablePropAttr;
                PropertyInfo editableProp;
                // Only the first public property carrying the attribute is considered, so a
                // control is registered through one editable property.
                GetEditableProperty(type, out editablePropAttr, out editableProp);

                if (editablePropAttr != null && editableProp != null && editableProp.PropertyType != null)
                {
                    IEnumerable<string> acceptedTypes = null;

                    // With no accepted types declared, SupportedTypesHelper derives them from the
                    // editable property's CLR full name.
                    if (!editablePropAttr.AcceptedTypes.Any())
                    {
                        // The attribute does not have accepted types defined. So these will be generated dynamically.
                        acceptedTypes = SupportedTypesHelper.GetAdditionalTypes(editableProp.PropertyType.FullName);
                    }
                    else
                    {
                        // Use the ajcepted types from the attribute.
                        acceptedTypes = editablePropAttr.AcceptedTypes;
                    }

                    // Every AcceptedType should be added to the dictionary with the control which has been defined through the FormControlAttribute on the control.
                    foreach (string acceptedType in acceptedTypes)
                    {
                        // A new key starts a list; an existing key gets this control appended, so
                        // the lists keep enumeration order.
                        if (!SupportedTypes.ContainsKey(acceptedType))
                        {
                            // Create a new Entry.
                            SupportedTypes.Add(acceptedType, new List<Type>() { type });
                        }
                        else
                        {
                            // Add this Control to an existing Type.
                            SupportedTypes[acceptedType].Add(type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects pseudo-property names from the FormControl attributes of enabled controls.
        /// SetupSuggestedControls later offers these in the dialog, and CreateControlForProperty
        /// later instantiates them.
        /// </summary>
        private static void GetFormControlsSupportedPseudoProperties()
        {
            foreach (Type type in FormControlAttribute.GetAvailableFormControls(fullyEnabledControlsOnly: true))
            {
                FormControlAttribute attr = FormControlAttribute.GetAttribute(type);

                // Controls that declare no pseudo-properties are skipped.
                if (attr.SupportedPseudoProperties != null)
                {
                    foreach (string pseudoProp in attr.SupportedPseudoProperties)
                    {
                        // First declaration wins. If controls A and B, enumerated in that order,
                        // both declare a pseudo-property "X", the entry maps "X" to A.
                        if (!SupportedPseudoProperties.ContainsKey(pseudoProp))
                        {
                            SupportedPseudoProperties.Add(pseudoProp, type);
                        }
                    }
                }
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Creates controls for the given <paramref name="designer"/> without showing any dialog.
        /// 
        /// The Layout will be cleared before.
        /// </summary>
        /// <param name="designer">The designer.</param>
        /// <returns>Returns a filled layout.</returns>
        public static FormLayoutViewModel CreateDefaultLayout(FormDesignerWindowModel designer = null)
        {
            // The layout comes back titled but otherwise empty, before any content is added.
            FormLayoutViewModel layout = CreateLayoutWithDefaultProperties(designer);

            // Query-filter layouts get no Name textbox. The textbox is mandatory only with a
            // designer that is not a context relationship. A null designer gives a non-mandatory
            // textbox and the title "Form".
            if (designer == null || designer.FormUsageKind != FormUsageKind.EditQueryFilter)
            {
                // Add Name TextBox as first control.
                FormControlTextBoxViewModel nameTextbox = CreateTextBoxWithNameBinding(designer != null && !designer.IsContextRelationship && designer.FormUsageKind != FormUsageKind.EditQueryFilter);
                layout.AddContent(nameTextbox);
            }

            // Shared size groups are recalculated after the content is placed, so that labels of
            // the added controls line up.
            PrepareLayout(layout);

            return layout;
        }

        /// <summary>
        /// Creates a layout for the given <paramref name="designer"/> using an Intelli-Form dialog.
        /// 
        /// The Layout will be cleared before.
        /// </summary>
        /// <param name="designer">The designer.</param>
        /// <returns>Returns a filled layout.</returns>
        public static FormLayoutViewModel CreateLayoutWithDialog(FormDesignerWindowModel designer)
        {
            if (designer is null)
            {
                throw new ArgumentNullException(nameof(designer));
            }

            FormLayoutAutoGeneratorDialogModel openedDialog;

            // A brand-new layout has no controls yet, hence false. If the dialog is not shown or
            // not confirmed, the method returns null.
            if (OpenDialog(designer, out openedDialog, GenerateContextKind.NewLayout, false))
            {
                // Pseudo-properties are appended after the regular properties and handed over as
                // one sequence. Joins and properties are passed through as the dialog left them.
                return CreateCustomLayout(designer.FormUsageKind, openedDialog.SelectedJoins, openedDialog.SelectedProperties.Concat(openedDialog.SelectedPseudoProperties), designer);
            }

            return null;
        }

        /// <summary>
        /// Generates controls into an existing <paramref name="panelToModify"/> using an Intelli-Form dialog.
        /// </summary>
        /// <param name="designer">The designer.</param>
        /// <param name="panelToModify">The panel to mdofiy.</param>
        /// <param name="context">The context from which the function was called.</param>
        /// <returns>Returns true of if new controls have been generated.</returns>
        public static bool GenerateControlsWithDialog(FormDesignerWindowModel designer, FormControlPanelViewModel panelToModify, GenerateContextKind context)
        {
            if (designer is null)
            {
                throw new ArgumentNullException(nameof(designer));
            }

            if (panelToModify is null)
            {
                throw new ArgumentNullException(nameof(panelToModify));
            }

            FormLayoutAutoGeneratorDialogModel openedDialog;
            var _ = designer.Layout;

            // New layouts go through CreateLayoutWithDialog, which builds its own layout rather
            // than filling an existing panel.
            if (context == GenerateContextKind.NewLayout)
            {
                throw new ArgumentException($"The context '{GenerateContextKind.NewLayout}' is not supported. Use the function {nameof(CreateLayoutWithDialog)} instead.", nameof(context));
            }

            // The dialog is told whether the target panel already has content.
            if (OpenDialog(designer, out openedDialog, context, panelToModify.Controls.Any()))
            {
                // With clearChildControls true, the panel's existing content is removed before the
                // generated controls are added.
                GenerateControlsForPanel(designer.FormUsageKind, openedDialog.SelectedJoins, openedDialog.SelectedProperties.Concat(openedDialog.SelectedPseudoProperties), panelToModify, true, designer: designer);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false without showing anything, and with openedDialog null, when the designer
        /// lacks either dialog or is read-only. Otherwise openedDialog is set before the dialog is
        /// shown, so it is non-null even if the user cancels; the return value alone tells whether
        /// to generate.
        /// </summary>
        private static bool OpenDialog(FormDesignerWindowModel designer, out FormLayoutAutoGeneratorDialogModel openedDialog, GenerateContextKind context, bool contextHasControls)
        {
            openedDialog = null;

            if (designer is null ||
                designer.FormSelectPropertyDialog is null ||
                designer.FormLayoutAutoGeneratorDialog is null ||
                designer.IsReadOnly)
            {
                return false;
            }

            // For WithPointer and ReplacePanel this value switches on IsFilteringUsedProperties
            // and also skips the Name preselection.
            bool showSelectedOnly = context == GenerateContextKind.WithPointer ||
                                    context == GenerateContextKind.ReplacePanel;

            FormLayoutAutoGeneratorDialogModel dialog = designer.FormLayoutAutoGeneratorDialog;
            // The dialog instance belongs to the designer and is reused. Its type list, selections
            // and context flags are reset on each open so that nothing leaks from an earlier run.
            dialog.SelectablePropertyTypes.Clear();
            dialog.SelectablePropertyTypes.AddRange(GetSelectablePropertyTypes());
            dialog.SelectedJoins = null;
            dialog.SelectedProperties = null;
            dialog.SelectedPseudoProperties = null;
            dialog.GenerateContext = context;
            dialog.ContextHasControls = contextHasControls;
            dialog.IsFilteringUsedProperties = showSelectedOnly;

            // The designer's own entity is used, falling back to the owner's. A ContextKind of
            // None gives Organization availability. Any other kind, and a missing entity, give
            // Project.
            EntityId contextEntityId = designer.EntityId ?? designer.OwnerEntityId;
            FormControlContextAvailabilityKind layoutContext = contextEntityId != null && contextEntityId.ContextKind == ContextKind.None ? FormControlContextAvailabilityKind.Organization : FormControlContextAvailabilityKind.Project;

            // Order matters. Suggestions may add property copies, which preselection then
            // deselects along with everything else. Expansion reads the resulting selection, and
            // the bound flags are set last.
            SetupSuggestedControls(designer, dialog, layoutContext);
            PreselectProperties(dialog, showSelectedOnly);
            ExpandSelectedProperties(dialog);
            SetBoundInDesigner(dialog, designer);

            openedDialog = dialog;
            // The dialog result decides whether the caller generates anything.
            return ViewModelService.ViewService.ShowDialog(dialog);
        }

        /// <summary>
        /// The keys of SupportedTypes, which are the type names that at least one control accepts.
        /// </summary>
        private static IEnumerable<string> GetSelectablePropertyTypes()
        {
            return SupportedTypes.Select(item => item.Key);
        }

        /// <summary>
        /// Fills in suggested controls for the top-level properties, then recursively for every
        /// join, then adds one dialog entry for each applicable pseudo-property.
        /// </summary>
        private static void SetupSuggestedControls(FormDesignerWindowModel designer, FormLayoutAutoGeneratorDialogModel dialogModel, FormControlContextAvailabilityKind contextAvailability)
        {
            SetupSuggestedControlTypes(designer, dialogModel, contextAvailability, null);

            foreach (FormJoinViewModel formJoin in dialogModel.FormJoins)
            {
                SetupSuggestedControls(designer, dialogModel, contextAvailability, formJoin);
            }

            foreach (KeyValuePair<string, Type> pseudoProp in SupportedPseudoProperties)
            {
                // The dialog is reused, so a pseudo-property already in its list is not added
                // again on reopening.
                if (!string.IsNullOrEmpty(pseudoProp.Key) &&
                    pseudoProp.Value != null &&
                    !dialogModel.PseudoProperties.Any(prop => prop.PropertyName == pseudoProp.Key))
                {
                    FormControlAttribute attr = FormControlAttribute.GetAttribute(pseudoProp.Value);
                    if (attr != null)
                    {
                        if (attr.Usability == UsabilityKind.Enabled)
                        {
                            // A pseudo-property tied to a DependingObjectifType is offered only
                            // when the designer's context type equals it.
                            if (attr.DependingObjectifType == null || attr.DependingObjectifType == designer.ContextObjectifType)
                            {
                                if (IsControlValidInContext(attr, contextAvailability, designer.FormUsageKind))
                                {
                                    // The new entry gets the generic type name "Object" and a
                                    // localization key built from its name; for example, a
                                    // pseudo-property "Foo" gets "FormPseudoProperty_Foo".
                                    FormPropertyViewModel mustAllocatePerformanceProp = dialogModel.CreateItemInPseudoProperties(true);
                                    mustAllocatePerformanceProp.InternalCopyFromViewData(new FormPropertyViewData
                                    {
                                        PropertyName = pseudoProp.Key,
                                        PropertyType = typeof(object).Name,
                                        LocalizationKey = string.Format("FormPseudoProperty_{0}", pseudoProp.Key)
                                    });

                                    // The suggestion names the declaring control, and
                                    // IsPseudoProperty later makes CreateControlForProperty look
                                    // the type up in SupportedPseudoProperties.
                                    mustAllocatePerformanceProp.SuggestedControlTypeFullName = pseudoProp.Value.FullName;
                                    mustAllocatePerformanceProp.IsPseudoProperty = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on one property list, either the dialog's top level or one join's. Copies left
        /// from a previous run are removed first. With one matching control, the property gets that
        /// suggestion. With several, the original takes the first and a flagged copy is made for
        /// each of the others; for example, three matches leave the original plus two copies.
        /// </summary>
        private static void SetupSuggestedControlTypes(FormDesignerWindowModel designer, FormLayoutAutoGeneratorDialogModel dialogModel, FormControlContextAvailabilityKind contextAvailability, FormJoinViewModel parentJoinViewModel)
        {
            List<FormPropertyViewModel> properties;

            if (parentJoinViewModel != null)
            {
                // Remove already created copies.
                foreach (FormPropertyViewModel formPropertyToDelete in parentJoinViewModel.FormProperties.Where(p => p.IsCopy).ToList())
                {
                    parentJoinViewModel.RemoveItemFromFormProperties(formPropertyToDelete);
                }

                // The list is copied so that copies created inside the loop are not themselves
                // iterated and expanded again.
                properties = parentJoinViewModel.FormProperties.ToList();
            }
            else
            {
                // Remove already created copies.
                foreach (FormPropertyViewModel formPropertyToDelete in dialogModel.FormProperties.Where(p => p.IsCopy).ToList())
                {
                    dialogModel.RemoveItemFromFormProperties(formPropertyToDelete);
                }

                properties = dialogModel.FormProperties.ToList();
            }

            foreach (FormPropertyViewModel formProperty in properties)
            {
                List<Type> bestMatchingTypes = GetBestMachingControlTypes(formProperty, contextAvailability, designer.FormUsageKind);
                // A property with no matching control keeps whatever suggestion it already had.
                if (bestMatchingTypes != null && bestMatchingTypes.Any())
                {
                    if (bestMatchingTypes.Count == 1)
                    {
                        SetSuggestedControlType(formProperty, bestMatchingTypes.First());
                    }
                    else
                    {
                        // For every type create a new copy and set the type.
                        FormPropertyViewModel propertyCopy = formProperty;

                        for (int i = 0; i < bestMatchingTypes.Count; i++)
                        {
                            if (i > 0)
                            {
                                propertyCopy = parentJoinViewModel != null ? parentJoinViewModel.CreateItemInFormProperties(true) : dialogModel.CreateItemInFormProperties(true);
                                // Each copy starts from the original's view data and differs only
                                // in its suggested control type. IsCopy marks it for removal on
                                // the next run.
                                propertyCopy.InternalCopyFromViewData(formProperty.GetViewData<FormPropertyViewData>());
                                propertyCopy.IsCopy = true;
                            }

                            SetSuggestedControlType(propertyCopy, bestMatchingTypes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null control type clears the suggestion.
        /// </summary>
        private static void SetSuggestedControlType(FormPropertyViewModel property, Type controlType)
        {
            property.SuggestedControlTypeFullName = controlType != null ? controlType.FullName : null;
        }

        /// <summary>
        /// Clears the selection on the whole dialog tree. Outside the WithPointer and ReplacePanel
        /// contexts it then selects the top-level string Name property, if one exists.
        /// </summary>
        private static void PreselectProperties(FormLayoutAutoGeneratorDialogModel dialogModel, bool isGenerateControlsContext)
        {
            foreach (ViewModel viewModel in dialogModel.GetAllChildren(true))
            {
                viewModel.IsSelected = false;
            }

            if (isGenerateControlsContext)
            {
                return;
            }
            // Preselect the "Name"-Property by default as it may be used as DisplayMember in Choosers.
            FormPropertyViewModel nameProperty = dialogModel.FormProperties.FirstOrDefault(prop => prop.PropertyName == "Name" && (prop.PropertyType == typeof(string).Name || prop.PropertyType == typeof(string).FullName) && prop.RelationshipType == null);
            if (nameProperty != null)
            {
                nameProperty.IsSelected = true;
            }
        }

        /// <summary>
        /// Expands every join above a selected join or property so that the selection is visible
        /// when the dialog opens. Each upward walk stops at the first parent that is not a join.
        /// </summary>
        private static void ExpandSelectedProperties(FormLayoutAutoGeneratorDialogModel dialogModel)
        {
            IEnumerable<ViewModel> allChildren = dialogModel.GetAllChildren(true);

            foreach (FormJoinViewModel joinChild in allChildren.OfType<FormJoinViewModel>().Where(join => join.IsSelected))
            {
                for (FormJoinViewModel parentJoin = joinChild.ParentViewModel as FormJoinViewModel; parentJoin != null; parentJoin = parentJoin.ParentViewModel as FormJoinViewModel)
                {
                    parentJoin.IsExpanded = true;
                }
            }

            foreach (FormPropertyViewModel propChild in allChildren.OfType<FormPropertyViewModel>().Where(prop => prop.IsSelected))
            {
                for (FormJoinViewModel parentJoin = propChild.ParentViewModel as FormJoinViewModel; parentJoin != null; parentJoin = parentJoin.ParentViewModel as FormJoinViewModel)
                {
                    parentJoin.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Marks each dialog join and property whose bound property name already has a binding on
        /// some control in the designer. Without a layout the flags stay as they were.
        /// </summary>
        private static void SetBoundInDesigner(FormLayoutAutoGeneratorDialogModel dialogModel, FormDesignerWindowModel designer)
        {
            if (designer.Layout == null)
                return;
            // Both sequences are deferred queries, so the designer tree is re-walked for each join
            // and property tested.
            IEnumerable<FormControlViewModel> formControls = designer.GetAllChildren(true).OfType<FormControlViewModel>();
            IEnumerable<ViewModel> dialogControls = dialogModel.GetAllChildren(true);

            {
                // Only the boolean result of TryFindBindingByName is used; the separate blocks let
                // each loop have its own discarded binding variable.
                BindingViewModel binding = null;
                foreach (FormJoinViewModel join in dialogControls.OfType<FormJoinViewModel>())
                {
                    join.IsBoundInDesigner = formControls.Any(control => control.TryFindBindingByName(join.GetBoundPropertyName(), out binding));
                }
            }
            {
                BindingViewModel binding = null;
                foreach (FormPropertyViewModel property in dialogControls.OfType<FormPropertyViewModel>())
                {
                    property.IsBoundInDesigner = formControls.Any(control => control.TryFindBindingByName(property.GetBoundPropertyName(), out binding));
                }
            }
        }

        /// <summary>
        /// Depth-first over the join tree: the join's own suggested control first, then its
        /// properties, then each sub-join in turn.
        /// </summary>
        private static void SetupSuggestedControls(FormDesignerWindowModel designer, FormLayoutAutoGeneratorDialogModel dialogModel, FormControlContextAvailabilityKind contextAvailability, FormJoinViewModel join)
        {
            Type bestType = GetBestMachingControlType(join, contextAvailability, designer.FormUsageKind);
            // A join with no suitable control gets a null suggestion.
            join.SuggestedControlTypeFullName = bestType != null ? bestType.FullName : null;

            SetupSuggestedControlTypes(designer, dialogModel, contextAvailability, join);

            foreach (FormJoinViewModel subJoin in join.FormJoins)
            {
                SetupSuggestedControls(designer, dialogModel, contextAvailability, subJoin);
            }
        }

        /// <summary>
        /// Creates a new layout using the given <paramref name="joins"/> and <paramref name="properties"/>.
        /// </summary>
        /// <param name="formUsageKind">The form's UsageKind.</param>
        /// <param name="joins">The available joins.</param>
        /// <param name="properties">The available properties.</param>
        /// <param name="designer">The designer.</param>
        /// <returns>A new layout having controls for all given joins and properties.</returns>
        public static FormLayoutViewModel CreateCustomLayout(FormUsageKind formUsageKind, IEnumerable<FormJoinViewModel> joins, IEnumerable<FormPropertyViewModel> properties, FormDesignerWindowModel designer = null)
        {
            // Null input gives a null layout rather than an empty one.
            if (joins == null || properties == null)
            {
                return null;
            }

            FormLayoutViewModel layout = CreateLayoutWithDefaultProperties(designer);

            // This fills the fresh layout without clearing it, since it is already empty.
            GenerateControlsForPanel(formUsageKind, joins, properties, layout, false, designer);

            // Only joins and properties whose HandledByAutoGenerator flag is still false are
            // passed on.
            HandleOtherProperties(layout, joins.Where(join => !join.HandledByAutoGenerator), properties.Where(prop => !prop.HandledByAutoGenerator), formUsageKind);
            // Shared size groups are recalculated once all controls are in place.
            PrepareLayout(layout);

            return layout;
        }

        /// <summary>
        /// Creates new controls on the given <paramref name="panelToModify"/> using the given <paramref name="joins"/> and <paramref name="properties"/>.
        /// </summary>
        /// <param name="formUsageKind">The form's UsageKind.</param>
        /// <param name="joins">The available joins.</param>
        /// <param name="properties">The available properties.</param>
        /// <param name="panelToModify">The panel to modify.</param>
        /// <param name="clearChildControls">If <c>true</c>, the generated controls will overwrite the content of the given panel.</param>
        /// <param name="designer">The designer.</param>
        public static void GenerateControlsForPanel(FormUsageKind formUsageKind, IEnumerable<FormJoinViewModel> joins, IEnumerable<FormPropertyViewModel> properties, FormControlPanelViewModel panelToModify, bool clearChildControls = false, FormDesignerWindowModel designer = null)
        {
            // Missing input leaves the panel untouched.
            if (joins == null || properties == null || panelToModify == null)
            {
                return;
            }
            if (clearChildControls)
            {
                panelToModify.ClearContent();
            }

            // The flags are reset because the view models come from a reused dialog. From here on
            // they mark which selections already have a control.
            foreach (FormJoinViewModel join in joins) join.HandledByAutoGenerator = false;
            foreach (FormPropertyViewModel prop in properties) prop.HandledByAutoGenerator = false;

            // Add Name TextBox as first control.
            FormPropertyViewModel nameProperty = properties.FirstOrDefault(prop => prop.PropertyName == "Name" && (prop.PropertyType == typeof(string).Name || prop.PropertyType == typeof(string).FullName) && !(prop.ParentViewModel is FormJoinViewModel));
            if (nameProperty != null)
            {
                nameProperty.HandledByAutoGenerator = true;
                // The textbox is mandatory only outside query filters, with a designer, and when
                // the designer is not a context relationship.
                FormControlTextBoxViewModel nameTextbox = CreateTextBoxWithNameBinding(formUsageKind != FormUsageKind.EditQueryFilter && designer != null && !designer.IsContextRelationship);
                panelToModify.AddContent(nameTextbox);
            }

            FormControlComboBoxViewModel stereotypeComboBox = null;
            // Only a top-level StereoType join whose target is IStereoType gets the dedicated
            // stereotype combo box.
            FormJoinViewModel stereotypeJoin = joins.FirstOrDefault(prop => prop.NavigationProperty == "StereoType" && prop.TargetElementName == "IStereoType" && !(prop.ParentViewModel is FormJoinViewModel));
            if (stereotypeJoin != null)
            {
                stereotypeJoin.HandledByAutoGenerator = true;
                stereotypeComboBox = CreateComboBoxWithStereoTypeBinding();
                panelToModify.AddContent(stereotypeComboBox);
            }

            FormControlTextBoxViewModel identifierTextbox = null;
            // The Identifier property must also be read-only to get the dedicated textbox.
            FormPropertyViewModel identifierProperty = properties.FirstOrDefault(prop => prop.PropertyName == "Identifier" && (prop.PropertyType == typeof(string).Name || prop.PropertyType == typeof(string).FullName) && prop.IsReadOnly && !(prop.ParentViewModel is FormJoinViewModel));
            if (identifierProperty != null)
            {
                identifierProperty.HandledByAutoGenerator = true;
                identifierTextbox = CreateTextBoxWithIdentifierBinding();
                panelToModify.AddContent(identifierTextbox);
            }

            // In query filters the state join stays unhandled here. HandleOtherProperties then
            // gives it a CheckedListBox through GetBestMachingControlType.
            FormJoinViewModel controlStateProperty = joins.FirstOrDefault(prop => prop.NavigationProperty == "CurrentState" && prop.TargetElementName == "IState" && !(prop.ParentViewModel is FormJoinViewModel));
            if (controlStateProperty != null && formUsageKind != FormUsageKind.EditQueryFilter)
            {
                controlStateProperty.HandledByAutoGenerator = true;
                FormControlStateViewModel controlState = CreateStateControl();

                // With stereotype and identifier, those two are moved into a horizontal panel,
                // stacked above the state control in a vertical panel, and that panel is appended.
                // With only one of them, it stacks alone above the state control. With neither,
                // the state control is simply appended.
                if (stereotypeComboBox != null || identifierTextbox != null)
                {
                    if (panelToModify is FormLayoutViewModel)
                    {
                        // The minimum width is raised only when the target is a whole layout, not
                        // a nested panel.
                        panelToModify.MinWidth = 600;
                    }
                    // Inside the stack, the state control is right-aligned and star-sized.
                    controlState.HorizontalAlignment = HorizontalAlignmentKind.Right;
                    controlState.HorizontalSizing = CellSizingKind.Star;

                    FormControlPanelViewModel panelTopBottomStackPanel = new FormControlPanelViewModel();
                    panelTopBottomStackPanel.InitNew();
                    panelTopBottomStackPanel.Orientation = OrientationKind.Vertical;

                    if (stereotypeComboBox != null && identifierTextbox != null)
                    {
                        FormControlPanelViewModel panelLeftRightStackPanel = new FormControlPanelViewModel();
                        panelLeftRightStackPanel.InitNew();
                        panelLeftRightStackPanel.Orientation = OrientationKind.Horizontal;

                        // Both controls were already added to the target panel above. They are
                        // taken out so that each appears only once, inside the nested panel.
                        panelToModify.RemoveContent(stereotypeComboBox);
                        panelToModify.RemoveContent(identifierTextbox);

                        panelLeftRightStackPanel.AddContent(stereotypeComboBox);
                        panelLeftRightStackPanel.AddContent(identifierTextbox);
                        panelTopBottomStackPanel.AddContent(panelLeftRightStackPanel);
                    }
                    else
                    {
                        FormControlViewModel leftControlToRemove;
                        if (stereotypeComboBox != null)
                        {
                            leftControlToRemove = stereotypeComboBox;
                        }
                        else
                        {
                            leftControlToRemove = identifierTextbox;
                        }

                        panelToModify.RemoveContent(leftControlToRemove);
                        panelTopBottomStackPanel.AddContent(leftControlToRemove);
                    }

                    panelTopBottomStackPanel.AddContent(controlState);
                    // The composite panel goes after any Name textbox, so Name stays the first
                    // control.
                    panelToModify.AddContent(panelTopBottomStackPanel);
                }
                else
                {
                    panelToModify.AddContent(controlState);
                }
            }

            HandleOtherProperties(panelToModify, joins.Where(join => !join.HandledByAutoGenerator), properties.Where(prop => !prop.HandledByAutoGenerator), formUsageKind);
        }

        /// <summary>
        /// Creates a control for each unhandled join or property, in order of its localized path.
        /// After each control is added, it is made the pane's sole selection and the change is
        /// triggered, so the shared pane applies its settings for a newly created control. Every
        /// selection is marked handled afterwards, even when no control could be created.
        /// </summary>
        private static void HandleOtherProperties(FormControlPanelViewModel panelToModify, IEnumerable<FormJoinViewModel> joins, IEnumerable<FormPropertyViewModel> properties, FormUsageKind formUsageKind)
        {
            if (panelToModify == null || joins == null || properties == null)
            {
                return;
            }

            // The pane is static and shared, so its parent is pointed at the current target panel
            // on every call.
            _propertiesPane.SetParentViewModel(panelToModify);

            List<IFormProperty> allProperties = new List<IFormProperty>();
            allProperties.AddRange(joins);
            allProperties.AddRange(properties);
            // Joins and properties are sorted together by path, so "Owner" sorts before
            // "Owner.City".
            foreach (IFormProperty selection in allProperties.OrderBy(GetPropertyFullPath))
            {
                if (!selection.HandledByAutoGenerator)
                {
                    // Any selection that is not a join is cast to FormPropertyViewModel.
                    FormControlViewModel formControl = selection is FormJoinViewModel join ? CreateControlForJoin(join, formUsageKind) : CreateControlForProperty((FormPropertyViewModel)selection, formUsageKind);
                    if (formControl != null)
                    {
                        panelToModify.AddContent(formControl);

                        // Clearing first ensures that only the newly created control receives the
                        // pane's changes.
                        _propertiesPane.ClearSelections();
                        _propertiesPane.PrimaryPresenter.SelectedFormControls.Add(formControl);
                        _propertiesPane.PrimaryPresenter.TriggerSelectedFormControlsChanged(formUsageKind, newlyCreatedControl: true);
                        _propertiesPane.PrimaryPresenter.ChangeSelectedControlProperties(true);
                    }

                    // Setting the flag here keeps a later call from producing this selection
                    // again.
                    selection.HandledByAutoGenerator = true;
                }
            }
        }

        /// <summary>
        /// A join yields only its own localized part. A property gets every IFormProperty ancestor
        /// prefixed; for example, City under join Address under join Owner gives
        /// "Owner.Address.City". The walk stops at the first ancestor that is not an IFormProperty.
        /// </summary>
        private static string GetPropertyFullPath(IFormProperty selection)
        {
            if (selection is FormJoinViewModel)
            {
                return selection.LocalizedNavigationPart;
            }

            FormPropertyViewModel property = (FormPropertyViewModel)selection;
            StringBuilder path = new StringBuilder();
            path.Append(selection.LocalizedNavigationPart);

            for (ViewModel current = property.ParentViewModel; current != null; current = current.ParentViewModel)
            {
                if (!(current is IFormProperty))
                {
                    break;
                }

                path.Insert(0, '.');
                path.Insert(0, ((IFormProperty)current).LocalizedNavigationPart);
            }
            return path.ToString();
        }

        /// <summary>
        /// Returns null when no control type fits.
        /// </summary>
        private static FormControlViewModel CreateControlForProperty(FormPropertyViewModel property, FormUsageKind formUsageKind)
        {
            Type matchingControlType = null;
            if (property.IsPseudoProperty)
            {
                // Pseudo entries created in SetupSuggestedControls use this dictionary's keys as
                // their names.
                matchingControlType = SupportedPseudoProperties[property.PropertyName];
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(property.SuggestedControlTypeFullName))
                {
                    // First try to find a control with the suggested type name.
                    matchingControlType = GetBestMachingControlTypes(property, FormControlContextAvailabilityKind.All, formUsageKind).FirstOrDefault(t => t.FullName == property.SuggestedControlTypeFullName);
                }

                if (matchingControlType == null)
                {
                    // Else, try to find a matching control by its supported value type and get the first one.
                    matchingControlType = GetBestMachingControlType(property, FormControlContextAvailabilityKind.All, formUsageKind);
                }
            }

            if (matchingControlType == null)
            {
                return null;
            }

            return CreateControl(property, matchingControlType, formUsageKind);
        }

        /// <summary>
        /// Returns null when no control suits the join.
        /// </summary>
        private static FormControlViewModel CreateControlForJoin(FormJoinViewModel join, FormUsageKind formUsageKind)
        {
            Type matchingControlType = GetBestMachingControlType(join, FormControlContextAvailabilityKind.All, formUsageKind);
            if (matchingControlType == null)
            {
                return null;
            }

            return CreateControl(join, matchingControlType, formUsageKind);
        }

        /// <summary>
        /// Returns null when the property is not a ViewModel, when the type is not a
        /// FormControlViewModel, or when a non-pseudo property meets a control with no editable
        /// property. Otherwise the control is initialized with defaults, bound and captioned, and
        /// then its property-specific action runs, if it has one.
        /// </summary>
        private static FormControlViewModel CreateControl(IFormProperty property, Type matchingControlType, FormUsageKind formUsageKind)
        {
            ViewModel propertyViewModel = property as ViewModel;
            if (propertyViewModel == null)
            {
                return null;
            }

            // Activator.CreateInstance requires a public parameterless constructor on the control
            // type.
            FormControlViewModel formControl = Activator.CreateInstance(matchingControlType) as FormControlViewModel;
            if (formControl == null)
            {
                return null;
            }

            formControl.InitNew();
            formControl.InitDefaults(formUsageKind);

            EditableCustomizablePropertyAttribute editableProp;
            PropertyInfo editable;
            GetEditableProperty(matchingControlType, out editableProp, out editable);
            if (editableProp == null || editable == null)
            {
                // Pseudo properties get no binding, so they can use controls that have no editable
                // property.
                if (!property.IsPseudo)
                {
                    // There is no editable property available in the selected control, so this control is not suitable!
                    return null;
                }
            }

            // Create binding only if property is no pseudoproperty.
            if (!property.IsPseudo)
            {
                BindingViewModel binding = formControl.CreateItemInBindings(true);
                binding.Key = editable.Name;
                // The binding key is the control's editable property, and the name is the dotted
                // navigation path, for example "Owner.Name".
                binding.Name = GetFullNavigationPath(property, propertyViewModel);
                binding.ContextIsSource = property.ContextIsSource;
            }

            // Set caption for label and/or labeled value, if they exist.
            FormControlLabeledViewModel labeledControl = formControl as FormControlLabeledViewModel;
            if (labeledControl != null)
            {
                // Check boxes take their caption directly. Other labeled controls get shared size
                // groups and a caption on the label at their initial visible location; if they
                // have none, no caption is set.
                if (labeledControl is FormControlCheckBoxViewModel)
                {
                    // The caption of CheckBoxes is a special case.
                    ((FormControlCheckBoxViewModel)labeledControl).Caption = GetLocalizedFullNavigationPath(property, propertyViewModel);
                }
                else
                {
                    labeledControl.GenerateSharedSizeGroups();

                    LabelLocationKind? visibleLabelKind = labeledControl.GetInitialVisibleLabel;
                    if (visibleLabelKind != null)
                    {
                        labeledControl.GetOrCreateLabel(visibleLabelKind.Value).Caption = GetLocalizedFullNavigationPath(property, propertyViewModel);
                    }
                }
            }

            // Do special initializing depending on specific control and property types.
            Action specificControlAction;
            // Actions are keyed by the property's own navigation part, not its full path.
            if (formControl.SelectedPropertyActions != null && formControl.SelectedPropertyActions.TryGetValue(property.NavigationPart, out specificControlAction))
            {
                specificControlAction();
            }

            return formControl;
        }

        /// <summary>
        /// Prefixes the navigation part of every join ancestor; for example, Name under join Owner
        /// under join Project gives "Project.Owner.Name". The walk stops at the first parent that
        /// is not a join.
        /// </summary>
        private static string GetFullNavigationPath(IFormProperty property, ViewModel propertyViewModel)
        {
            StringBuilder path = new StringBuilder();
            path.Append(property.NavigationPart);

            for (FormJoinViewModel join = propertyViewModel.ParentViewModel as FormJoinViewModel; join != null; join = join.ParentViewModel as FormJoinViewModel)
            {
                path.Insert(0, ".");
                path.Insert(0, ((IFormProperty)join).NavigationPart);
            }
            return path.ToString();
        }

        /// <summary>
        /// Same walk as GetFullNavigationPath but with localized parts, used for captions rather
        /// than bindings.
        /// </summary>
        private static string GetLocalizedFullNavigationPath(IFormProperty property, ViewModel propertyViewModel)
        {
            StringBuilder path = new StringBuilder();
            path.Append(property.LocalizedNavigationPart);

            for (FormJoinViewModel join = propertyViewModel.ParentViewModel as FormJoinViewModel; join != null; join = join.ParentViewModel as FormJoinViewModel)
            {
                path.Insert(0, ".");
                path.Insert(0, ((IFormProperty)join).LocalizedNavigationPart);
            }
            return path.ToString();
        }

        /// <summary>
        /// Returns the first public property that carries EditableCustomizablePropertyAttribute,
        /// with inherited attributes included. Both outputs are null when there is none. Reflection
        /// does not guarantee the order of GetProperties.
        /// </summary>
        private static void GetEditableProperty(Type matchingControlType, out EditableCustomizablePropertyAttribute custAttr, out PropertyInfo editableProp)
        {
            custAttr = null;
            editableProp = null;

            foreach (var property in matchingControlType.GetProperties())
            {
                custAttr = property.GetCustomAttributes(typeof(EditableCustomizablePropertyAttribute), true).Cast<EditableCustomizablePropertyAttribute>().FirstOrDefault();
                if (custAttr != null)
                {
                    editableProp = property;
                    return;
                }
            }
        }

        /// <summary>
        /// Takes the first entry of the ordered match list, or null when there are no matches.
        /// </summary>
        private static Type GetBestMachingControlType(FormPropertyViewModel property, FormControlContextAvailabilityKind contextAvailability, FormUsageKind formUsageKind)
        {
            List<Type> possibleTypes = GetBestMachingControlTypes(property, contextAvailability, formUsageKind);
            if (possibleTypes == null || !possibleTypes.Any())
            {
                return null;
            }

            return possibleTypes.FirstOrDefault();
        }

        /// <summary>
        /// Finds control types for a property's type name. Name and read-only Identifier strings
        /// always get a textbox. Otherwise the name is looked up exactly, then by fallback, and the
        /// result is filtered by context and usage kind. For string types, controls that reject the
        /// property's large-text format are also dropped.
        /// </summary>
        private static List<Type> GetBestMachingControlTypes(FormPropertyViewModel property, FormControlContextAvailabilityKind contextAvailability, FormUsageKind formUsageKind)
        {
            List<Type> matchingTypes = null;

            // This early return skips the context and usage filtering below.
            if ((property.PropertyName == "Name" && (property.PropertyType == typeof(string).Name || property.PropertyType == typeof(string).FullName))
                || (property.PropertyName == "Identifier" && (property.PropertyType == typeof(string).Name || property.PropertyType == typeof(string).FullName) && property.IsReadOnly))
            {
                // Name and Identifier properties can only be displayed in Normal TextBoxes.
                return new List<Type> { typeof(FormControlTextBoxViewModel) };
            }
            else if (!SupportedTypes.TryGetValue(property.PropertyType, out matchingTypes))
            {
                // If the property type name contains "." (e.g. it is a namespace name), leave only the part after last ".".
                if (property.PropertyType.Contains("."))
                {
                    // A dotted name falls back to its last segment; for example, "System.Int32" is
                    // retried as "Int32".
                    string shortPropertyType = property.PropertyType.Split('.').Last();
                    if (!SupportedTypes.TryGetValue(shortPropertyType, out matchingTypes))
                    {
                        return new List<Type>();
                    }
                }
                else
                {
                    // A plain name falls back to the first dotted key ending with it; for example,
                    // "Int32" can match a "System.Int32" key.
                    if (SupportedTypes.Any(item => item.Key.Contains('.') && item.Key.EndsWith(property.PropertyType)))
                    {
                        matchingTypes = SupportedTypes.First(item => item.Key.Contains('.') && item.Key.EndsWith(property.PropertyType)).Value;
                    }
                    else if (matchingTypes == null)
                    {
                        return new List<Type>();
                    }
                }
            }

            // ToList builds a new list, so filtering never changes the lists stored in
            // SupportedTypes.
            matchingTypes = matchingTypes.Where(fc => IsControlValidInContext(fc, contextAvailability, formUsageKind)).ToList();

            if (matchingTypes.Count == 0)
            {
                return matchingTypes;
            }
            else if (matchingTypes.Count == 1)
            {
                return matchingTypes;
            }
            // Exclude single-line controls in case of multi-line detailed text properties.
            else if (property.PropertyType == typeof(string).Name || property.PropertyType == typeof(string).FullName || property.PropertyType == "PTT_STRINGPROPERTY" || property.PropertyType == "PTT_LARGESTRINGPROPERTY")
            {
                List<Type> matchingLargeTypes = new List<Type>();
                foreach (Type matchingType in matchingTypes)
                {
                    EditableCustomizablePropertyAttribute editablePropAttr;
                    PropertyInfo editableProp;
                    GetEditableProperty(matchingType, out editablePropAttr, out editableProp);
                    if (editablePropAttr != null && !editablePropAttr.RejectedTypesFormats.Contains(string.Format("{0}.{1}", nameof(LargeTextFormat), property.LargeTextFormat)))
                    {
                        matchingLargeTypes.Add(matchingType);
                    }
                }
                matchingTypes = matchingLargeTypes;
            }

            return matchingTypes;
        }

        /// <summary>
        /// StereoType joins always get a combo box without any context check. State joins get a
        /// CheckedListBox in query filters and a state control otherwise, provided it is valid in
        /// the context. Other joins get the first valid control whose editable property is a
        /// single, directional relationship.
        /// </summary>
        private static Type GetBestMachingControlType(FormJoinViewModel join, FormControlContextAvailabilityKind contextAvailability, FormUsageKind formUsageKind)
        {
            List<Type> matchingTypes = null;

            if (join.NavigationProperty == "StereoType" && join.TargetElementName == "IStereoType")
            {
                // STEP_StereoType-Joins can only be displayed in Stereotype ComboBoxes.
                return typeof(FormControlComboBoxViewModel);
            }
            else if (join.NavigationProperty == "CurrentState" && join.TargetElementName == "IState")
            {
                // STEP_State-Joins can only be displayed in Stereotype ControlState Controls or CheckedListBoxes, depending on the usage kind.
                Type controlType = formUsageKind == FormUsageKind.EditQueryFilter ? typeof(FormControlCheckedListBoxViewModel) : typeof(FormControlStateViewModel);
                if (!IsControlValidInContext(controlType, contextAvailability, formUsageKind))
                {
                    return null;
                }
                return controlType;
            }

            // Select only direct relationship properties.
            List<Type> relationControlTypes = new List<Type>();
            // SelectMany can list the same control more than once. Which control ends up first
            // follows the enumeration order of SupportedTypes.
            foreach (Type type in SupportedTypes.SelectMany(item => item.Value))
            {
                EditableCustomizablePropertyAttribute editablePropAttr;
                PropertyInfo editableProp;
                GetEditableProperty(type, out editablePropAttr, out editableProp);
                if (editablePropAttr != null && editableProp != null && editableProp.PropertyType != null)
                {
                    if (editablePropAttr.RelationshipProperty == RelationshipPropertyKind.Single
                        && editablePropAttr.RelationshipPropertyDirection == RelationshipPropertyDirectionKind.Directional)
                    {
                        relationControlTypes.Add(type);
                    }
                }
            }

            matchingTypes = relationControlTypes.Where(fc => IsControlValidInContext(fc, contextAvailability, formUsageKind)).ToList();

            // Each branch returns the first match, or null when there is none.
            if (matchingTypes.Count == 0)
            {
                return null;
            }
            else if (matchingTypes.Count == 1)
            {
                return matchingTypes.Single();
            }
            return matchingTypes.FirstOrDefault();
        }

        /// <summary>
        /// Creates an empty layout attached to the designer. Query-filter layouts are titled with
        /// the query instance name; other layouts use the stereotype name, or "Form" when there is
        /// no designer.
        /// </summary>
        private static FormLayoutViewModel CreateLayoutWithDefaultProperties(FormDesignerWindowModel designer = null)
        {
            FormLayoutViewModel formLayout = new FormLayoutViewModel();
            formLayout.InitNew(null, designer);
            if (designer != null && designer.FormUsageKind == FormUsageKind.EditQueryFilter)
            {
                formLayout.Title = string.Format(LocalizationManager.Instance.LocalizeString("FormDesigner_FormLayout_InitialTitle_EditQueryFilter"), designer.ContextQueryInstanceName);
            }
            else
            {
                formLayout.Title = string.Format(LocalizationManager.Instance.LocalizeString("FormDesigner_FormLayout_InitialTitle"), designer == null ? "Form" : designer.ContextStereoTypeName);
            }

            return formLayout;
        }

        /// <summary>
        /// Recalculates shared size groups over the whole layout so that labels across its controls
        /// align.
        /// </summary>
        private static void PrepareLayout(FormLayoutViewModel layout)
        {
            SharedSizeGroupCalculator.UpdateAllSharedSizeGroups(layout);
        }

        /// <summary>
        /// A textbox with a left label whose Text is bound to the Name property; isMandatory
        /// controls its IsMandatory flag.
        /// </summary>
        private static FormControlTextBoxViewModel CreateTextBoxWithNameBinding(bool isMandatory)
        {
            FormControlTextBoxViewModel nameTextbox = new FormControlTextBoxViewModel();
            nameTextbox.InitNew();
            nameTextbox.GenerateSharedSizeGroups();
            nameTextbox.IsMandatory = isMandatory;
            nameTextbox.GetOrCreateLabel(LabelLocationKind.Left).Caption = LocalizationManager.Instance.LocalizeString("Dialog_Label_Generic_Name");
            BindingViewModel nameBinding = nameTextbox.CreateItemInBindings(true);
            nameBinding.Key = "Text";
            nameBinding.Name = "Name";

            return nameTextbox;
        }

        /// <summary>
        /// A read-only, 180-wide textbox with a left label, whose Text is bound to Identifier.
        /// </summary>
        private static FormControlTextBoxViewModel CreateTextBoxWithIdentifierBinding()
        {
            FormControlTextBoxViewModel identifierTextbox = new FormControlTextBoxViewModel();
            identifierTextbox.InitNew();
            identifierTextbox.GenerateSharedSizeGroups();
            identifierTextbox.IsReadOnly = true;
            identifierTextbox.Width = 180;
            identifierTextbox.GetOrCreateLabel(LabelLocationKind.Left).Caption = LocalizationManager.Instance.LocalizeString("Dialog_Label_Identifier");
            BindingViewModel nameBinding = identifierTextbox.CreateItemInBindings(true);
            nameBinding.Key = "Text";
            nameBinding.Name = "Identifier";

            return identifierTextbox;
        }

        /// <summary>
        /// A 180-wide combo box with a left label, whose SelectedValue is bound to StereoType.
        /// </summary>
        private static FormControlComboBoxViewModel CreateComboBoxWithStereoTypeBinding()
        {
            FormControlComboBoxViewModel typeComboBox = new FormControlComboBoxViewModel();
            typeComboBox.InitNew();
            typeComboBox.GenerateSharedSizeGroups();
            typeComboBox.Width = 180;
            typeComboBox.GetOrCreateLabel(LabelLocationKind.Left).Caption = LocalizationManager.Instance.LocalizeString("Dialog_Label_Stereotype");
            BindingViewModel typeBinding = typeComboBox.CreateItemInBindings(true);
            typeBinding.Key = "SelectedValue";
            typeBinding.Name = "StereoType";

            return typeComboBox;
        }

        private static FormControlStateViewModel CreateStateControl()
        {
            FormControlStateViewModel controlState = new FormControlStateViewModel();
            controlState.InitNew();

            return controlState;
        }

        /// <summary>
        /// A null type, or one without a FormControl attribute, is never valid.
        /// </summary>
        private static bool IsControlValidInContext(Type formControl, FormControlContextAvailabilityKind contextAvailabilityKind, FormUsageKind formUsageKind)
        {
            if (formControl == null)
            {
                return false;
            }

            FormControlAttribute formControlAttribute = FormControlAttribute.GetAttribute(formControl);

            return IsControlValidInContext(formControlAttribute, contextAvailabilityKind, formUsageKind);
        }

        /// <summary>
        /// The control's availability flags must share a flag with the requested kind. Bit 1 of the
        /// supported usage kind allows EditElementProperties and bit 2 allows EditQueryFilter. For
        /// example, a value of 3 passes both, 2 passes only query filters, and every other usage
        /// kind fails.
        /// </summary>
        private static bool IsControlValidInContext(FormControlAttribute formControlAttribute, FormControlContextAvailabilityKind contextAvailabilityKind, FormUsageKind formUsageKind)
        {
            if (formControlAttribute == null)
            {
                return false;
            }

            if ((formControlAttribute.FormControlContextAvailability & contextAvailabilityKind) == FormControlContextAvailabilityKind.Undefined)
            {
                return false;
            }

            if ((formUsageKind == FormUsageKind.EditElementProperties && ((int)formControlAttribute.FormControlSupportedUsageKind & 1) > 0)
                || (formUsageKind == FormUsageKind.EditQueryFilter && ((int)formControlAttribute.FormControlSupportedUsageKind & 2) > 0))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
