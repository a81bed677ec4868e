/*
 * Models one activity node of the export tree: its name, stereotype name, id and hierarchy, its
 * position, and nested child activities of the same type. AddChild and GetChildren expose the
 * children to the view model framework. CopyFromViewData fills the fields and rebuilds the
 * children from the view data. A node whose parent is not an ExportActivityViewModel also attaches
 * the static selection handler from the other partial to itself and to its direct children.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	using System.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using ReplicationViewDatas;
	using Ixtevo.RiaFramework.RiaViewModel;

	[ViewModel(typeof(ExportActivityViewData))]
	public partial class ExportActivityViewModel : ViewModel
	{
		#region ChildActivities
		/// <summary>
		/// The mutable backing store. Outside code sees it only through the read-only
		/// ChildActivities wrapper.
		/// </summary>
		private readonly ViewModelCollection<ExportActivityViewModel> _childActivities = new ViewModelCollection<ExportActivityViewModel>();
		/// <summary>
		/// ChildActivities must be assigned before InitSubElements, which adds that collection to
		/// SubElements.
		/// </summary>
		public ExportActivityViewModel()
		{
			this.ChildActivities = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ExportActivityViewModel>(_childActivities);
			InitSubElements();
		}

		public System.Collections.ObjectModel.ReadOnlyObservableCollection<ExportActivityViewModel> ChildActivities { get; private set; }

		/// <summary>
		/// Returns the base children followed by the child activities, so traversals such as
		/// GetAllChildren reach them.
		/// </summary>
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_childActivities.Cast<ViewModel>());
			return children; 
		}

      /// <summary>
      /// Only the "ChildActivities" name goes into the own collection, and any other name goes to
      /// the base. The parent link is set in both cases.
      /// </summary>
      protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
      {
			if (propertyName == "ChildActivities")
				_childActivities.Add((ExportActivityViewModel)childViewModel);
			else
            base.AddChild(childViewModel, propertyName);
         childViewModel.SetParentViewModel(this);
      }
      #endregion

      #region CopyFromViewData/CopyToViewData

      /// <summary>
      /// Each property setter notifies only on a real change. The children are rebuilt after the
      /// node's own fields.
      /// </summary>
      protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
      {
         var data = (global::Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportActivityViewData)viewData;
         
         Name = data.Name;
         StereoTypeName = data.StereoTypeName;
         StereoTypeId = data.StereoTypeId;
         StereoTypeHierarchy = data.StereoTypeHierarchy;
         Position = data.Position;
         _childActivities.CopyFromViewDataCollection(this, data.ChildActivities);

			// Only a node whose parent is not another export activity subscribes itself and its
			// direct children. Deeper nodes get the handler later, when their lazy children load.
			if (!(ParentViewModel is ExportActivityViewModel))
			{
				this.PropertyChanged += ViewModelPropertyChanged;
				foreach (var viewModel in _childActivities)
				{
					viewModel.PropertyChanged += ViewModelPropertyChanged;
				}
			}
      }
		#endregion

		#region RiaVersion

		/// <summary>
		/// Yields up to two ids: the node's own id and its stereotype id, each only when set.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}
		#endregion

		#region Properties

		private string _name;
		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			// The new id is always stored, but notification happens only when going from null to a
			// value or when the ids differ ignoring version. A newer version of the same id is
			// therefore stored without a notification.
			internal set
			{
				var previousValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((previousValue == null && _stereoTypeId != null)
					|| (previousValue != null && !previousValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

		private long _position;
		/// <summary>
		/// Copied from the view data as a plain value. It is not used to order ChildActivities
		/// here.
		/// </summary>
		public long Position
		{
			get { return _position; }
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged(nameof(Position));
				}
			}
		}
		#endregion
	}
}

#pragma warning restore 1591
