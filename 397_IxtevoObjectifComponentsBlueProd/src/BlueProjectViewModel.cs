using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels
{
	/// <summary>
	/// Generated view model class for view data <see cref="BlueProjectViewData"/>.
	/// </summary>
	[SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.ViewModelCopyPropertyChecker", "MCA2038")]
	[SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.SetterChecker", "MCA2049")]
	[ViewModel(typeof(BlueProjectViewData))]
	public class BlueProjectViewModel : ValidatingViewModel
	{
		#region Properties

		/// <summary>
		/// Setters here follow the same unchanged-value check as the dialog model. A change re-runs
		/// all three validators before the change event fires.
		/// </summary>
		private long _projectId;

		/// <summary>
		/// Gets or sets the property &quot;ProjectId&quot; of this view model.
		/// </summary>
		public long ProjectId
		{
			get
			{
				return _projectId;
			}
			set
			{
				if (_projectId != value)
				{
					long oldValue = _projectId;
					_projectId = value;
					Validate();
					FirePropertyChanged(nameof(ProjectId));
				}
			}
		}

		private string _projectName;

		/// <summary>
		/// Gets or sets the property &quot;ProjectName&quot; of this view model.
		/// </summary>
		public string ProjectName
		{
			get
			{
				return _projectName;
			}
			set
			{
				if (_projectName != value)
				{
					string oldValue = _projectName;
					_projectName = value;
					Validate();
					FirePropertyChanged(nameof(ProjectName));
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Validates the values of all properties in this viewmodel.
		/// </summary>
		[SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.PersistencyScopeAttributeChecker", "MCA2042")]
		protected override void Validate()
		{
			// None of these validators reports an error. Each one only clears the entry for its
			// own property name.
			ValidateProjectId();
			ValidateProjectName();
			ValidateProjectState();
		}


		/// <summary>
		/// Validates the property &quot;ProjectId&quot; of this view model.
		/// </summary>
		private void ValidateProjectId()
		{
			string errorMessage = null;
			SetValidationError(nameof(ProjectId), errorMessage);
		}


		/// <summary>
		/// Validates the property &quot;ProjectName&quot; of this view model.
		/// </summary>
		private void ValidateProjectName()
		{
			string errorMessage = null;
			SetValidationError(nameof(ProjectName), errorMessage);
		}

        /// <summary>
		/// To be implemented in the derived class. Copies all properties values
		/// from the view data to this view.
		/// </summary>
		/// <param name="viewData">The view data from which to copy all properties values.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if the view data is not a BlueProjectViewData.
			var vd = (BlueProjectViewData)viewData;
			ProjectId = vd.ProjectId;
			ProjectName = vd.ProjectName;
			// ProjectState is copied together with id and name. Each setter validates and notifies
			// only when its value actually changes.
			ProjectState = vd.ProjectState;
		}

		/// <summary>
		/// To be implemented in the derived class. Copies all properties values from this view to the view data.
		/// </summary>
		/// <param name="viewData">The view data to which to copy all properties values.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (BlueProjectViewData)viewData;
			vd.ProjectId = ProjectId;
			vd.ProjectName = ProjectName;
            vd.ProjectState = ProjectState;

        }

		/// <summary>
		/// Overridden. See base class <see cref="ViewModel"/>.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A null EntityId gives an empty sequence, so no entity is observed.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion

		/// <summary>
		/// The state is stored as a long and passed through unchanged; nothing in this class
		/// interprets its values.
		/// </summary>
		private long _projectState;

        /// <summary>
        /// Gets or sets the property &quot;ProjectState&quot; of this view model.
        /// </summary>
        public long ProjectState
        {
            get
            {
                return _projectState;
            }
            set
            {
                if (_projectState != value)
                {
                    long oldValue = _projectState;
                    _projectState = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectState));
                }
            }
        }
        /// <summary>
		/// Validates the property &quot;ProjectState&quot; of this view model.
		/// </summary>
		private void ValidateProjectState()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectState), errorMessage);
        }
    }
}
