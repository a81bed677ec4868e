/*
 * Holds a form's name, its stereotype and context stereotype names and ids, the stereotype
 * hierarchy text, its execution kind and a nested current-element-state child. CopyFromViewData
 * fills every property from a FormViewData through the setters, so each property raises a change
 * notification only when its value actually changes. GetObservedEntityIds reports which entities
 * this model depends on, and GetChildren and AddChild keep the nested child in the base class's
 * view-model tree with its parent pointing back here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModelAttribute(typeof(FormViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic |
				SupportedExtendedViewModelCommandKind.Generic |
				SupportedExtendedViewModelCommandKind.Dynamic)]
	public class FormViewModel : ViewModel
	{
		#region Properties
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
                // The field is overwritten before the comparison, so an id that differs only in
                // version is stored without raising a notification. For example, null to null
                // raises nothing, while null to a set id raises the event.
                EntityId old2 = _stereoTypeId;
                _stereoTypeId = value;
                if ((old2 == null && _stereoTypeId != null) || (old2 != null && !old2.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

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

		#endregion Properties

		#region Constructors
		public FormViewModel() :
			base()
		{
		}
		#endregion Constructors

		#region CopyFromViewData
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if the view data is of another type; the attribute on the class
			// pairs this model with FormViewData.
			FormViewData viewData2 = (FormViewData)viewData;
			Name = viewData2.Name;
			StereoTypeName = viewData2.StereoTypeName;
			StereoTypeId = viewData2.StereoTypeId;
			StereoTypeHierarchy = viewData2.StereoTypeHierarchy;
			ContextStereoTypeName = viewData2.ContextStereoTypeName;
			ContextStereoTypeId = viewData2.ContextStereoTypeId;
			FormExecutionKind = viewData2.FormExecutionKind;
			// The factory supplies the child view model for this parent; null view data clears the
			// child. The setter then links the child's parent back to this model.
			CurrentElementStateView = viewData2.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, viewData2.CurrentElementStateView) : null;
		}
		#endregion CopyFromViewData

		#region GetObservedEntityIds
		/// <summary>
		/// Yields ids lazily in a fixed order: this model's own EntityId, then StereoTypeId, then
		/// ContextStereoTypeId. Null ids are skipped, so the sequence can be empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (ContextStereoTypeId != null)
			{
				yield return ContextStereoTypeId;
			}
		}
		#endregion GetObservedEntityIds
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			private set
			{
				// This is a reference comparison, so assigning the same instance again neither
				// re-parents it nor raises the event.
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}
		#region GetChildren

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// The child field is added even when it is null, so the returned list can contain a
			// null entry.
			children.Add(_currentElementStateView);
			return children;
		}

		#endregion GetChildren
		#region AddChild

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CurrentElementStateView")
			{
				// This assigns the field directly rather than through the setter, so no
				// property-changed event is raised. The parent link below is set in both branches.
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion AddChild
		public string ContextStereoTypeName
		{
			get
			{
				return _contextStereoTypeName;
			}
			internal set
			{
				if (_contextStereoTypeName != value)
				{
					_contextStereoTypeName = value;
					FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}

		public EntityId ContextStereoTypeId
		{
			get
			{
				return _contextStereoTypeId;
			}
			internal set
			{
				// Same version-insensitive change check as StereoTypeId: the new value is always
				// stored, but the event fires only on a real identity change.
				EntityId old = _contextStereoTypeId;
				_contextStereoTypeId = value;
				if ((old == null && _contextStereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}
		public FormExecutionKind FormExecutionKind
		{
			get
			{
				return _formExecutionKind;
			}
			internal set
			{
				if (_formExecutionKind != value)
				{
					_formExecutionKind = value;
					FirePropertyChanged("FormExecutionKind");
				}
			}
		}

		#region Private fields

		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private CurrentElementStateViewModel _currentElementStateView;
		private string _contextStereoTypeName;
		private EntityId _contextStereoTypeId;
		private FormExecutionKind _formExecutionKind;
		#endregion Private fields
	}
}
