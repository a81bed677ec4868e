/*
 * Read-only projection of ViewGroupItemReferencedActivityDiagramViewData: name, stereotype name,
 * stereotype id and stereotype hierarchy, plus a CurrentElementStateViewModel child.
 * CopyFromViewData fills the values through internal setters, which fire a property-changed
 * notification only on change, and fetches or creates the child through the factory. The child is
 * parented to this object whether it arrives through the setter or through AddChild, and
 * GetChildren exposes it to the framework. The own entity and the stereotype are the observed ids.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary>
	/// Binds to the view data type that CopyFromViewData casts to, and declares support for both
	/// dynamic and generic extended commands.
	/// </summary>
	[ViewModelAttribute(typeof(ViewGroupItemReferencedActivityDiagramViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
	public class ViewGroupItemReferencedActivityDiagramViewModel : ViewModel
	{
		/// <summary>
		/// Of the command extension kinds, only CreateContext is accepted.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
            get { return CommandExtensionKind.CreateContext; }
		}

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

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
            {
                // The id is always stored. The notification fires on a change from null to an id
                // or on a difference that ignores version, but not on a change of version alone.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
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

		private CurrentElementStateViewModel _currentElementStateView;
		public CurrentElementStateViewModel CurrentElementStateView
		{
            get { return _currentElementStateView; }
            private set
            {
                // Reference comparison decides whether this is a change; a non-null child is
                // parented to this object before the notification.
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
		}

		public ViewGroupItemReferencedActivityDiagramViewModel()
		{
		}

		protected override List<ViewModel> GetChildren()
		{
			// The child field is appended after the base children, even when it is null.
			var result = base.GetChildren();
			result.Add(_currentElementStateView);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The known child goes straight to its backing field, so no notification is raised for
			// it.
			switch (propertyName)
			{
				case nameof(CurrentElementStateView):
					_currentElementStateView = (CurrentElementStateViewModel) childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, whether known here or handed to the base, is then parented to this
			// object.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (ViewGroupItemReferencedActivityDiagramViewData) viewData;
			Name = castedViewData.Name;
			StereoTypeName = castedViewData.StereoTypeName;
			StereoTypeId = castedViewData.StereoTypeId;
			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;

			// Absent child view data clears the child; otherwise the factory returns an existing
			// or new view model for this parent.
			CurrentElementStateView = castedViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, castedViewData.CurrentElementStateView) : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the own entity and then the stereotype id, skipping any that are null.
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
