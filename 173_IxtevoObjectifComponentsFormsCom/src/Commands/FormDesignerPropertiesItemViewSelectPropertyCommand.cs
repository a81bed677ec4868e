/*
 * Lets a form designer property item be bound to a data property through a selection dialog.
 * Execute climbs the parent chain from the item to the designer window and stops silently if any
 * link has an unexpected type. With no bound name it resets the binding without a dialog.
 * Otherwise it loads the window's shared dialog with the item's type limits, preselects the
 * current binding, and writes the user's join or property choice back. Preselection walks nested
 * joins recursively. At each level it splits the bound name at the first dot into a navigation
 * path and a remainder, and expands any join that contains a match.
 */
#pragma warning disable

using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1000)]
	public class FormDesignerPropertiesItemViewSelectPropertyCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesItemViewModel>
	{
		/// <summary>
		/// The item's parent is either a group, or a subgroup whose parent is a group. From the
		/// group the chain must continue through presenter, pane and window, because the pane
		/// pushes updates and the window owns the dialog.
		/// </summary>
		public override void Execute(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesItemViewModel contextViewModel, object contextView)
		{
			var groupViewModel = contextViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesGroupViewModel;
			if (groupViewModel == null)
			{
				var subGroupViewModel = contextViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesSubGroupViewModel;
				if (subGroupViewModel == null)
				{
					return;
				}

				groupViewModel = subGroupViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesGroupViewModel;
				if (groupViewModel == null)
				{
					return;
				}
			}

			var presenterViewModel = groupViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesPresenterViewModel;
			if (presenterViewModel == null)
			{
				return;
			}

			var paneViewModel = presenterViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesPaneModel;
			if (paneViewModel == null)
			{
				return;
			}

			var formDesignerWindowModel = paneViewModel.ParentViewModel as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerWindowModel;
			if (formDesignerWindowModel == null)
			{
				return;
			}

			// This flag is set before either branch runs, so it stays set even when the dialog is
			// cancelled.
			contextViewModel.IsBindingSetBySelectionDialog = true;

			// A null name skips the dialog and resets binding, localizations and conditions.
			// Setting the name to the empty string means the next Execute opens the dialog.
			if (contextViewModel.BoundPropertyName == null)
			{
				contextViewModel.Value = null;
				contextViewModel.BoundPropertyName = string.Empty;
				contextViewModel.BindingDefaultValue = null;
				contextViewModel.ClearLocalizations();
				contextViewModel.ClearConditions();
				contextViewModel.ConditionsDefaultValue = null;
				paneViewModel.UpdateSelectedElementsProperties(contextViewModel);
				return;
			}

			// The dialog model is shared through the window, so both lists are cleared first;
			// otherwise types from a previously edited item would remain.
			var dialogModel = formDesignerWindowModel.FormSelectPropertyDialog;
			dialogModel.SelectablePropertyTypes.Clear();
			dialogModel.SelectablePropertyTypes.AddRange(contextViewModel.GetSupportedTypes());
			dialogModel.RejectedTypeFormats.Clear();
			dialogModel.RejectedTypeFormats.AddRange(contextViewModel.RejectedTypeFormats);
			dialogModel.RelationshipPropertyKind = contextViewModel.RelationshipProperty;
			PreselectBoundProperty(dialogModel, contextViewModel.BoundPropertyName, contextViewModel.ContextIsSource);

			var result = global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
			if (result)
			{
				// A selected join wins over a selected property. If neither is selected, the name
				// becomes null, so the next Execute takes the reset branch above. ContextIsSource
				// is copied only from a property choice.
				if (dialogModel.SelectedJoin != null)
				{
					contextViewModel.BoundPropertyName = dialogModel.SelectedJoin.GetBoundPropertyName();
				}
				else if (dialogModel.SelectedProperty != null)
				{
					contextViewModel.BoundPropertyName = dialogModel.SelectedProperty.GetBoundPropertyName();
					contextViewModel.ContextIsSource = dialogModel.SelectedProperty.ContextIsSource;
				}
				else
				{
					contextViewModel.BoundPropertyName = null;
				}

				paneViewModel.UpdateSelectedElementsProperties(contextViewModel);
			}
		}

		/// <summary>
		/// Top-level properties are matched against the whole bound name. Each join gets the text
		/// after the first dot plus the path before it. For "Customer.Address.City", joins receive
		/// "Address.City" with path "Customer", and nested joins receive "City" with path
		/// "Address".
		/// </summary>
		internal static void PreselectBoundProperty(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormSelectPropertyDialogModel dialogModel, string boundPropertyName, bool? contextIsSource)
		{
			foreach (var property in dialogModel.FormProperties)
			{
				property.IsSelected = IsPropertySelected(property, boundPropertyName, contextIsSource);
			}

			var dotIndex = boundPropertyName?.IndexOf('.') ?? -1;
			var boundPropertyPath = dotIndex == -1 ? string.Empty : boundPropertyName.Substring(0, dotIndex);
			var joinBoundPropertyName = dotIndex == -1 ? string.Empty : boundPropertyName.Substring(dotIndex + 1);

			foreach (var delegator in dialogModel.FormJoins)
			{
				// A top-level join is selected only when its navigation property equals the whole
				// bound name, such as "Customer", or through the ArtifactParent rule.
				delegator.IsSelected = IsJoinSelected(delegator, boundPropertyName);
				PreselectBoundProperty(delegator, joinBoundPropertyName, boundPropertyPath);
			}
		}

		/// <summary>
		/// Returns true when this join or any nested join holds a selected property, so every
		/// ancestor gets expanded. Expansion is cleared first so that state from an earlier dialog
		/// use does not linger.
		/// </summary>
		private static bool PreselectBoundProperty(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormJoinViewModel joinViewModel, string boundPropertyName, string boundPropertyPath)
		{
			joinViewModel.IsExpanded = false;
			var foundIt = false;
			foreach (var property in joinViewModel.FormProperties)
			{
				property.IsSelected = IsPropertySelected(property, joinViewModel, boundPropertyName, boundPropertyPath);
				if (property.IsSelected)
				{
					foundIt = true;
					joinViewModel.IsExpanded = true;
				}
			}

			// The path parameter is reused here: once this level's properties are matched, it
			// takes the next segment for the nested joins.
			var dotIndex = boundPropertyName?.IndexOf('.') ?? -1;
			boundPropertyPath = dotIndex == -1 ? string.Empty : boundPropertyName.Substring(0, dotIndex);
			var joinBoundPropertyName = dotIndex == -1 ? string.Empty : boundPropertyName.Substring(dotIndex + 1);

			foreach (var join in joinViewModel.FormJoins)
			{
				join.IsSelected = IsJoinSelected(join, boundPropertyName);
				if (PreselectBoundProperty(join, joinBoundPropertyName, boundPropertyPath))
				{
					foundIt = true;
					joinViewModel.IsExpanded = true;
				}
			}

			return foundIt;
		}

		/// <summary>
		/// For an ArtifactParent property the text between the last '(' and the last ')' is
		/// compared with the property type. "Parent(Task)" gives start 6, end 11, length 4 and so
		/// "Task". A missing bracket or empty content means no match. ContextIsSource must match in
		/// both cases.
		/// </summary>
		private static bool IsPropertySelected(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormPropertyViewModel property, string boundPropertyName, bool? contextIsSource)
		{
			if (property.PropertyName == "ArtifactParent")
			{
				var parenthesesStartIndex = boundPropertyName.LastIndexOf('(');
				var parenthesesEndIndex = boundPropertyName.LastIndexOf(')');
				if (parenthesesStartIndex == -1 || parenthesesEndIndex == -1)
				{
					return false;
				}

				var elementSemanticName = boundPropertyName.Substring(parenthesesStartIndex + 1, parenthesesEndIndex - 1 - parenthesesStartIndex);
				if (string.IsNullOrEmpty(elementSemanticName))
				{
					return false;
				}

				return property.PropertyType == elementSemanticName && property.ContextIsSource == contextIsSource;
			}

			return property.PropertyName == boundPropertyName && property.ContextIsSource == contextIsSource;
		}

		/// <summary>
		/// Inside an ArtifactParent join the parenthesised name is taken from the path and compared
		/// with the join's target semantic name. Other joins need their navigation property to
		/// equal the path.
		/// </summary>
		private static bool IsPropertySelected(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormPropertyViewModel property, global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormJoinViewModel join, string boundPropertyName, string boundPropertyPath)
		{
			if (join.NavigationProperty == "ArtifactParent")
			{
				var parenthesesStartIndex = boundPropertyPath.LastIndexOf('(');
				var parenthesesEndIndex = boundPropertyPath.LastIndexOf(')');
				if (parenthesesStartIndex == -1 || parenthesesEndIndex == -1)
				{
					return false;
				}

				var elementSemanticName = boundPropertyPath.Substring(parenthesesStartIndex + 1, parenthesesEndIndex - 1 - parenthesesStartIndex);
				if (string.IsNullOrEmpty(elementSemanticName))
				{
					return false;
				}

				return property.PropertyName == boundPropertyName && join.TargetElementSemanticName == elementSemanticName;
			}

			return property.PropertyName == boundPropertyName && join.NavigationProperty == boundPropertyPath;
		}

		private static bool IsJoinSelected(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormJoinViewModel join, string boundPropertyName)
		{
			// The ArtifactParent rule applies only to a bound name without a dot. A dotted name
			// falls through to plain equality.
			if (join.NavigationProperty == "ArtifactParent" && !boundPropertyName.Contains('.'))
			{
				var parenthesesStartIndex = boundPropertyName.LastIndexOf('(');
				var parenthesesEndIndex = boundPropertyName.LastIndexOf(')');
				if (parenthesesStartIndex == -1 || parenthesesEndIndex == -1)
				{
					return false;
				}

				var elementSemanticName = boundPropertyName.Substring(parenthesesStartIndex + 1, parenthesesEndIndex - 1 - parenthesesStartIndex);
				if (string.IsNullOrEmpty(elementSemanticName))
				{
					return false;
				}

				return join.TargetElementSemanticName == elementSemanticName;
			}

			return join.NavigationProperty == boundPropertyName;
		}

		public override bool CanExecute(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerPropertiesItemViewModel contextViewModel)
		{
			// Only items whose value source includes the Property flag can be bound, and never
			// while the designer is read-only.
			return contextViewModel.ValueSource.HasFlag(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer.ValueSourceKind.Property) && !contextViewModel.IsDesignerReadOnly;
		}
	}
}
#pragma warning restore
