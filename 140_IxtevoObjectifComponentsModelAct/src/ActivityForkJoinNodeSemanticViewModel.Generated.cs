/*
 * Binds the semantics of an activity fork or join node: name, note, query-only flag, a fork/join
 * kind from ActivityForkJoinKind, and a stereotype id and name. CopyFromViewData loads all of them
 * from ActivityForkJoinNodeSemanticViewData, and CopyToViewData returns name, note, kind and flag.
 * Editable setters validate then notify. The stereotype can also be set as a pair through the
 * public SetStereoType, although its own setters are internal. GetObservedEntityIds names the node
 * and stereotype entities to watch.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityForkJoinNodeSemanticViewData))]
	public class ActivityForkJoinNodeSemanticViewModel : ValidatingViewModel
	{
		public ActivityForkJoinNodeSemanticViewModel()
		{
		}
		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				// Skips validation and the event when the value is unchanged.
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
				// Same-entity ids differing only in version are treated as unchanged and raise no
				// event.
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		/// <summary>
		/// Public entry for setting both stereotype parts in one call. The id is assigned before
		/// the name, so each raises its own notification if it changed.
		/// </summary>
		public void SetStereoType(EntityId id, string value)
		{
			StereoTypeId = id;
			StereoTypeName = value;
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
		/// Six validators run here, including the one for ForkJoinKind. Each uses a null message.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateNote();
			ValidateForkJoinKind();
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
		/// Loads ForkJoinKind along with the common fields. The cast fails for any other ViewData
		/// type.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var d = (ActivityForkJoinNodeSemanticViewData)viewData;
			Name = d.Name;
			StereoTypeId = d.StereoTypeId;
			StereoTypeName = d.StereoTypeName;
			Note = d.Note;
			ForkJoinKind = d.ForkJoinKind;
			IsQueryOnly = d.IsQueryOnly;
		}
		/// <summary>
		/// ForkJoinKind is copied back, but the stereotype is not.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var d = (ActivityForkJoinNodeSemanticViewData)viewData;
			d.Name = Name;
			d.Note = Note;
			d.ForkJoinKind = ForkJoinKind;
			d.IsQueryOnly = IsQueryOnly;
		}
		/// <summary>
		/// Yields only non-null ids, from none up to two.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			if (StereoTypeId != null) yield return StereoTypeId;
		}
		private ActivityForkJoinKind _forkJoinKind;
		public ActivityForkJoinKind ForkJoinKind
		{
			get { return _forkJoinKind; }
			set
			{
				// Enum values compare by underlying value, so reassigning the same kind does
				// nothing.
				if (_forkJoinKind != value)
				{
					_forkJoinKind = value;
					Validate();
					FirePropertyChanged("ForkJoinKind");
				}
			}
		}
		private void ValidateForkJoinKind()
		{
			string message = null;
			SetValidationError("ForkJoinKind", message);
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
