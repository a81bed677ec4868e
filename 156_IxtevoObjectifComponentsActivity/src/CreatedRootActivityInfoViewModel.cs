/*
 * Read-only view model with the name of a created root activity and a flag for whether it is the
 * only root activity. Both values are filled from the view data, and nothing is written back.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	[ViewModel(typeof(CreatedRootActivityInfoViewData))]
	public class CreatedRootActivityInfoViewModel : ViewModel {
		
		private string _name;
		private bool _isSingleRootActivity;

		public string Name {
			get => this._name;
			internal set {
				if (this._name != value) {
					this._name = value;
					this.FirePropertyChanged("Name");
				}
			}
		}

		public bool IsSingleRootActivity {
			get => this._isSingleRootActivity;
			internal set {
				if (this._isSingleRootActivity != value)
				{
					this._isSingleRootActivity = value;
					this.FirePropertyChanged("IsSingleRootActivity");
				}
			}
		}

		/// <summary>
		/// The setters are internal and raise change events only on a real change, so repeated
		/// copies of the same data stay silent.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var data = (CreatedRootActivityInfoViewData) viewData;
			
			this.Name = data.Name;
			this.IsSingleRootActivity = data.IsSingleRootActivity;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) {
				yield return this.EntityId;
			}
		}
	}
}
