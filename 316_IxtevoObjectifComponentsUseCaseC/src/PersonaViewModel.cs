/*
 * Tree-view model of a persona: CopyFromViewData copies name and stereotype details from a
 * PersonaViewData, every setter is internal, and no copy back to view data is defined. Each setter
 * raises PropertyChanged only on a real change, and there is no validation step. SubElements is
 * one list created with the object and never replaced, so bindings to it stay attached while its
 * contents change.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModelAttribute(typeof(PersonaViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class PersonaViewModel : ViewModel
	{
		private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
	
		public PersonaViewModel()
		{
		}
		
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		
		private TreeViewSortCriteria _subElementsSortCriteria;
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { 
				return _subElementsSortCriteria;
			}
			set 
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		private bool _isExpanded;
		public bool IsExpanded
		{
			get { 
				return _isExpanded;
			}
			set 
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		private string _name;
		public string Name
		{
			get { 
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
			get { 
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
			get { 
				return _stereoTypeId;
			}
			// Same identity test as the persona node model but without Validate: the field always
			// takes the new id, and the event fires only when the entity differs ignoring version.
			internal set 
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || 
					oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			PersonaViewData persona = (PersonaViewData)viewData;
			Name = persona.Name;
			StereoTypeName = persona.StereoTypeName;
			StereoTypeId = persona.StereoTypeId;
			StereoTypeHierarchy = persona.StereoTypeHierarchy;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the persona's own id and then, if set, its stereotype id; null ids are
			// skipped, so an unset stereotype contributes nothing.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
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
	}
}
