/*
 * Binds the semantics of an activity object node: name, note, query-only flag, a nullable
 * multiplicity flag, an object state string, the id of the object's class, and a stereotype id and
 * name. CopyFromViewData loads every field from ActivityObjectNodeSemanticViewData, and
 * CopyToViewData writes back everything except the stereotype. The stereotype has internal setters
 * plus a public SetStereoType pair setter. GetObservedEntityIds adds the object class id to the
 * own and stereotype ids, so edits to that class entity are watched too.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityObjectNodeSemanticViewData))]
	public class ActivityObjectNodeSemanticViewModel : ValidatingViewModel
	{
		public ActivityObjectNodeSemanticViewModel()
		{
		}
		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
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
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		/// <summary>
		/// Sets id then name. Each setter fires its own event only if its value changed.
		/// </summary>
		public void SetStereoType(EntityId id, string value)
		{
			StereoTypeId = id;
			StereoTypeName = value;
		}
		/// <summary>
		/// Three states: null, true or false. With lifted comparison, going from null to false
		/// counts as a change.
		/// </summary>
		private bool? _objectIsMultiple;
		public bool? ObjectIsMultiple
		{
			get { return _objectIsMultiple; }
			set
			{
				// For example, _objectIsMultiple null and value false gives true here, so Validate
				// and the event run.
				if (_objectIsMultiple != value)
				{
					_objectIsMultiple = value;
					Validate();
					FirePropertyChanged("ObjectIsMultiple");
				}
			}
		}
		private string _objectState;
		public string ObjectState
		{
			get { return _objectState; }
			set
			{
				if (_objectState != value)
				{
					_objectState = value;
					Validate();
					FirePropertyChanged("ObjectState");
				}
			}
		}
		private string _note;
		public string Note
		{
			get { return _note; }
			set
			{
				if (_note != value)
				{
					_note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}
		/// <summary>
		/// Eight validators run on every edit. All pass null messages, so no property is ever
		/// flagged.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateObjectIsMultiple();
			ValidateObjectState();
			ValidateNote();
			ValidateObjectClassId();
			ValidateIsQueryOnly();
		}
		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}
		private void ValidateStereoTypeName()
		{
			string message = null;
			SetValidationError("StereoTypeName", message);
		}
		private void ValidateStereoTypeId()
		{
			string message = null;
			SetValidationError("StereoTypeId", message);
		}
		private void ValidateObjectIsMultiple()
		{
			string message = null;
			SetValidationError("ObjectIsMultiple", message);
		}
		private void ValidateObjectState()
		{
			string message = null;
			SetValidationError("ObjectState", message);
		}
		private void ValidateNote()
		{
			string message = null;
			SetValidationError("Note", message);
		}
		/// <summary>
		/// ObjectClassId is assigned through its setter, which calls Validate even if the id is
		/// unchanged.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var d = (ActivityObjectNodeSemanticViewData)viewData;
			Name = d.Name;
			StereoTypeId = d.StereoTypeId;
			StereoTypeName = d.StereoTypeName;
			ObjectClassId = d.ObjectClassId;
			ObjectIsMultiple = d.ObjectIsMultiple;
			ObjectState = d.ObjectState;
			Note = d.Note;
			IsQueryOnly = d.IsQueryOnly;
		}
		/// <summary>
		/// ObjectClassId, ObjectIsMultiple and ObjectState are written back along with the common
		/// fields. The stereotype is omitted.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var d = (ActivityObjectNodeSemanticViewData)viewData;
			d.Name = Name;
			d.ObjectClassId = ObjectClassId;
			d.ObjectIsMultiple = ObjectIsMultiple;
			d.ObjectState = ObjectState;
			d.Note = Note;
			d.IsQueryOnly = IsQueryOnly;
		}
		/// <summary>
		/// Up to three ids are yielded, skipping nulls. The class id lets changes to the referenced
		/// class reach this view model.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			if (StereoTypeId != null) yield return StereoTypeId;
			if (ObjectClassId != null) yield return ObjectClassId;
		}
		private EntityId _objectClassId;
		public EntityId ObjectClassId
		{
			get { return _objectClassId; }
			// Public, unlike the stereotype id setter, so bound code can pick a different class.
			set
			{
				EntityId oldValue = _objectClassId;
				_objectClassId = value;
				// Validate runs on every assignment before the change test, even when the same id
				// is assigned again.
				Validate();
				// An id for the same entity with another version does not raise ObjectClassId.
				// Null-to-id does.
				if (oldValue == null && _objectClassId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_objectClassId))
				{
					FirePropertyChanged("ObjectClassId");
				}
			}
		}
		private void ValidateObjectClassId()
		{
			string message = null;
			SetValidationError("ObjectClassId", message);
		}
		private void ValidateIsQueryOnly()
		{
			string message = null;
			SetValidationError("IsQueryOnly", message);
		}
		private bool _isQueryOnly;
		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set
			{
				if (_isQueryOnly != value)
				{
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}
	}
}
