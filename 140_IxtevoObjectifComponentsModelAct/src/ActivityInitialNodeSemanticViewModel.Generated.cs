/*
 * Holds the editable semantics of an activity initial node for the UI: name, note, query-only
 * flag, and a read-only stereotype id and name. Values enter via CopyFromViewData from
 * ActivityInitialNodeSemanticViewData and leave via CopyToViewData, which copies only the editable
 * three. Public setters run Validate before notifying. GetObservedEntityIds exposes the ids whose
 * entities the view model follows.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityInitialNodeSemanticViewData))]
	public class ActivityInitialNodeSemanticViewModel : ValidatingViewModel
	{
		public ActivityInitialNodeSemanticViewModel()
		{
		}
		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				// Unchanged values produce no revalidation and no PropertyChanged.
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
				// Raises StereoTypeId only on null-to-id or a real id change. A version-only
				// change is ignored.
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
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
		/// Any editable change revalidates all five properties together.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateNote();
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
		private void ValidateNote()
		{
			string message = null;
			SetValidationError("Note", message);
		}
		/// <summary>
		/// Unlike the other node view models, the stereotype name is set here before its id. Each
		/// property still raises its own event if it changed.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var d = (ActivityInitialNodeSemanticViewData)viewData;
			Name = d.Name;
			StereoTypeName = d.StereoTypeName;
			StereoTypeId = d.StereoTypeId;
			Note = d.Note;
			IsQueryOnly = d.IsQueryOnly;
		}
		/// <summary>
		/// Stereotype data stays one-way: it is loaded but never written back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var d = (ActivityInitialNodeSemanticViewData)viewData;
			d.Name = Name;
			d.Note = Note;
			d.IsQueryOnly = IsQueryOnly;
		}
		/// <summary>
		/// Yields EntityId and StereoTypeId only when they are present.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			if (StereoTypeId != null) yield return StereoTypeId;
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
