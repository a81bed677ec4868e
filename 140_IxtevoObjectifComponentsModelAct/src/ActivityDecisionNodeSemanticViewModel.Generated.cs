/*
 * Holds the editable semantic properties of an activity decision node for binding.
 * CopyFromViewData loads them from an ActivityDecisionNodeSemanticViewData, and CopyToViewData
 * writes back only Name, Note and IsQueryOnly. The public setters rerun Validate before raising a
 * change notification. The stereotype pair has internal setters that only notify.
 * GetObservedEntityIds reports the node's own id and its stereotype id so that changes to those
 * entities can be observed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityDecisionNodeSemanticViewData))]
	public class ActivityDecisionNodeSemanticViewModel : ValidatingViewModel
	{
		public ActivityDecisionNodeSemanticViewModel()
		{
		}
		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				// The string comparison is by content, so assigning an equal string skips both
				// validation and the notification.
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
			// The field is stored before the comparison, so it takes the new value even when no
			// notification fires.
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies when the value goes from null to an id, or when the old id differs from
				// the new one ignoring version. Swapping in the same entity with only a newer
				// version raises nothing. Assigning null over null raises nothing.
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
		/// Each public setter calls this, so changing one property re-runs the validator of every
		/// property.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateNote();
			ValidateIsQueryOnly();
		}
		/// <summary>
		/// The message is null, so no rule is checked for Name here.
		/// </summary>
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
		/// The cast throws InvalidCastException for any other ViewData type. Assignment goes
		/// through the properties, so changed values fire notifications and the public ones trigger
		/// Validate.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var d = (ActivityDecisionNodeSemanticViewData)viewData;
			Name = d.Name;
			StereoTypeId = d.StereoTypeId;
			StereoTypeName = d.StereoTypeName;
			Note = d.Note;
			IsQueryOnly = d.IsQueryOnly;
		}
		/// <summary>
		/// The stereotype id and name are read-only from this side and are not copied back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var d = (ActivityDecisionNodeSemanticViewData)viewData;
			d.Name = Name;
			d.Note = Note;
			d.IsQueryOnly = IsQueryOnly;
		}
		/// <summary>
		/// This is a lazy iterator, and null ids are skipped. A node with neither id yields an
		/// empty sequence.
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
