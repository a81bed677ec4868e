/*
 * Main part of the group item view model: backing fields, the list of validators, and transfer to
 * and from ElementGroupItemViewData. Loading assigns every property through its setter, while
 * saving writes back only the name and the two entity ids. Besides its own EntityId, the item
 * observes its target and stereotype ids, and it names the target id as the context for deviance
 * commands.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[ViewModel(typeof(ElementGroupItemViewData))]
	[ViewModelCommandSettings(dontAllowTargeting: SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic,
									  dontAllowDeviance: SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public partial class ElementGroupItemViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
		private string _name;
		private string _stereoTypeName;
		private EntityId _groupItemTargetId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private bool _isGroupTargetItemPatternActivity;

		/// <summary>
		/// Setters call this after each change; it runs six validators in turn, and each one sets a
		/// null error for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateGroupItemTargetId();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateIsGroupTargetItemPatternActivity();
		}

		private void ValidateName()
		{
			string errorText = null;

			SetValidationError("Name", errorText);
		}
		private void ValidateStereoTypeName()
		{
			string errorText = null;

			SetValidationError("StereoTypeName", errorText);
		}

		private void ValidateStereoTypeId()
		{
			string errorText = null;

			SetValidationError("StereoTypeId", errorText);
		}
		private void ValidateStereoTypeHierarchy()
		{
			string errorText = null;

			SetValidationError("StereoTypeHierarchy", errorText);
		}


	protected override void CopyFromViewData(ViewData viewData)
	{
		// Every assignment goes through a setter, so loading runs Validate once per property and
		// raises notifications for values that changed.
		var elementGroupItemViewData = (ElementGroupItemViewData)viewData;
		Name = elementGroupItemViewData.Name;
		StereoTypeName = elementGroupItemViewData.StereoTypeName;
		GroupItemTargetId = elementGroupItemViewData.GroupItemTargetId;
		StereoTypeId = elementGroupItemViewData.StereoTypeId;
		StereoTypeHierarchy = elementGroupItemViewData.StereoTypeHierarchy;
		IsGroupTargetItemPatternActivity = elementGroupItemViewData.IsGroupTargetItemPatternActivity;
	}

	/// <summary>
	/// Only Name, GroupItemTargetId and StereoTypeId are written; the other properties are only
	/// loaded.
	/// </summary>
	protected override void CopyToViewData(ViewData viewData)
	{
		var elementGroupItemViewData = (ElementGroupItemViewData)viewData;
		elementGroupItemViewData.Name = Name;
		elementGroupItemViewData.GroupItemTargetId = GroupItemTargetId;
		elementGroupItemViewData.StereoTypeId = StereoTypeId;
		}

	/// <summary>
	/// Yields up to three ids, each only when it is not null. For example, an item with no
	/// stereotype yields EntityId and GroupItemTargetId.
	/// </summary>
	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (EntityId != null) 
		{
			yield return EntityId;                        
		}

        if (GroupItemTargetId != null) { yield return GroupItemTargetId; }
        if (StereoTypeId != null) { yield return StereoTypeId; }
	}

	protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
	{
		// Yielded even when null, so the sequence always has exactly one element.
		yield return GroupItemTargetId;
	}}
}
