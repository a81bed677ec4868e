/*
 * Represents one PowerPoint file reference: its position, the file product name and id, and a
 * context name, mirrored to and from PowerPointFileReferenceViewData. Setters validate and then
 * notify, and the id setter notifies only when the identity changes regardless of version. Besides
 * its own EntityId, the model reports the referenced file product's id as observed. IsValid runs
 * dialog propagation before reading the base result, while SelfAndChildrenAreValid reads it
 * directly.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	[ViewModel(typeof(PowerPointFileReferenceViewData))]
	public class PowerPointFileReferenceViewModel : ValidatingViewModel
	{
		#region Properties

		#region Position

		private long _position;
		public long Position
		{
			get { return _position; }
			set
			{
				if(_position != value)
				{
					var oldPositionValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
		}

		#endregion

		#region FileProductName

		private string _fileProductName;
		public string FileProductName
		{
			get { return _fileProductName; }
			set
			{
				if(_fileProductName != value)
				{
					var oldFileProductNameValue = _fileProductName;
					_fileProductName = value;
					Validate();
					FirePropertyChanged(nameof(FileProductName));
				}
			}
		}

		#endregion

		#region FileProductId

		private EntityId _fileProductId;
		public EntityId FileProductId
		{
			get { return _fileProductId; }
			set
			{
				// Unlike the other setters, this one always stores and validates, even when the
				// same id is assigned again. Only the notification is conditional.
				var oldFileProductIdValue = _fileProductId;
				_fileProductId = value;
				Validate();
				// Notification fires when an id appears where there was none, or when the old id
				// no longer matches ignoring version. Null to null stays silent, as does an id
				// that differs only in version.
				if((oldFileProductIdValue == null && _fileProductId != null)
					|| (oldFileProductIdValue != null && !oldFileProductIdValue.EqualsIgnoreVersion(_fileProductId)))
				{
					FirePropertyChanged(nameof(FileProductId));
				}
			}
		}

		#endregion

		#region ContextName

		private string _contextName;
		public string ContextName
		{
			get { return _contextName; }
			set
			{
				if(_contextName != value)
				{
					var oldContextNameValue = _contextName;
					_contextName = value;
					Validate();
					FirePropertyChanged(nameof(ContextName));
				}
			}
		}
		#endregion

		#endregion Properties

		protected override void Validate()
		{
			ValidatePosition();
			ValidateFileProductName();
			ValidateFileProductId();
			ValidateContextName();
		}

		private void ValidatePosition()
		{
			string validationMessage = null;
			SetValidationError("Position", validationMessage);
		}

		private void ValidateFileProductName()
		{
			string validationMessage = null;
			SetValidationError("FileProductName", validationMessage);
		}

		private void ValidateFileProductId()
		{
			string validationMessage = null;
			SetValidationError("FileProductId", validationMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PowerPointFileReferenceViewData)viewData;
			Position = data.Position;
			FileProductName = data.FileProductName;
			FileProductId = data.FileProductId;
			ContextName = data.ContextName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PowerPointFileReferenceViewData)viewData;
			data.Position = Position;
			data.FileProductName = FileProductName;
			data.FileProductId = FileProductId;
			data.ContextName = ContextName;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			// The referenced file product's id is reported alongside this model's own id whenever
			// it is set.
			if (FileProductId != null) yield return FileProductId;
		}
		private void ValidateContextName()
		{
			string validationMessage = null;
			SetValidationError("ContextName", validationMessage);
		}

		/// <summary>
		/// Reads the base result without calling PropagateDialogValidation. The dialog model uses
		/// this when checking all of its references.
		/// </summary>
		public bool SelfAndChildrenAreValid => base.IsValid;

		public override bool IsValid
			{
				get {
					// Propagation runs on every read before base.IsValid is taken.
					PropagateDialogValidation();
					return base.IsValid; }
			}
	}
}
