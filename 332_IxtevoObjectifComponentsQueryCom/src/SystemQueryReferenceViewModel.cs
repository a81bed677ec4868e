/*
 * Shows a reference to a system query: its name, stereotype name and hierarchy, and the ids of the
 * query instance and stereotype, all loaded from SystemQueryReferenceViewData through internal
 * setters that notify on change. It reports those ids for observation, offers QueryInstanceId as
 * the context for deviance commands and marks itself as a reference view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	/// <summary>
	/// Ties this type to its view data and declares generic extended command support.
	/// </summary>
	[ViewModel(typeof(SystemQueryReferenceViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class SystemQueryReferenceViewModel : ViewModel
	{		
		private string _name;
		private string _stereoTypeName;
		private EntityId _queryInstanceId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name == value)
				{
					return;
				}
				
				_name = value;
				FirePropertyChanged(nameof(Name));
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
				if (_stereoTypeName == value)
				{
					return;
				}
				
				_stereoTypeName = value;
				FirePropertyChanged(nameof(StereoTypeName));
			}
		}
		
		public EntityId QueryInstanceId
		{
			get
			{
				return _queryInstanceId;
			}
			internal set
			{
				// Stored every time, but notified only when the id is new or differs ignoring
				// version; a new version of the same id is silent.
				EntityId previousValue = _queryInstanceId;
				_queryInstanceId = value;
				
				if ((previousValue == null && _queryInstanceId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_queryInstanceId)))
				{
					FirePropertyChanged(nameof(QueryInstanceId));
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
				EntityId previousValue = _stereoTypeId;
				_stereoTypeId = value;
				
				if ((previousValue == null && _stereoTypeId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		public SystemQueryReferenceViewModel()
		{
		}
		
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy == value)
				{
					return;
				}
				
				_stereoTypeHierarchy = value;
				FirePropertyChanged(nameof(StereoTypeHierarchy));
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			SystemQueryReferenceViewData data = (SystemQueryReferenceViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			QueryInstanceId = data.QueryInstanceId;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			
		}

		/// <summary>
		/// Yields its own EntityId, then the query instance and stereotype ids, skipping nulls.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (QueryInstanceId != null)
			{
				yield return QueryInstanceId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		
		/// <summary>
		/// Yields exactly one id, QueryInstanceId, and does no null filtering.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return QueryInstanceId;
		}

        /// <summary>
        /// Returns true for every instance, flagging this view model as a reference.
        /// </summary>
        public override bool IsReferenceViewModel
        {
            get { return true; }
        }
	}

}
