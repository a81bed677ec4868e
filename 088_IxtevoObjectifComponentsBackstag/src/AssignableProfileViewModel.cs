/*
 * Holds the name and stereotype hierarchy of one assignable profile, filled from its
 * AssignableProfileViewData. Both setters are internal and raise a change notification only when
 * the value actually differs.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(AssignableProfileViewData))]
    public class AssignableProfileViewModel : ViewModel
    {
        private string _name;
		private string _stereoTypeHierarchy;

		public AssignableProfileViewModel()
        {
        }

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The cast is unchecked, so any other view data type throws InvalidCastException. Each
		/// value goes through its setter, so only values that changed are announced.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AssignableProfileViewData source = (AssignableProfileViewData) viewData;
			Name = source.Name;
			StereoTypeHierarchy = source.StereoTypeHierarchy;
		}

		/// <summary>
		/// Observes only its own entity, and nothing until EntityId has been set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
	}
}
