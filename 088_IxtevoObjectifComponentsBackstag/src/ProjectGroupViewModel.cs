/*
 * Presents a project group as display data: the name, stereotype name, stereotype id and
 * stereotype hierarchy are filled from ProjectGroupViewData and can be set only from inside the
 * assembly. Each setter raises a change notification only when the value really changes.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectGroupViewData))]
	public class ProjectGroupViewModel : ViewModel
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
				// The new id is stored every time, but the notification fires only when the id
				// goes from null to non-null or differs when versions are ignored. For example,
				// replacing an id with the same entity at another version updates the field
				// silently.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectGroupViewData projectGroupViewData = (ProjectGroupViewData)viewData;
			Name = projectGroupViewData.Name;
			StereoTypeName = projectGroupViewData.StereoTypeName;
			StereoTypeId = projectGroupViewData.StereoTypeId;
			StereoTypeHierarchy = projectGroupViewData.StereoTypeHierarchy;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero, one or two ids, the group's own and its stereotype's, skipping
			// whichever is null.
			if (EntityId != null) yield return EntityId;
			if (StereoTypeId != null) yield return StereoTypeId;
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
	}
}
