/*
 * Builds a selection dialog for a pattern element or a pattern element configuration, then checks
 * the element the user picks and records it. A constructor captures the context entity, the
 * placeholder flag, stereotype hierarchy data and a filter service. QueryDialog picks a browser
 * operation and filter list from the context entity type, has the browser service build the
 * dialog, and SetupDialog sets its access kind, reset flag and accepted or blacklisted stereotype
 * hierarchies according to the dialog's runtime type. Execute shows the dialog and, on OK, calls
 * ProcessSelection, which reads the selection, validates it, finds or creates a history entry and
 * sets NewTargetId. QueryDialog may change the custom access kind fields that SetupDialog reads
 * afterwards, so those two steps must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
	/// <summary>
	/// An instance holds the context for one dialog; the static members that read and apply a
	/// selection work without an instance.
	/// </summary>
	public class SelectElementService
	{
		/// <summary>
		/// Service and operation ids handed to ViewModelService.ExecuteOperation. The dialog type
		/// it returns is matched later in SetupDialog and GetSelectedElement.
		/// </summary>
		const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		const string QueryBrowserForSelectElementOrActivityOperationId = "QueryBrowserForSelectElementOrActivity";
		const string QueryParentOperationId = "QueryElementBrowserAndPreloadFirstInput";
		const string QueryOrganizationBrowserForSelectElementOperationId = "QueryOrganizationBrowserForSelectElement";
		const string QueryOrganizationViewGroupBrowserAndPreloadFirstInputOperationId = "QueryOrganizationViewGroupBrowserAndPreloadFirstInput";
		const string QueryProjectBrowserOperationId = "QueryProjectBrowser";
		const string QueryProjectGroupOperationId = "QueryProjectGrouptBrowserAndPreloadFirstInput";
		const string QueryViewGroupOperationId = "QueryViewGroupBrowserAndPreloadFirstInput";

		/// <summary>
		/// True when the context entity id has ContextKind.Organization; it chooses between the
		/// organization and project operation ids.
		/// </summary>
		readonly bool _isContextOrganization;
		readonly bool _isPlaceholderElement;
		/// <summary>
		/// True when built from a PatternElementViewModel and false for a configuration. It is
		/// copied to every dialog except the organization view group dialog, which always disables
		/// reset.
		/// </summary>
		readonly bool _isResetDisabled;
		readonly EntityId _contextElementEntityId;
		/// <summary>
		/// Comes from NewTargetId or DefaultTargetElementId and may be null, in which case
		/// GetPreselectedElement falls back to the parent setting dialog.
		/// </summary>
		readonly EntityId _preselectedElementId;
		readonly string _contextEntityStereoTypeName;
		readonly string _contextEntityHierarchicalStereoTypeId;
		readonly string _contextEntityStereoTypeHierarchy;
		/// <summary>
		/// Created only when the context has a RestrictionStereoTypeId, otherwise null. Its
		/// hierarchy, when not blank, takes precedence over the context hierarchy in every
		/// accepted-hierarchy setter.
		/// </summary>
		readonly DefaultTargetRestrictionTypeInfo _defaultTargetRestrictionTypeInfo;
		/// <summary>
		/// Set only by the PatternElementViewModel constructor. For a configuration it stays null,
		/// so GetPreselectedElement skips its parent-dialog fallback.
		/// </summary>
		readonly PatternElementViewModel _commandContext;
		readonly PatternFilterServiceBase _patternFilterService;

		/// <summary>
		/// Not readonly because QueryDialog may switch it on for placeholder project groups. While
		/// false, SetupDialog derives Write for placeholders and Create for everything else.
		/// </summary>
		bool _useCustomAccessKind;
		AccessKind _customAccessKind;

		/// <summary>
		/// Shared by both public constructors; only the ContextKind of the entity id decides
		/// whether the organization context applies.
		/// </summary>
		SelectElementService(EntityId commandContextEntityId, bool isPlaceholderElement, bool isResetDisabled)
		{
			_contextElementEntityId = commandContextEntityId;
			_isContextOrganization = commandContextEntityId.ContextKind == ContextKind.Organization;
			_isPlaceholderElement = isPlaceholderElement;
			_isResetDisabled = isResetDisabled;
		}

		/// <summary>
		/// Reset is always disabled when selecting for a pattern element, and that element's
		/// NewTargetId becomes the preselection.
		/// </summary>
		public SelectElementService(PatternElementViewModel commandContext) : this(commandContext.EntityId, commandContext.IsPlaceholderElement, true)
		{
			_commandContext = commandContext;
			_preselectedElementId = commandContext.NewTargetId;
			_contextEntityHierarchicalStereoTypeId = commandContext.HierarchicalStereoTypeId;
			_contextEntityStereoTypeName = commandContext.StereoTypeName;
			_contextEntityStereoTypeHierarchy = commandContext.StereoTypeHierarchy;

			// Without a restriction stereotype id, no restriction info exists and the filter
			// service receives null.
			if (commandContext.RestrictionStereoTypeId != null)
			{
				_defaultTargetRestrictionTypeInfo = new DefaultTargetRestrictionTypeInfo(commandContext);
			}

			_patternFilterService = new ApplyPatternFilterService(commandContext, _defaultTargetRestrictionTypeInfo);
		}

		/// <summary>
		/// A configuration is never treated as a placeholder, and reset stays allowed.
		/// </summary>
		public SelectElementService(PatternElementConfigurationViewModel commandContext) : this(commandContext.PatternElementId, false, false)
		{
			_preselectedElementId = commandContext.DefaultTargetElementId;
			_contextEntityHierarchicalStereoTypeId = commandContext.HierarchicalStereoTypeId;
			_contextEntityStereoTypeName = commandContext.StereoTypeName;
			_contextEntityStereoTypeHierarchy = commandContext.StereoTypeHierarchy;

			if (commandContext.RestrictionStereoTypeId != null)
			{
				_defaultTargetRestrictionTypeInfo = new DefaultTargetRestrictionTypeInfo(commandContext);
			}

			// A fixed Read requirement replaces the Write or Create value SetupDialog would
			// otherwise derive. The placeholder flag is false here, so QueryDialog never overrides
			// it with Write.
			_useCustomAccessKind = true;
			_customAccessKind = AccessKind.Read;

			_patternFilterService = new ConfigurePatternFilterService(commandContext, _defaultTargetRestrictionTypeInfo);
		}

		/// <summary>
		/// Builds the dialog, shows it modally next to contextView, and applies the selection only
		/// when the dialog ends with OK.
		/// </summary>
		public static void Execute(PatternElementViewModel commandContext, object contextView)
		{
			var serviceInstance = new SelectElementService(commandContext);
			var selectDialog = serviceInstance.QueryDialog();

			ViewModelService.ViewService.ShowDialog(selectDialog, contextView, commandContext,
				(result) =>
				{
					// The dialog view model is removed from the factory before the selection is
					// read. ProcessSelection still reads it through the reference captured by this
					// closure.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(selectDialog, true);

					if (result == DialogResult.OK)
					{
						// Passing false suppresses the wrong-placeholder error message on this
						// interactive path.
						ProcessSelection(commandContext, selectDialog, false);
					}
				});
		}

		/// <summary>
		/// Returns the history entry that now holds the target. It returns null when nothing was
		/// selected, when the element itself was picked, when the dialog is not inside a pattern
		/// setting dialog, or when validation fails.
		/// </summary>
		public static PatternRecentHistoryViewModel ProcessSelection(PatternElementViewModel commandContext, object selectDialog, bool addErrorMessageOnWrongSelection)
		{
			var selectedElement = GetSelectedElement(selectDialog);

			return SetSelectedParentOrPlaceholder(commandContext, selectedElement, addErrorMessageOnWrongSelection);
		}

		/// <summary>
		/// Chooses the browser operation and filters from the context entity type, creates the
		/// dialog, and configures it before returning it.
		/// </summary>
		public ViewModel QueryDialog()
		{
			var projectInternalTypeIds = new List<ViewModel>();

			string operationId;
			IList<Filter> filterList;

			// The comparison is against full entity type ids; any type not listed falls through to
			// the general element selection.
			switch (_contextElementEntityId.EntityTypeId)
			{
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity":
					operationId = QueryProjectBrowserOperationId;
					filterList = _patternFilterService.GetActivityFilters();
					break;
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup":
					operationId = QueryProjectGroupOperationId;
					filterList = _patternFilterService.GetProjectGroupFilters();
					// Choosing a placeholder project group needs Write access on the dialog, which
					// overrides the default for placeholders through the custom access fields that
					// SetupDialog reads.
					if (_isPlaceholderElement)
					{
						_useCustomAccessKind = true;
						_customAccessKind = AccessKind.Write;
					}
					break;
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup":
					operationId = GetOperationIdForViewGroup();
					filterList = _patternFilterService.GetViewGroupFilters();
					break;
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact":
					operationId = GetOperationIdForArtifact();
					filterList = _patternFilterService.GetArtifactFilters();
					break;
				default:
					operationId = GetOperationIdForDefaultSelection();
					filterList = _patternFilterService.GetElementFilters();
					break;
			}

			// The explicit preselection comes first; otherwise the parent selection remembered by
			// the setting dialog is used.
			var preselectedElementId = GetPreselectedElement();
			var initBrowser = preselectedElementId.InitQueryBrowserInfoModel();

			var selectDialog = ViewModelService.ExecuteOperation(BrowserServiceId, operationId,
				initBrowser, initBrowser, filterList, projectInternalTypeIds, false, null);

			// This must run after ExecuteOperation because it matches the concrete type of the
			// returned view model.
			SetupDialog(selectDialog, preselectedElementId);

			return selectDialog;
		}

		void SetupDialog(ViewModel selectDialog, EntityId preselectedElementId)
		{
			// The browser is expanded to the preselected element only when one exists.
			if (preselectedElementId != null)
			{
				BrowserService.ExpandSelectProjectElementBrowser(selectDialog, preselectedElementId);
			}

			// For a configuration this is Read, for a placeholder project group Write through the
			// custom fields, for any other placeholder Write, and for a non-placeholder Create.
			var requiredAccessKind = _useCustomAccessKind ? _customAccessKind : _isPlaceholderElement ? AccessKind.Write : AccessKind.Create;

			// Each supported dialog type has its own initializer; any other type throws, so a new
			// operation returning a new dialog type needs a case here and in GetSelectedElement.
			switch(selectDialog)
			{
				case SelectElementDialogModel inst1:
					InitSelectElementDialogModel(inst1, requiredAccessKind);
					break;
				case SelectProjectElementBrowserViewModel inst2:
					InitSelectProjectElementBrowserViewModel(inst2, requiredAccessKind);
					break;
				case SelectProjectGroupDialogModel inst3:
					InitSelectProjectGroupDialogModel(inst3, requiredAccessKind);
					break;
				case SelectViewGroupDialogModel inst4:
					InitSelectViewGroupDialogModel(inst4, requiredAccessKind);
					break;
				case SelectOrganizationViewGroupDialogModel inst5:
					InitSelectOrganizationViewGroupDialogModel(inst5, requiredAccessKind);
					break;
				case SelectElementOrActivityDialogModel inst6:
					InitSelectElementOrActivityDialogModel(inst6, requiredAccessKind);
					break;
				case SelectOrganizationElementDialogModel inst7:
					InitSelectOrganizationElementDialogModel(inst7, requiredAccessKind);
					break;
				default:
					throw new ArgumentException("Invalid select dialog type", nameof(selectDialog));
			}
		}

		/// <summary>
		/// For a placeholder the result is ["ViewGroup"]. For a non-placeholder in an organization
		/// context it is ["ViewGroup", "Organization"], and outside one it is ["ViewGroup",
		/// "Project"].
		/// </summary>
		IList<string> GetViewGroupAcceptedStereoTypeHierarchies(bool isOrganizationContext)
		{
			var result = new List<string> { "ViewGroup" };

			if (_isPlaceholderElement)
			{
				return result;
			}

			result.Add(isOrganizationContext ? "Organization" : "Project");
			return result;
		}

		/// <summary>
		/// Reads SelectedElement from whichever dialog type is passed. A null or unknown object
		/// matches no case and throws ArgumentException.
		/// </summary>
		public static ViewModel GetSelectedElement(object selectDialog)
		{
			switch(selectDialog)
			{
				case SelectElementDialogModel inst1:
					return inst1.SelectedElement;
				case SelectProjectElementBrowserViewModel inst2:
					return inst2.SelectedElement;
				case SelectProjectGroupDialogModel inst3:
					return inst3.SelectedElement;
				case SelectViewGroupDialogModel inst4:
					return inst4.SelectedElement;
				case SelectOrganizationViewGroupDialogModel inst5:
					return inst5.SelectedElement;
				case SelectElementOrActivityDialogModel inst6:
					return inst6.SelectedElement;
				case SelectOrganizationElementDialogModel inst7:
					return inst7.SelectedElement;
				default:
					throw new ArgumentException("Invalid select dialog type", nameof(selectDialog));
			}
		}

		/// <summary>
		/// Steps: reject an empty or self selection, require a pattern setting dialog on top,
		/// validate as placeholder or parent, reuse or create a history entry, then point
		/// NewTargetId at it.
		/// </summary>
		static PatternRecentHistoryViewModel SetSelectedParentOrPlaceholder(PatternElementViewModel commandContext, ViewModel selectedElement, bool addErrorMessageOnWrongSelection)
		{
			if (selectedElement == null)
			{
				return null;
			}

			// Picking the context element itself is ignored; the comparison ignores entity
			// versions.
			if (selectedElement.EntityId.EqualsIgnoreVersion(commandContext.EntityId))
			{
				return null;
			}

			// The extend-or-refine choice lives on this dialog, so without it there is no history
			// list to update.
			var patternModelDialog = commandContext.TopMostViewModel as PatternSettingDialogModel;
			if (patternModelDialog == null)
			{
				return null;
			}

			var areValid = commandContext.IsPlaceholderElement
				? ValidateSelectedPlaceholderElement(commandContext, selectedElement, addErrorMessageOnWrongSelection)
				: ValidateSelectedParentElement(commandContext, selectedElement);
			if (!areValid)
			{
				return null;
			}

			// ApplyExtendByPattern chooses between the extension and the refinement history. An
			// existing entry for the same element, compared without version, is reused so that it
			// is not added twice.
			var selectedHistoryEntry = (patternModelDialog.ApplyExtendByPattern
				? commandContext.ExtensionHistoryEntries
				: commandContext.RefinementHistoryEntries)
				.FirstOrDefault(historyEntry => historyEntry.RecentlySettingElementId.EqualsIgnoreVersion(selectedElement.EntityId));

			if (selectedHistoryEntry == null)
			{
				// If filling the new entry fails after it was created, the entry is removed from
				// the same list, so no half-filled entry remains, and the exception is rethrown.
				try
				{
					selectedHistoryEntry = patternModelDialog.ApplyExtendByPattern
						? commandContext.CreateItemInExtensionHistoryEntries(false)
						: commandContext.CreateItemInRefinementHistoryEntries(false);

					selectedHistoryEntry.RecentlySettingElementId = selectedElement.EntityId;
					selectedHistoryEntry.RecentlySettingElementName = selectedElement.TryGetName();
				}
				catch
				{
					if (selectedHistoryEntry != null)
					{
						if (patternModelDialog.ApplyExtendByPattern)
						{
							commandContext.RemoveItemFromExtensionHistoryEntries(selectedHistoryEntry);
						}
						else
						{
							commandContext.RemoveItemFromRefinementHistoryEntries(selectedHistoryEntry);
						}
					}

					throw;
				}
			}

			// The parent is recorded in the setting dialog only for the first selection, while
			// NewTargetId is still null; later selections leave that record alone.
			if (commandContext.NewTargetId == null)
			{
				SetInitiallySelectedParent(commandContext, commandContext.TypeName, selectedElement.EntityId);
			}

			// For a reused entry this is the stored id, which can differ in version from the id
			// just selected.
			commandContext.NewTargetId = selectedHistoryEntry.RecentlySettingElementId;

			return selectedHistoryEntry;
		}

		/// <summary>
		/// A placeholder candidate must have exactly the context's entity type, the required
		/// access, and a stereotype hierarchy equal to the context's or ending with "|" plus it.
		/// </summary>
		static bool ValidateSelectedPlaceholderElement(PatternElementViewModel commandContext, ViewModel selectedElement, bool addErrorMessageOnWrongSelection)
		{
			if (commandContext.TypeName != selectedElement.EntityId.EntityTypeId)
			{
				// The error message is added only for view group placeholders and only when the
				// caller asks for it; other type mismatches fail silently.
				if (commandContext.TypeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup" && addErrorMessageOnWrongSelection)
				{
					OutputProvider.Instance.AddMessage(MessageType.Error, "_MESSAGE_|PatternSettingsDialog_PlaceholderValidation_SelectedElementIsNoTopicGroup");
				}

				return false;
			}

			if (!ValidateSelectedPlaceholderElementAccessRights(selectedElement))
			{
				return false;
			}

			// An element whose stereotype hierarchy cannot be read is rejected.
			if (!selectedElement.TryGetStereoTypeHierarchy(out var selectedElementStereoTypeHierarchy))
			{
				return false;
			}

			if (selectedElementStereoTypeHierarchy != commandContext.StereoTypeHierarchy
				&& !selectedElementStereoTypeHierarchy.EndsWith("|" + commandContext.StereoTypeHierarchy))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Project groups need only Read access; every other type needs Write.
		/// </summary>
		static bool ValidateSelectedPlaceholderElementAccessRights(ViewModel selectedElement)
		{
			if (selectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
			{
				return selectedElement.EntityId.HasReadAccessKind();
			}
			return selectedElement.EntityId.HasWriteAccessKind();
		}

		/// <summary>
		/// A parent must grant Create access; artifacts are then checked against their parent root
		/// stereotypes, and all other types against their available parent types.
		/// </summary>
		static bool ValidateSelectedParentElement(PatternElementViewModel commandContext, ViewModel selectedElement)
		{
			if (!selectedElement.EntityId.HasCreateAccessKind())
			{
				return false;
			}

			if (commandContext.TypeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")
			{
				return ValidateSelectedElementAsArtifactParent(commandContext, selectedElement);
			}
			else
			{
				return ValidateSelectedElementAsParent(commandContext, selectedElement);
			}
		}

		/// <summary>
		/// The restriction hierarchy is checked first, then the selected entity type must appear in
		/// the context's available parent types.
		/// </summary>
		static bool ValidateSelectedElementAsParent(PatternElementViewModel commandContext, ViewModel selectedElement)
		{
			if (!HasValidRestrictionStereoTypeHierarchy(commandContext, selectedElement))
			{
				return false;
			}

			return commandContext.GetAvailableParentTypes()
				.Contains(selectedElement.EntityId.EntityTypeId);
		}

		/// <summary>
		/// After the restriction check, the element passes if any parent root stereotype of any
		/// available artifact type matches its hierarchy. If there are no entries, it fails.
		/// </summary>
		static bool ValidateSelectedElementAsArtifactParent(PatternElementViewModel commandContext, ViewModel selectedElement)
		{
			if (!selectedElement.TryGetStereoTypeHierarchy(out var selectedElementStereoTypeHierarchy))
			{
				return false;
			}

			if (!HasValidRestrictionStereoTypeHierarchy(commandContext, selectedElementStereoTypeHierarchy))
			{
				return false;
			}

			foreach (var entry in commandContext.ArtifactAvailableTypes)
			{
				foreach (var stereoTypeModel in entry.ArtifactParentRootStereoTypes)
				{
					if (ValidateStereoTypeHierarchy(stereoTypeModel.StereoTypeHierarchy, selectedElementStereoTypeHierarchy))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A blank restriction hierarchy accepts every element.
		/// </summary>
		static bool HasValidRestrictionStereoTypeHierarchy(PatternElementViewModel commandContext, ViewModel selectedElement)
		{
			if (string.IsNullOrWhiteSpace(commandContext.RestrictionStereoTypeHierarchy))
			{
				return true;
			}

			return ValidateStereoTypeHierarchy(selectedElement, commandContext.RestrictionStereoTypeHierarchy);
		}

		/// <summary>
		/// Same check as the overload above, for callers that have already read the element's
		/// hierarchy.
		/// </summary>
		static bool HasValidRestrictionStereoTypeHierarchy(PatternElementViewModel commandContext, string selectedElementStereoTypeHierarchy)
		{
			if (string.IsNullOrWhiteSpace(commandContext.RestrictionStereoTypeHierarchy))
			{
				return true;
			}

			return ValidateStereoTypeHierarchy(commandContext.RestrictionStereoTypeHierarchy, selectedElementStereoTypeHierarchy);
		}

		/// <summary>
		/// Reads the element's hierarchy first; an element without one fails.
		/// </summary>
		static bool ValidateStereoTypeHierarchy(ViewModel selectedElement, string acceptedStereoTypeHierarchy)
		{
			if (!selectedElement.TryGetStereoTypeHierarchy(out var selectedElementStereoTypeHierarchy))
			{
				return false;
			}

			return ValidateStereoTypeHierarchy(acceptedStereoTypeHierarchy, selectedElementStereoTypeHierarchy);
		}

		/// <summary>
		/// With accepted "Activity", the element "Activity" matches exactly and
		/// "Milestone|Activity" matches as a suffix, but "SubActivity" fails because the match
		/// requires the "|" separator. The argument order matters: the accepted hierarchy comes
		/// first.
		/// </summary>
		static bool ValidateStereoTypeHierarchy(string acceptedStereoTypeHierarchy, string elementStereoTypeHierarchy)
		{
			if (acceptedStereoTypeHierarchy == elementStereoTypeHierarchy)
			{
				return true;
			}

			if (elementStereoTypeHierarchy.EndsWith("|" + acceptedStereoTypeHierarchy))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Walks up the ParentViewModel chain and updates only the nearest
		/// PatternSettingDialogModel; if none exists, nothing is recorded.
		/// </summary>
		static void SetInitiallySelectedParent(ViewModel context, string type, EntityId initiallySelectedParent)
		{
			for (var parentViewModel = context.ParentViewModel; parentViewModel != null; parentViewModel = parentViewModel.ParentViewModel)
			{
				if (parentViewModel is PatternSettingDialogModel patternSettingDialogModel)
				{
					patternSettingDialogModel.SetInitiallySelectedParent(type, initiallySelectedParent);
					break;
				}
			}
		}

		/// <summary>
		/// Uses the constructor's preselection first, then the nearest setting dialog's remembered
		/// parent for the context type name, else null.
		/// </summary>
		EntityId GetPreselectedElement()
		{
			if (_preselectedElementId != null)
			{
				return _preselectedElementId;
			}

			var commandContext = _commandContext;
			if (commandContext == null)
			{
				return null;
			}

			return GetInitiallySelectedParent(commandContext, commandContext.TypeName);
		}

		/// <summary>
		/// Mirrors SetInitiallySelectedParent: the nearest PatternSettingDialogModel answers, and
		/// null is returned when none is found.
		/// </summary>
		static EntityId GetInitiallySelectedParent(ViewModel context, string type)
		{
			for (var parentViewModel = context.ParentViewModel; parentViewModel != null; parentViewModel = parentViewModel.ParentViewModel)
			{
				if (parentViewModel is PatternSettingDialogModel patternSettingDialogModel)
				{
					return patternSettingDialogModel.GetInitiallySelectedParent(type);
				}
			}

			return null;
		}

		/// <summary>
		/// Each initializer copies the reset flag and access kind, then adds the stereotype rules
		/// that dialog type supports.
		/// </summary>
		void InitSelectElementDialogModel(SelectElementDialogModel dialog, AccessKind requiredAccessKind)
		{
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectElementDialogModelAcceptedStereoTypeHierarchy(dialog);
		}

		/// <summary>
		/// The restriction hierarchy wins. The context hierarchy is used only for placeholders, and
		/// with neither one the dialog's value is left unchanged.
		/// </summary>
		void SetSelectElementDialogModelAcceptedStereoTypeHierarchy(SelectElementDialogModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchy = acceptedStereoTypeHierarchy;
			}
			else if (TryGetContextEntityStereoTypeHierarchy(out var contextEntityStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchy = contextEntityStereoTypeHierarchy;
			}
		}

		void InitSelectProjectElementBrowserViewModel(SelectProjectElementBrowserViewModel dialog, AccessKind requiredAccessKind)
		{
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectProjectElementBrowserViewModelAcceptedStereoTypeHierarchy(dialog);
			SetSelectProjectElementBrowserViewModelBlacklistedStereoTypeHierarchies(dialog);
		}

		void SetSelectProjectElementBrowserViewModelAcceptedStereoTypeHierarchy(SelectProjectElementBrowserViewModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.TryAddAcceptedStereoTypeHierarchy(acceptedStereoTypeHierarchy);
			}
			else if (TryGetContextEntityStereoTypeHierarchy(out var contextEntityStereoTypeHierarchy))
			{
				dialog.TryAddAcceptedStereoTypeHierarchy(contextEntityStereoTypeHierarchy);
			}
		}

		void SetSelectProjectElementBrowserViewModelBlacklistedStereoTypeHierarchies(SelectProjectElementBrowserViewModel dialog)
		{
			// Blacklisting applies only when the context entity is an Activity; the
			// null-conditional lets a null id simply skip it.
			if (_contextElementEntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
			{
				return;
			}

			InitSelectProjectElementBrowserActivityBlacklistedStereoTypeHierarchies(dialog);
		}

		void InitSelectProjectElementBrowserActivityBlacklistedStereoTypeHierarchies(SelectProjectElementBrowserViewModel dialog)
		{
			// Placeholders skip the blacklist; for other activities the "Milestone|Activity"
			// hierarchy is excluded from the browser.
			if (_isPlaceholderElement)
			{
				return;
			}
			dialog.TryAddBlaclistedStereoTypeHierarchy("Milestone|Activity");
		}

		/// <summary>
		/// Project group dialogs get no stereotype hierarchy rules.
		/// </summary>
		void InitSelectProjectGroupDialogModel(SelectProjectGroupDialogModel dialog, AccessKind requiredAccessKind)
		{
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
		}

		void InitSelectElementOrActivityDialogModel(SelectElementOrActivityDialogModel dialog, AccessKind requiredAccessKind)
		{
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectElementOrActivityDialogModelAcceptedStereoTypeHierarchy(dialog);
		}

		void SetSelectElementOrActivityDialogModelAcceptedStereoTypeHierarchy(SelectElementOrActivityDialogModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchies.Add(acceptedStereoTypeHierarchy);
			}
			else if (TryGetContextEntityStereoTypeHierarchy(out var contextEntityStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchies.Add(contextEntityStereoTypeHierarchy);
			}
		}

		void InitSelectOrganizationElementDialogModel(SelectOrganizationElementDialogModel dialog, AccessKind requiredAccessKind)
		{
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectOrganizationElementDialogModelAcceptedStereoTypeHierarchy(dialog);
		}

		void SetSelectOrganizationElementDialogModelAcceptedStereoTypeHierarchy(SelectOrganizationElementDialogModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchies.Add(acceptedStereoTypeHierarchy);
			}
			else if (TryGetContextEntityStereoTypeHierarchy(out var contextEntityStereoTypeHierarchy))
			{
				dialog.AcceptedStereotypeHierarchies.Add(contextEntityStereoTypeHierarchy);
			}
		}

		void InitSelectViewGroupDialogModel(SelectViewGroupDialogModel dialog, AccessKind requiredAccessKind)
		{
			// The title differs between choosing a placeholder view group and choosing its owner,
			// and the project node starts expanded.
			dialog.CustomTitle = GetViewGroupSelectionDialogCustomTitle(_isPlaceholderElement);
			dialog.ProjectElement.IsExpanded = true;
			dialog.IsResetDisabled = _isResetDisabled;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectViewGroupDialogModelAcceptedStereoTypeHierarchy(dialog);
		}

		void SetSelectViewGroupDialogModelAcceptedStereoTypeHierarchy(SelectViewGroupDialogModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.AddAcceptedStereoTypeHierarchy(acceptedStereoTypeHierarchy);
			}
			else
			{
				// With no restriction, the list from GetViewGroupAcceptedStereoTypeHierarchies for
				// a project context is accepted.
				dialog.AddAcceptedStereoTypeHierarchies(GetViewGroupAcceptedStereoTypeHierarchies(false));
			}
		}

		void InitSelectOrganizationViewGroupDialogModel(SelectOrganizationViewGroupDialogModel dialog, AccessKind requiredAccessKind)
		{
			dialog.CustomTitle = GetViewGroupSelectionDialogCustomTitle(_isPlaceholderElement);
			dialog.OrganizationElement.IsExpanded = true;
			// Reset is always disabled here, regardless of _isResetDisabled.
			dialog.IsResetDisabled = true;
			dialog.RequiredAccessKind = requiredAccessKind;
			SetSelectOrganizationViewGroupDialogModelAcceptedStereoTypeHierarchy(dialog);
		}

		void SetSelectOrganizationViewGroupDialogModelAcceptedStereoTypeHierarchy(SelectOrganizationViewGroupDialogModel dialog)
		{
			if (TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out var acceptedStereoTypeHierarchy))
			{
				dialog.AddAcceptedStereoTypeHierarchy(acceptedStereoTypeHierarchy);
			}
			else
			{
				// Same as the project view group case, but the fallback list includes
				// "Organization" for non-placeholders.
				dialog.AddAcceptedStereoTypeHierarchies(GetViewGroupAcceptedStereoTypeHierarchies(true));
			}
		}

		/// <summary>
		/// Project contexts preload the element browser; organization contexts use the organization
		/// browser.
		/// </summary>
		string GetOperationIdForDefaultSelection()
		{
			return !_isContextOrganization ? QueryParentOperationId : QueryOrganizationBrowserForSelectElementOperationId;
		}

		/// <summary>
		/// The result depends only on _isContextOrganization; both placeholder branches make the
		/// same choice.
		/// </summary>
		string GetOperationIdForViewGroup()
		{
			if (_isPlaceholderElement)
			{
				return !_isContextOrganization ? QueryViewGroupOperationId : QueryOrganizationViewGroupBrowserAndPreloadFirstInputOperationId;
			}
			return !_isContextOrganization ? QueryViewGroupOperationId : QueryOrganizationViewGroupBrowserAndPreloadFirstInputOperationId;
		}

		/// <summary>
		/// Artifacts in a project context use the element-or-activity browser; in an organization
		/// they use the organization element browser.
		/// </summary>
		string GetOperationIdForArtifact()
		{
			return !_isContextOrganization ? QueryBrowserForSelectElementOrActivityOperationId : QueryOrganizationBrowserForSelectElementOperationId;
		}

		static string GetViewGroupSelectionDialogCustomTitle(bool isElementPlaceholder)
		{
			var titleLocalizationKey = isElementPlaceholder ? "SelectViewGroupDialog_SelectViewGroup" : "SelectViewGroupDialog_SelectViewGroupOwner";
			// The key is resolved through the shared LocalizationManager instance.
			return UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString(titleLocalizationKey, true, false, false);
		}

		/// <summary>
		/// Returns false when there is no restriction info or its hierarchy is null or blank; the
		/// out value is then that null or blank value.
		/// </summary>
		bool TryGetDefaultTargetRestrictionTypeInfoStereoTypeHierarchy(out string stereoTypeHierarchy)
		{
			stereoTypeHierarchy = _defaultTargetRestrictionTypeInfo?.StereoTypeHierarchy;
			return !string.IsNullOrWhiteSpace(stereoTypeHierarchy);
		}

		bool TryGetContextEntityStereoTypeHierarchy(out string stereoTypeHierarchy)
		{
			// Only placeholders fall back to the context's own hierarchy; non-placeholders always
			// get null and false.
			stereoTypeHierarchy = _isPlaceholderElement
				? _contextEntityStereoTypeHierarchy
				: null;
			return !string.IsNullOrWhiteSpace(stereoTypeHierarchy);
		}
	}
}
