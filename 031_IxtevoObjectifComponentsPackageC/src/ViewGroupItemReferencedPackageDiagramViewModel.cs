using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// ViewModel class for view group item being a referenced package diagram.
    /// </summary>
	[ViewModel(typeof(ViewGroupItemReferencedPackageDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ViewGroupItemReferencedPackageDiagramViewModel : ViewModel
    {
		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		private string _stereoTypeHierarchy;

		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
        /// The kind(s) of the valid Command Extension(s) for this ViewModel.
        ///
        /// Uses the extensions that are contained in the ValidCommandExtensionKinds property of
        /// the CommandExtensionKind enum.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
		{
			get
			{
				// Only new and change extensions apply here, even though the attribute above also
				// enables deletion and cut commands.
				return CommandExtensionKind.NewCommand | CommandExtensionKind.ChangeCommand;
			}
		}

        /// <summary>
        /// The name of the referenced element.
        /// </summary>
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

        /// <summary>
        /// The StereoType of diagram the referenced package contains. Only the first StereoType in case there are multiple for this element.
        ///
        /// Empty if the element has no StereoType.
        /// </summary>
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

        /// <summary>
        /// The EntityId of the StereoType with the kind DiagramStereoType of the referenced package element.
        /// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The old id is kept so the comparison can run after the field has already been
				// replaced.
				EntityId stereoTypeId = _stereoTypeId;
				_stereoTypeId = value;
				// Ids are compared ignoring version, so a version-only change updates the field
				// without firing a notification. Going from an id to null fires, because
				// EqualsIgnoreVersion is called with null; going from null to null does not.
				if (stereoTypeId == null && _stereoTypeId != null || stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
					FirePropertyChanged("StereoTypeId");
                }
			}
		}

        /// <summary>
        /// The stereotype hierarchy of the diagram the referenced package contains. Only the first StereoType in case there are multiple for this element. Contains all DiagramStereoTypes starting from the root element.
        /// </summary>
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

		/// <summary>
        ///View about the current version of the element. Only used for reference element of a delta element.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					// Clearing to null skips re-parenting but still notifies, so views drop the
					// old state.
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

        /// <summary>
        /// Gets all direct children (stored in properties) of this view model. 
        /// </summary>
        /// <returns>All direct children.</returns>
        protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			// Null is added when there is no current state view, for example when the element is
			// not a reference of a delta element.
			list.Add(_currentElementStateView);
			return list;
		}

        /// <summary>
        /// Adds <paramref name="childViewModel"/> as child to <paramref name="propertyName"/> of this view model without knowing
        /// the type of childViewModel or the property.
        /// </summary>
        /// <param name="childViewModel">The <see cref="T:Ixtevo.RiaFramework.RiaViewModel.ViewModel" /> to be added.</param>
        /// <param name="propertyName">The property of this view model where the child is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CurrentElementStateView")
			{
				// Set on the field directly, so no notification fires and the parent is assigned
				// by the common call below.
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

        /// <summary>
        /// Copies all scalar properties from <paramref name="viewData" /> to this viewmodel.
        /// </summary>
        /// <param name="viewData">The ViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
			ViewGroupItemReferencedPackageDiagramViewData viewGroupItemReferencedPackageDiagramViewData = (ViewGroupItemReferencedPackageDiagramViewData)viewData;
			Name = viewGroupItemReferencedPackageDiagramViewData.Name;
			StereoTypeName = viewGroupItemReferencedPackageDiagramViewData.StereoTypeName;
			// The id must be set before GetObservedEntityIds runs, because that method reads the
			// property to decide what to watch.
			StereoTypeId = viewGroupItemReferencedPackageDiagramViewData.StereoTypeId;
			StereoTypeHierarchy = viewGroupItemReferencedPackageDiagramViewData.StereoTypeHierarchy;
			// A missing current state in the view data clears the child rather than leaving a
			// stale one.
			CurrentElementStateView = ((viewGroupItemReferencedPackageDiagramViewData.CurrentElementStateView != null) ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, viewGroupItemReferencedPackageDiagramViewData.CurrentElementStateView) : null);
		}

        /// <summary>
        /// Gets all observed entity ids. 
        /// </summary>
        /// <returns>All observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // The stereotype is watched as well as the element itself, so changes to the
            // stereotype entity also concern this item; it is skipped when no stereotype is
            // assigned.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
	}
}
