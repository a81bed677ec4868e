/*
 * Holds the display state of one activity diagram node as a view model: its name, stereotype name
 * and stereotype id. CopyFromViewData takes these from an
 * ActivityDiagramNodeActivityDiagramViewData. GetObservedEntityIds then reports the node's own id
 * and its stereotype's id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityDiagramNodeActivityDiagramViewData))]
	public class ActivityDiagramNodeActivityDiagramViewModel : ViewModel
	{
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				// The string comparison is by value, so assigning equal text raises no
				// notification.
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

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

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The new id is always stored. The notification fires only when the old id was
				// null and the new one is not, or when EqualsIgnoreVersion reports a difference; a
				// null-to-null assignment stays silent.
				EntityId stereoTypeId = _stereoTypeId;
				_stereoTypeId = value;
				if ((stereoTypeId == null && _stereoTypeId != null) || (stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;
		public ActivityDiagramNodeActivityDiagramViewModel()
		{
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ActivityDiagramNodeActivityDiagramViewData activityDiagramNodeActivityDiagramViewData = (ActivityDiagramNodeActivityDiagramViewData)viewData;
			Name = activityDiagramNodeActivityDiagramViewData.Name;
			StereoTypeName = activityDiagramNodeActivityDiagramViewData.StereoTypeName;
			StereoTypeId = activityDiagramNodeActivityDiagramViewData.StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The iterator is lazy, so the ids are read when the caller enumerates. It yields
			// zero, one or two ids, with nulls skipped.
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
