/*
 * Holds the editable state of a persona node's persona for the view: CopyFromViewData fills the
 * properties from a PersonaNodePersonaViewData, and CopyToViewData writes the publicly settable
 * ones back. Each public setter that changes a value stores it, reruns Validate over every
 * property, then raises PropertyChanged, so validation state is current when listeners hear of the
 * change. GetObservedEntityIds gives the framework the node's own id and its stereotype id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(PersonaNodePersonaViewData))]
	public class PersonaNodePersonaViewModel : ValidatingViewModel
	{
		public PersonaNodePersonaViewModel()
		{
		}
		
		private string _personaName;
		public string PersonaName
		{
			get { 
				return _personaName;
			}
			set 
			{
				if (_personaName != value)
				{
					var oldValue = _personaName;
					_personaName = value;
					Validate();
					FirePropertyChanged("PersonaName");
				}
			}
		}
		
		private byte[] _photo;
		public byte[] Photo
		{
			get { 
				return _photo;
			}
			// Internal setter: the photo comes only from view data and is not copied back in
			// CopyToViewData. The != test compares array references, so a new array holding the
			// same bytes still raises PropertyChanged.
			internal set 
			{
				if (_photo != value)
				{
					_photo = value;
					FirePropertyChanged("Photo");
				}
			}
		}
		
		private string _category;
		public string Category
		{
			get { 
				return _category;
			}
			set 
			{
				if (_category != value)
				{
					var oldValue = _category;
					_category = value;
					Validate();
					FirePropertyChanged("Category");
				}
			}
		}

		protected override void Validate()
		{
			
			ValidatePersonaName();
			
			ValidatePhoto();
			
			ValidateCategory();
			
			ValidateStereoTypeName();
			
			ValidateStereoTypeId();
			
			ValidateIsQueryOnly();
		}
		
		private void ValidatePersonaName()
		{
			string error = null;
			
			SetValidationError("PersonaName", error);
		}
		
		private void ValidatePhoto()
		{
			string error = null;
			
			SetValidationError("Photo", error);
		}
		
		private void ValidateCategory()
		{
			string error = null;
			
			SetValidationError("Category", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			
			// The cast throws InvalidCastException if another view data type is passed in. Every
			// assignment goes through a setter, so each changed value revalidates and raises its
			// own PropertyChanged during the load.
			PersonaNodePersonaViewData personaNodePersona = (PersonaNodePersonaViewData) viewData;
			
			PersonaName = personaNodePersona.PersonaName;
			
			StereoTypeName = personaNodePersona.StereoTypeName;
			
			StereoTypeId = personaNodePersona.StereoTypeId;
			
			Photo = personaNodePersona.Photo;
			
			Category = personaNodePersona.Category;
			
			IsQueryOnly = personaNodePersona.IsQueryOnly;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			// Photo and StereoTypeName have internal setters and are left out; only name,
			// stereotype id, category and query flag are written back.
			PersonaNodePersonaViewData personaNodePersona = (PersonaNodePersonaViewData) viewData;
			
			personaNodePersona.PersonaName = PersonaName;
			
			personaNodePersona.StereoTypeId = StereoTypeId;
			
			personaNodePersona.Category = Category;
			
			personaNodePersona.IsQueryOnly = IsQueryOnly;
		}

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
			set 
			{
				// Unlike the other setters, the field is always overwritten and Validate always
				// runs; the event fires only when the identity changes, for example from null to
				// an id, or to a different entity. Replacing an id with a newer version of the
				// same entity updates the field without notifying.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (oldValue == null && _stereoTypeId != null || 
					oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			
			SetValidationError("StereoTypeName", error);
		}
		
		private void ValidateStereoTypeId()
		{
			string error = null;
			
			SetValidationError("StereoTypeId", error);
		}
		
		private bool _isQueryOnly;
		public bool IsQueryOnly
		{
			get { 
				return _isQueryOnly;
			}
			set 
			{
				if (_isQueryOnly != value)
				{
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		private void ValidateIsQueryOnly()
		{
			string error = null;
			
			SetValidationError("IsQueryOnly", error);
		}
	}
}
