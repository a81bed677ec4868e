/*
 * Minimal view model for one predicate. CopyFromViewData takes FullName from PredicateViewData,
 * and the only observed entity is its own EntityId, when set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;


namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(PredicateViewData))]
	public class PredicateViewModel : ViewModel
	{
		#region Fields

		private string _fullName;

		#endregion

		#region Constructors

		public PredicateViewModel()
		{
		}

		#endregion


		#region Properties

		#region FullName

		public string FullName
		{
			get
			{
				return _fullName;
			}
			// The setter is internal, so FullName changes only through view-data copying. An
			// unchanged string raises no PropertyChanged.
			internal set
			{
				if (_fullName != value)
				{
					_fullName = value;
					FirePropertyChanged("FullName");
				}
			}
		}

		#endregion

		#endregion


		#region Methods

		protected override void CopyFromViewData(ViewData viewData)
		{
			PredicateViewData data = (PredicateViewData)viewData;
			FullName = data.FullName;
		}

		/// <summary>
		/// Lazily yields EntityId, or nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (EntityId != null)
            {
                yield return EntityId;
            }
		}

		#endregion
	}
}
