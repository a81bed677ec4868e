using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// A View-Model used for creation and editing a instance of the CumulativeFlowDiagram.
	/// </summary>
	[ViewModel(typeof(CumulativeFlowDiagramDialogData))]
	public class CumulativeFlowDiagramDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// DisplayRequirementCount-Attribute. 
		/// </summary>		
		private bool _displayRequirementCount;
		public bool DisplayRequirementCount
		{
			get
			{
				return _displayRequirementCount;
			}
			set
			{
				// Validate runs before the notification, so listeners already see the updated
				// errors.
				if (_displayRequirementCount != value)
				{
					_displayRequirementCount = value;
					Validate();
					FirePropertyChanged("DisplayRequirementCount");
				}
			}
		}

		/// <summary>
		/// BacklogStateNames-Attribute. 
		/// </summary>		
		private string _backlogStateNames;
		public string BacklogStateNames
		{
			get
			{
				return _backlogStateNames;
			}
			set
			{
				if (_backlogStateNames != value)
				{
					_backlogStateNames = value;
					Validate();
					FirePropertyChanged("BacklogStateNames");
				}
			}
		}

		/// <summary>
		/// DevelopmentStateNames-Attribute. 
		/// </summary>		
		private string _developmentStateNames;
		public string DevelopmentStateNames
		{
			get
			{
				return _developmentStateNames;
			}
			set
			{
				if (_developmentStateNames != value)
				{
					_developmentStateNames = value;
					Validate();
					FirePropertyChanged("DevelopmentStateNames");
				}
			}
		}

		/// <summary>
		/// TestingStateNames-Attribute. 
		/// </summary>		
		private string _testingStateNames;
		public string TestingStateNames
		{
			get
			{
				return _testingStateNames;
			}
			set
			{
				if (_testingStateNames != value)
				{
					_testingStateNames = value;
					Validate();
					FirePropertyChanged("TestingStateNames");
				}
			}
		}

		/// <summary>
		/// RealizedStateNames-Attribute. 
		/// </summary>		
		private string _realizedStateNames;
		public string RealizedStateNames
		{
			get
			{
				return _realizedStateNames;
			}
			set
			{
				if (_realizedStateNames != value)
				{
					_realizedStateNames = value;
					Validate();
					FirePropertyChanged("RealizedStateNames");
				}
			}
		}

		/// <summary>
		/// Name-Attribute. 
		/// </summary>		
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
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

		/// <summary>
		/// ContextPackageName-Attribute. 
		/// </summary>		
		private string _contextPackageName;
		public string ContextPackageName
		{
			get
			{
				return _contextPackageName;
			}
			set
			{
				if (_contextPackageName != value)
				{
					_contextPackageName = value;
					Validate();
					FirePropertyChanged("ContextPackageName");
				}
			}
		}

		/// <summary>
		/// ContextActivityName-Attribute. 
		/// </summary>		
		private string _contextActivityName;
		public string ContextActivityName
		{
			get
			{
				return _contextActivityName;
			}
			set
			{
				if (_contextActivityName != value)
				{
					_contextActivityName = value;
					Validate();
					FirePropertyChanged("ContextActivityName");
				}
			}
		}

		/// <summary>
		/// ContextPackageId-Attribute. 
		/// </summary>		
		private EntityId _contextPackageId;
		public EntityId ContextPackageId
		{
			get
			{
				return _contextPackageId;
			}
			set
			{
				// The id is stored and validated even when it equals the old one. Only the
				// notification depends on a non-version change.
				var oldValue = _contextPackageId;
				_contextPackageId = value;
				Validate();
				if (oldValue == null && _contextPackageId != null ||
					oldValue != null && (!oldValue.EqualsIgnoreVersion(_contextPackageId)))
				{
					FirePropertyChanged("ContextPackageId");
				}
			}
		}

		/// <summary>
		/// ContextActivityId-Attribute. 
		/// </summary>		
		private EntityId _contextActivityId;
		public EntityId ContextActivityId
		{
			get
			{
				return _contextActivityId;
			}
			set
			{
				var oldValue = _contextActivityId;
				_contextActivityId = value;
				Validate();
				if (oldValue == null && _contextActivityId != null ||
					oldValue != null && (!oldValue.EqualsIgnoreVersion(_contextActivityId)))
				{
					FirePropertyChanged("ContextActivityId");
				}
			}
		}

		/// <summary>
		/// OwningPatternId-Attribute. 
		/// </summary>		
		private EntityId _owningPatternId;
		public EntityId OwningPatternId
		{
			get
			{
				return _owningPatternId;
			}
			set
			{
				var oldValue = _owningPatternId;
				_owningPatternId = value;
				Validate();
				if (oldValue == null && _owningPatternId != null ||
					oldValue != null && (!oldValue.EqualsIgnoreVersion(_owningPatternId)))
				{
					FirePropertyChanged("OwningPatternId");
				}
			}
		}

		/// <summary>
		/// OwningPatternHierarchicalId-Attribute. 
		/// </summary>		
		private string _owningPatternHierarchicalId;
		public string OwningPatternHierarchicalId
		{
			get
			{
				return _owningPatternHierarchicalId;
			}
			set
			{
				if (_owningPatternHierarchicalId != value)
				{
					_owningPatternHierarchicalId = value;
					Validate();
					FirePropertyChanged("OwningPatternHierarchicalId");
				}
			}
		}

		/// <summary>
		/// Plain constructor.<br />
		/// Used during the MVVM-Framework view model creation process.
		/// </summary>
		public CumulativeFlowDiagramDialogModel()
		{
			// This handler runs after each setter's Validate. It validates the two context names
			// again whenever they change.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "ContextActivityName")
				{
					ValidateContextActivityName();
				}

				if (e.PropertyName == "ContextPackageName")
				{
					ValidateContextPackageName();
				}
			};
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values.
		/// </summary>
		protected override void Validate()
		{
			// Most checks only clear their error. Name and the four context checks depend on the
			// current _contextKind.
			ValidateDisplayRequirementCount();
			ValidateBacklogStateNames();
			ValidateDevelopmentStateNames();
			ValidateTestingStateNames();
			ValidateRealizedStateNames();
			ValidateName();
			ValidateContextPackageName();
			ValidateContextActivityName();
			ValidateContextPackageId();
			ValidateContextActivityId();
			ValidateOwningPatternId();
			ValidateOwningPatternHierarchicalId();
			ValidateContextKind();
			ValidateStateNamesFromExistingDataPoints();
			ValidateIsReadOnly();
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the DisplayRequirementCount attribute.
		/// </summary>		
		void ValidateDisplayRequirementCount()
		{
			string validationError = null;

			SetValidationError("DisplayRequirementCount", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the BacklogStateNames attribute.
		/// </summary>		
		void ValidateBacklogStateNames()
		{
			string validationError = null;

			SetValidationError("BacklogStateNames", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the DevelopmentStateNames attribute.
		/// </summary>		
		void ValidateDevelopmentStateNames()
		{
			string validationError = null;

			SetValidationError("DevelopmentStateNames", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the TestingStateNames attribute.
		/// </summary>		
		void ValidateTestingStateNames()
		{
			string validationError = null;

			SetValidationError("TestingStateNames", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the RealizedStateNames attribute.
		/// </summary>		
		void ValidateRealizedStateNames()
		{
			string validationError = null;

			SetValidationError("RealizedStateNames", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the Name attribute.
		/// </summary>		
		void ValidateName()
		{
			string validationError = null;
			// Only null or empty is rejected here. A name of blanks passes, unlike the context
			// names, which use IsNullOrWhiteSpace.
			if (String.IsNullOrEmpty(_name))
			{
				validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty").ToString();
			}

			SetValidationError("Name", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the ContextPackageName attribute.
		/// </summary>		
		void ValidateContextPackageName()
		{
			string validationError = null;

			// A package name is required only in package scope. Blank text counts as missing.
			if (_contextKind == CumulativeFlowDiagramContextKind.Package && string.IsNullOrWhiteSpace(_contextPackageName))
			{
				validationError = LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextPackage");
			}

			SetValidationError("ContextPackageName", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the ContextActivityName attribute.
		/// </summary>		
		void ValidateContextActivityName()
		{
			string validationError = null;

			if (_contextKind == CumulativeFlowDiagramContextKind.Activity && string.IsNullOrWhiteSpace(_contextActivityName))
			{
				validationError = LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextActivity");
			}

			SetValidationError("ContextActivityName", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the ContextPackageId attribute.
		/// </summary>		
		void ValidateContextPackageId()
		{
			string validationError = null;

			// Id checks run inside Validate and when ContextKind changes.
			if (_contextKind == CumulativeFlowDiagramContextKind.Package && _contextPackageId == null)
			{
				validationError = LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextPackage");
			}

			SetValidationError("ContextPackageId", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the ContextActivityId attribute.
		/// </summary>		
		void ValidateContextActivityId()
		{
			string validationError = null;

			if (_contextKind == CumulativeFlowDiagramContextKind.Activity && _contextActivityId == null)
			{
				validationError = LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextActivity");
			}

			SetValidationError("ContextActivityId", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the OwningPatternId attribute.
		/// </summary>		
		void ValidateOwningPatternId()
		{
			string validationError = null;

			SetValidationError("OwningPatternId", validationError);
		}

		/// <summary>
		/// Performs the validation, i.e. evaluates the current attribute values, of the OwningPatternHierarchicalId attribute.
		/// </summary>		
		void ValidateOwningPatternHierarchicalId()
		{
			string validationError = null;

			SetValidationError("OwningPatternHierarchicalId", validationError);
		}

		/// <summary>
		/// Copies the view model attribute values from a particular view data object.
		/// </summary>
		/// <param name="viewData">The view data object that holds the source values.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (CumulativeFlowDiagramDialogData)viewData;

			// Each setter runs Validate with the previous _contextKind. ContextKind is derived at
			// the end, and its setter validates the context names and ids.
			DisplayRequirementCount = typedViewData.DisplayRequirementCount;
			BacklogStateNames = typedViewData.BacklogStateNames;
			DevelopmentStateNames = typedViewData.DevelopmentStateNames;
			TestingStateNames = typedViewData.TestingStateNames;
			RealizedStateNames = typedViewData.RealizedStateNames;
			Name = typedViewData.Name;
			ContextPackageName = typedViewData.ContextPackageName;
			ContextActivityName = typedViewData.ContextActivityName;
			ContextPackageId = typedViewData.ContextPackageId;
			ContextActivityId = typedViewData.ContextActivityId;
			OwningPatternId = typedViewData.OwningPatternId;
			OwningPatternHierarchicalId = typedViewData.OwningPatternHierarchicalId;

			StateNamesFromExistingDataPoints = typedViewData.StateNamesFromExistingDataPoints;

			// The scope comes from the ids, not the names. If both ids are set, activity wins over
			// package.
			if (ContextActivityId != null)
			{
				ContextKind = CumulativeFlowDiagramContextKind.Activity;
			}
			else if (ContextPackageId != null)
			{
				ContextKind = CumulativeFlowDiagramContextKind.Package;
			}
			else
			{
				ContextKind = CumulativeFlowDiagramContextKind.Project;
			}
		}

		/// <summary>
		/// Copies the view model attribute values to a particular view data object.
		/// </summary>
		/// <param name="viewData">The view data object that receives the target values.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (CumulativeFlowDiagramDialogData)viewData;

			typedViewData.DisplayRequirementCount = DisplayRequirementCount;
			typedViewData.BacklogStateNames = BacklogStateNames;
			typedViewData.DevelopmentStateNames = DevelopmentStateNames;
			typedViewData.TestingStateNames = TestingStateNames;
			typedViewData.RealizedStateNames = RealizedStateNames;
			typedViewData.Name = Name;

			// Only the chosen scope's id and name are written out. The other scope is cleared, and
			// project scope clears both, so stale values kept in the dialog are not saved.
			if (ContextKind == CumulativeFlowDiagramContextKind.Activity)
			{
				typedViewData.ContextPackageId = null;
				typedViewData.ContextPackageName = null;
				typedViewData.ContextActivityId = ContextActivityId;
				typedViewData.ContextActivityName = ContextActivityName;
			}
			else if (ContextKind == CumulativeFlowDiagramContextKind.Package)
			{
				typedViewData.ContextPackageId = ContextPackageId;
				typedViewData.ContextPackageName = ContextPackageName;
				typedViewData.ContextActivityId = null;
				typedViewData.ContextActivityName = null;
			}
			else
			{
				typedViewData.ContextPackageId = null;
				typedViewData.ContextPackageName = null;
				typedViewData.ContextActivityId = null;
				typedViewData.ContextActivityName = null;
			}
		}
		
		/// <summary>
		/// Retrieves the ids of the model entities, which should be observed by the Notification-Framework automatically.<br />
		/// If an update notification is received for one of these entities, the view model is refreshed.
		/// </summary>
		/// <returns>The list of observed model entity ids.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ContextPackageId != null)
			{
				yield return ContextPackageId;
			}
			if (ContextActivityId != null)
			{
				yield return ContextActivityId;
			}
			if (OwningPatternId != null)
			{
				yield return OwningPatternId;
			}
			
		}

		/// <summary>
		/// The scope chosen in the dialog. It is also set from the ids in CopyFromViewData.
		/// </summary>
		private CumulativeFlowDiagramContextKind _contextKind;
		public CumulativeFlowDiagramContextKind ContextKind
		{
			get { return _contextKind; }
			set
			{
				// A change notifies and then revalidates the context names and ids.
				if (_contextKind != value)
				{
					_contextKind = value;
					FirePropertyChanged(nameof(ContextKind));
					ValidateContextActivityName();
					ValidateContextPackageName();
					ValidateContextActivityId();
					ValidateContextPackageId();
				}
			}
		}

		public IEnumerable<CumulativeFlowDiagramContextKind> ContextKinds
		{
			// Lists every enum value, for example to fill a selection control. The order follows
			// the enum's values.
			get { return Enum.GetValues(typeof(CumulativeFlowDiagramContextKind)).Cast<CumulativeFlowDiagramContextKind>(); }
		}

		private void ValidateContextKind()
		{
			string validationError = null;

			SetValidationError(nameof(ContextKind), validationError);
		}

		private string _stateNamesFromExistingDataPoints;
		public string StateNamesFromExistingDataPoints
		{
			get { return _stateNamesFromExistingDataPoints; }
			set
			{
				if (_stateNamesFromExistingDataPoints != value)
				{
					// A change runs the full Validate, like the other data setters.
					_stateNamesFromExistingDataPoints = value;
					Validate();
					FirePropertyChanged(nameof(StateNamesFromExistingDataPoints));
				}
			}
		}

		private void ValidateStateNamesFromExistingDataPoints()
		{
			string validationError = null;

			SetValidationError(nameof(StateNamesFromExistingDataPoints), validationError);
		}

		/// <summary>
		/// Not copied to or from the view data here. Changing it does not trigger validation.
		/// </summary>
		private bool _isReadOnly;
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string validationError = null;

			SetValidationError(nameof(IsReadOnly), validationError);
		}
	}
}
