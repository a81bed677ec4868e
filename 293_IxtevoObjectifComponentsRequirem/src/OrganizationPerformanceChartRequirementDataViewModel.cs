/*
 * Represents a requirement row in the performance chart, carrying its current state's name and id,
 * extra child rows and a dictionary of additional values. CopyFromViewData sets the state name and
 * id before it refreshes the rows and the dictionary. Each of these setters raises Item[], because
 * the indexer answers dictionary keys first and then the two state property names. The state id is
 * observed together with the row's own entity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/** ViewModel for OrganizationPerformanceChartRequirementData. */
	[ViewModel(typeof(OrganizationPerformanceChartRequirementDataViewData))]
	public class OrganizationPerformanceChartRequirementDataViewModel : ViewModel
	{
		private string _currentStateName;
		private EntityId _currentStateId;
		private Dictionary<string, object> _additionalValues;


		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

		public OrganizationPerformanceChartRequirementDataViewModel()
		{ }



		public string CurrentStateName
		{
			get => _currentStateName;
			internal set
			{
				if(_currentStateName == value)
					return;

				_currentStateName = value;
				FirePropertyChanged(nameof(CurrentStateName));
				FirePropertyChanged($"Item[]");
			}
		}

		public EntityId CurrentStateId
		{
			get => _currentStateId;
			internal set
			{
				// Ids equal apart from version raise no CurrentStateId notice, but the Item[]
				// notice below follows every assignment, changed or not.
				var oldValue = _currentStateId;
				_currentStateId = value;
				if(oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
					FirePropertyChanged(nameof(CurrentStateId));
				FirePropertyChanged($"Item[]");
			}
		}

		public Dictionary<string, object> AdditionalValues
		{
			get => _additionalValues;
			private set
			{
				if (ReferenceEquals(_additionalValues, value))
					return;

				_additionalValues = value;
				FirePropertyChanged(nameof(AdditionalValues));
				FirePropertyChanged($"Item[]");
			}
		}

		public object this[string index]
		{
			get
			{
				// Return first current value for the property in any of the current values
				if(_additionalValues != null && _additionalValues.ContainsKey(index))
					return _additionalValues[index];
				// The fallbacks use nameof, so the keys "CurrentStateName" and "CurrentStateId"
				// reach the properties unless the dictionary already holds that key.
				if(index == nameof(CurrentStateName))
					return CurrentStateName;
				if(index == nameof(CurrentStateId))
					return CurrentStateId;
				// Not a current value
				return null;
			}
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (OrganizationPerformanceChartRequirementDataViewData) viewData;
			CurrentStateName = data.CurrentStateName;
			CurrentStateId = data.CurrentStateId;
			// Rows are copied after the state fields and before the dictionary, which is assigned
			// last.
			_additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
			AdditionalValues = data.AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
				yield return EntityId;
			// Yields up to two ids, the row's own and its current state's, each skipped when null.
			if(CurrentStateId != null)
				yield return CurrentStateId;
		}

		public List<ViewModel> GetTreeGridChildRows()
		{
			var childList = new List<ViewModel>();
			// Only the extra rows appear in the tree grid, since this class has no other child
			// collection.
			childList.AddRange(_additionalChildRows.Cast<ViewModel>());
			return childList;
		}
	}
}
