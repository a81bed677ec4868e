/*
 * Wraps a single requirement state that carries only a name copied from its view data and observes
 * only its own entity. The name setter raises a change notice only when the text differs.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/** ViewModel for RequirementState. */
	[ViewModel(typeof(RequirementStateViewData))]
	public class RequirementStateViewModel : ViewModel
	{
		private string _name;

		public RequirementStateViewModel()
		{ }
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other view data type.
			var data = (RequirementStateViewData) viewData;
			Name = data.Name;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
				yield return EntityId;
		}

    /** Specific data */
		public string Name { get => _name;
			internal set
			{
				if(_name == value)
					return;

				_name = value;
				FirePropertyChanged(nameof(Name));
			} }
	}
}
