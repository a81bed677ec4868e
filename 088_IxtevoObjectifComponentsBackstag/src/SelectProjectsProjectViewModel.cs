/*
 * Leaf of the project selection tree for a single project, with no children of its own. It carries
 * a name, stereotype name, stereotype id, stereotype hierarchy and the UserIsProjectUser flag. All
 * of them are filled from SelectProjectsProjectViewData and can be set only inside the assembly.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(SelectProjectsProjectViewData))]
	public class SelectProjectsProjectViewModel : ViewModel
	{
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}
		private string _stereoTypeName;
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// The new id is stored in every case, but a notification fires only when the id
				// goes from null to set or points to a different entity when versions are ignored.
				// Swapping in another version of the same stereotype stays silent.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		private bool _userIsProjectUser;
		public bool UserIsProjectUser
		{
			get
			{
				return _userIsProjectUser;
			}
			
			internal set
			{
				// Assigning the same flag does nothing; only a real change notifies bindings.
				if (_userIsProjectUser != value)
				{
					_userIsProjectUser = value;
					FirePropertyChanged("UserIsProjectUser");
				}
			}
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectProjectsProjectViewData selectProjectsProjectViewData = (SelectProjectsProjectViewData)viewData;
			Name = selectProjectsProjectViewData.Name;
			StereoTypeName = selectProjectsProjectViewData.StereoTypeName;
			StereoTypeId = selectProjectsProjectViewData.StereoTypeId;
			StereoTypeHierarchy = selectProjectsProjectViewData.StereoTypeHierarchy;
			UserIsProjectUser = selectProjectsProjectViewData.UserIsProjectUser;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			// Yields zero to two ids, the project's own and its stereotype's, each only when it is
			// not null.
			if (StereoTypeId != null) yield return StereoTypeId;
		}
	}
}
