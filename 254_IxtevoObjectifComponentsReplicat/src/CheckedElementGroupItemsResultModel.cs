/*
 * Mirrors two string fields, AdditionEntityIds and RemovalEntityIds, between a
 * CheckedElementGroupItemsResultData object and a bindable view model. Each property setter stores
 * the new value, runs Validate and then raises a change notification. CopyFromViewData and
 * CopyToViewData move both values in and out in the same order.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(global::Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.CheckedElementGroupItemsResultData))]
	public class CheckedElementGroupItemsResultModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private string _additionEntityIds;
		/// <summary>
		/// The setter acts only when the new string differs by value. Validate runs before the
		/// notification, so listeners see the refreshed error state.
		/// </summary>
		public string AdditionEntityIds
		{
			get { return _additionEntityIds; }
			set
			{
				if (_additionEntityIds != value)
				{
					var previousValue = _additionEntityIds;
					_additionEntityIds = value;
					Validate();
					FirePropertyChanged(nameof(AdditionEntityIds));
				}
			}
		}

		private string _removalEntityIds;
		public string RemovalEntityIds
		{
			get { return _removalEntityIds; }
			set
			{
				if (_removalEntityIds != value)
				{
					var previousValue = _removalEntityIds;
					_removalEntityIds = value;
					Validate();
					FirePropertyChanged(nameof(RemovalEntityIds));
				}
			}
		}

		/// <summary>
		/// Both validators always pass a null error, so these two properties never carry a
		/// validation error from here.
		/// </summary>
		protected override void Validate()
		{
			ValidateAdditionEntityIds();
			ValidateRemovalEntityIds();
		}

		private void ValidateAdditionEntityIds()
		{
			string validationError = null;

			SetValidationError(nameof(AdditionEntityIds), validationError);
		}

		private void ValidateRemovalEntityIds()
		{
			string validationError = null;

			SetValidationError(nameof(RemovalEntityIds), validationError);
		}

		/// <summary>
		/// The cast throws if the view data is of another type. Assigning through the properties
		/// means each copied value triggers Validate and a change notification, unless it is equal
		/// to the current one.
		/// </summary>
		protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var data = (global::Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.CheckedElementGroupItemsResultData)viewData;

			AdditionEntityIds = data.AdditionEntityIds;
			RemovalEntityIds = data.RemovalEntityIds;
		}

		protected override void CopyToViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var data = (global::Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.CheckedElementGroupItemsResultData)viewData;

			data.AdditionEntityIds = AdditionEntityIds;
			data.RemovalEntityIds = RemovalEntityIds;
		}

		/// <summary>
		/// Yields the model's own EntityId only when it is set. Otherwise the sequence is empty.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}

#pragma warning restore 1591
