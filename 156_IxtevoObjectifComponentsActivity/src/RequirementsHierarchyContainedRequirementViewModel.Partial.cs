/*
 * Maps a RequirementsHierarchyContainedRequirementViewData to a bindable, validating row view
 * model and back. CopyFromViewData pushes every value through the property setters, gets the
 * target-requirement child from ViewModelFactory, fills the extra child rows and extended values,
 * then rebuilds SubElements. CopyToViewData writes the values back into a view data. A string
 * indexer puts the named attributes and the AdditionalValues dictionary behind one name-based
 * lookup for bindings. GetChildren, AddChild and the two entity-id enumerations tell the base
 * class which children and entities belong to this row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(RequirementsHierarchyContainedRequirementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public partial class RequirementsHierarchyContainedRequirementViewModel : ValidatingViewModel
	{
		#region Properties

		#region CompositeComponents
		/// <summary>
		/// Child detail view model for the requirement this row points to.
		/// </summary>
		private RequirementsHierarchyContainedReqDetailViewModel _targetRequirement;
		public RequirementsHierarchyContainedReqDetailViewModel TargetRequirement
		{
			get { return _targetRequirement; }
			set
			{
				if (_targetRequirement != value)
				{
					_targetRequirement = value;
					// A null target is accepted and only skips the parent link; Validate and the
					// event still run.
					if (_targetRequirement != null)
					{
						_targetRequirement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("TargetRequirement");
				}
			}
		}

		#endregion

		#region AdditionalValues
		/// <summary>
		/// Extended values keyed by name. CopyFromViewData replaces the whole dictionary, and the
		/// indexer setter creates it lazily.
		/// </summary>
		private Dictionary<string, object> _additionalValues;
		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			// Private setter; other code changes entries through the indexer instead.
			private set
			{
				if (_additionalValues != value)
				{
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
				    FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Name-based access used by bindings; the "Item[]" events tell them to re-read it.
		/// </summary>
		public Object this[String index]
		{
			get
			{
				// The dictionary is checked first, so on read a key that matches a named attribute
				// shadows it. If AdditionalValues holds "Name", this["Name"] returns that entry,
				// while setting this["Name"] still goes to the Name property.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				else if (index == "StereoTypeHierarchy")
				{
					return this.StereoTypeHierarchy;
				}
				else if (index == "AssociatedProjectUsers")
				{
					return this.AssociatedProjectUsers;
				}
				else if (index == "TimeStamp")
				{
					return this.TimeStamp;
				}
				else if (index == "Identifier")
				{
					return this.Identifier;
				}
				else if (index == "Content")
				{
					return this.Content;
				}
				else if (index == "SourceOther")
				{
					return this.SourceOther;
				}
				else if (index == "ApproachAndReason")
				{
					return this.ApproachAndReason;
				}
				else if (index == "RiskDescription")
				{
					return this.RiskDescription;
				}
				else if (index == "RiskEstimation")
				{
					return this.RiskEstimation;
				}
				else if (index == "Procedures")
				{
					return this.Procedures;
				}
				else if (index == "OtherAcceptanceCriteria")
				{
					return this.OtherAcceptanceCriteria;
				}
				else if (index == "RemarksToAcceptance")
				{
					return this.RemarksToAcceptance;
				}
				else if (index == "Workload")
				{
					return this.Workload;
				}
				else if (index == "Name")
				{
					return this.Name;
				}
				else if (index == "StereoTypeName")
				{
					return this.StereoTypeName;
				}
				else if (index == "CurrentStateIcon")
				{
					return this.CurrentStateIcon;
				}
				else if (index == "CurrentStateName")
				{
					return this.CurrentStateName;
				}
				// Derived attributes
				else if (index == "TargetRequirementId")
				{
					return this.TargetRequirementId;
				}
				else if (index == "StereoTypeId")
				{
					return this.StereoTypeId;
				}
				else if (index == "CurrentStateId")
				{
					return this.CurrentStateId;
				}
				else if (index == "TargetRequirementTimeStamp")
				{
					return this.TargetRequirementTimeStamp;
				}
				else
				{
					// An unknown name with no extended value yields null rather than throwing.
					return null;
				}
			}
			// Each branch casts the incoming object. A wrong type throws InvalidCastException, and
			// null for Workload or TargetRequirementTimeStamp throws NullReferenceException
			// because those are value types; Workload also rejects a boxed int.
			set
			{
				// TimeStamp and IsExpanded have no branch here, so assigning them by name stores
				// an extended value, which then shadows the property on read.
				if (index == "StereoTypeHierarchy")
				{
					this.StereoTypeHierarchy = (String)value;
				}
				else if (index == "AssociatedProjectUsers")
				{
					this.AssociatedProjectUsers = (String)value;
				}
				else if (index == "Identifier")
				{
					this.Identifier = (String)value;
				}
				else if (index == "Content")
				{
					this.Content = (String)value;
				}
				else if (index == "SourceOther")
				{
					this.SourceOther = (String)value;
				}
				else if (index == "ApproachAndReason")
				{
					this.ApproachAndReason = (String)value;
				}
				else if (index == "RiskDescription")
				{
					this.RiskDescription = (String)value;
				}
				else if (index == "RiskEstimation")
				{
					this.RiskEstimation = (String)value;
				}
				else if (index == "Procedures")
				{
					this.Procedures = (String)value;
				}
				else if (index == "OtherAcceptanceCriteria")
				{
					this.OtherAcceptanceCriteria = (String)value;
				}
				else if (index == "RemarksToAcceptance")
				{
					this.RemarksToAcceptance = (String)value;
				}
				else if (index == "Workload")
				{
					this.Workload = (Int64)value;
				}
				else if (index == "Name")
				{
					this.Name = (String)value;
				}
				else if (index == "StereoTypeName")
				{
					this.StereoTypeName = (String)value;
				}
				else if (index == "CurrentStateIcon")
				{
					this.CurrentStateIcon = (Byte[])value;
				}
				else if (index == "CurrentStateName")
				{
					this.CurrentStateName = (String)value;
				}
				else if (index == "TargetRequirementId")
				{
					this.TargetRequirementId = (EntityId)value;
				}
				else if (index == "StereoTypeId")
				{
					this.StereoTypeId = (EntityId)value;
				}
				else if (index == "CurrentStateId")
				{
					this.CurrentStateId = (EntityId)value;
				}
				else if (index == "TargetRequirementTimeStamp")
				{
					this.TargetRequirementTimeStamp = (DateTime)value;
				}
				else
				{
					// Any name not listed above is stored as an extended value; AdditionalValues is
					// created first if it has not been set yet.
					_additionalValues ??= new Dictionary<string, object>();
					_additionalValues[index] = value;
					// Only "Item[]" is raised; adding an entry fires no "AdditionalValues" event
					// and runs no Validate.
					FirePropertyChanged("Item[]");
				}
			}
		}

		#endregion

		#region AdditionalChildRows
		/// <summary>
		/// Extra child rows, filled from the view data or by AddChild; readonly, so the same
		/// collection lives as long as this object.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

		public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			get
			{
				// Each call returns a new read-only wrapper over the same live collection, so
				// later additions show through it.
				return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
			}
		}

		/// <summary>
		/// Returns a separate copy holding only the extra rows; GetChildren also includes the
		/// target requirement.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			List<ViewModel> result = new List<ViewModel>();
			result.AddRange(_additionalChildRows.Cast<ViewModel>());
			return result;
		}
		#endregion
		#endregion

		#region ctor
		/// <summary>
		/// No target requirement exists yet, so SubElements starts empty.
		/// </summary>
		public RequirementsHierarchyContainedRequirementViewModel()
		{
			InitSubElements();
		}
		#endregion

		#region Validate
		/// <summary>
		/// Every setter calls this, so one property change re-runs all hooks in this fixed order.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateTargetRequirement();
			this.ValidateAdditionalValues();
			this.ValidateStereoTypeHierarchy();
			this.ValidateIsExpanded();
			this.ValidateAssociatedProjectUsers();
			this.ValidateTimeStamp();
			this.ValidateIdentifier();
			this.ValidateContent();
			this.ValidateSourceOther();
			this.ValidateApproachAndReason();
			this.ValidateRiskDescription();
			this.ValidateRiskEstimation();
			this.ValidateProcedures();
			this.ValidateOtherAcceptanceCriteria();
			this.ValidateRemarksToAcceptance();
			this.ValidateWorkload();
			this.ValidateName();
			this.ValidateStereoTypeName();
			this.ValidateCurrentStateIcon();
			this.ValidateCurrentStateName();
			// Derived attributes
			this.ValidateTargetRequirementId();
			this.ValidateStereoTypeId();
			this.ValidateCurrentStateId();
			this.ValidateTargetRequirementTimeStamp();
		}

		private void ValidatePlannedWorkload()
		{
			String message = null;
			SetValidationError("PlannedWorkload", message);
		}

		/// <summary>
		/// TimeStamp's hook lives here, although TimeStamp's own setter never calls Validate.
		/// </summary>
		private void ValidateTimeStamp()
		{
			String message = null;
			SetValidationError("TimeStamp", message);
		}

		private void ValidateTargetRequirement()
		{
			String message = null;
			SetValidationError("TargetRequirement", message);
		}

		private void ValidateAdditionalValues()
		{
			String message = null;
			SetValidationError("AdditionalValues", message);
		}
		#endregion

		#region AddChild
		#region GetChildren
		/// <summary>
		/// Base children first, then the target requirement as it is (null when unset), then the
		/// extra rows.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(this._targetRequirement);
			result.AddRange(_additionalChildRows.Cast<ViewModel>());
			return result;
		}

		#endregion

		/// <summary>
		/// Framework entry point for attaching a child by property name.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "TargetRequirement")
			{
				// Assigns the field directly, so unlike the property setter no Validate or change
				// event runs; the cast throws if the child is of another type.
				_targetRequirement = (RequirementsHierarchyContainedReqDetailViewModel)childViewModel;
			}
			else if (propertyName == "AdditionalChildRows")
			{
				this._additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent link is set in every branch, including the one handed to the base class.
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region CopyFromViewData

		/// <summary>
		/// Values go through the setters one by one, so each change triggers its own Validate call
		/// and change events.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if given a different view data type.
			RequirementsHierarchyContainedRequirementViewData dataObject = (RequirementsHierarchyContainedRequirementViewData)viewData;
			this.StereoTypeHierarchy = dataObject.StereoTypeHierarchy;
			this.AssociatedProjectUsers = dataObject.AssociatedProjectUsers;
			this.TimeStamp = dataObject.TimeStamp;
			this.Identifier = dataObject.Identifier;
			this.Content = dataObject.Content;
			this.SourceOther = dataObject.SourceOther;
			this.ApproachAndReason = dataObject.ApproachAndReason;
			this.RiskDescription = dataObject.RiskDescription;
			this.RiskEstimation = dataObject.RiskEstimation;
			this.Procedures = dataObject.Procedures;
			this.OtherAcceptanceCriteria = dataObject.OtherAcceptanceCriteria;
			this.RemarksToAcceptance = dataObject.RemarksToAcceptance;
			this.Workload = dataObject.Workload;
			this.Name = dataObject.Name;
			this.StereoTypeName = dataObject.StereoTypeName;
			this.CurrentStateIcon = dataObject.CurrentStateIcon;
			this.CurrentStateName = dataObject.CurrentStateName;
			// derived attributes
			this.TargetRequirementId = dataObject.TargetRequirementId;
			this.StereoTypeId = dataObject.StereoTypeId;
			this.CurrentStateId = dataObject.CurrentStateId;
			this.TargetRequirementTimeStamp = dataObject.TargetRequirementTimeStamp;
			// associations
			this.TargetRequirement = dataObject.TargetRequirement == null ? null : ViewModelFactory.GetOrCreate<RequirementsHierarchyContainedReqDetailViewModel>(this, dataObject.TargetRequirement);
			// Extra rows are refreshed from the view data collection, with this row passed as the
			// parent.
			this._additionalChildRows.CopyFromViewDataCollection(this, dataObject.AdditionalChildRows);
			// extended attributes
			this.AdditionalValues = dataObject.AdditionalValues;
			// Must run last, because it reads TargetRequirement's lists, which are only set just
			// above.
			this.InitSubElements();
		}
		#endregion

		#region CopyToViewData

		/// <summary>
		/// StereoTypeHierarchy, AssociatedProjectUsers and TimeStamp are not written back here; the
		/// other attributes and ids are.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsHierarchyContainedRequirementViewData dataObject = (RequirementsHierarchyContainedRequirementViewData)viewData;
			dataObject.Identifier = this.Identifier;
			dataObject.Content = this.Content;
			dataObject.SourceOther = this.SourceOther;
			dataObject.ApproachAndReason = this.ApproachAndReason;
			dataObject.RiskDescription = this.RiskDescription;
			dataObject.RiskEstimation = this.RiskEstimation;
			dataObject.Procedures = this.Procedures;
			dataObject.OtherAcceptanceCriteria = this.OtherAcceptanceCriteria;
			dataObject.RemarksToAcceptance = this.RemarksToAcceptance;
			dataObject.Workload = this.Workload;
			dataObject.Name = this.Name;
			dataObject.StereoTypeName = this.StereoTypeName;
			dataObject.CurrentStateIcon = this.CurrentStateIcon;
			dataObject.CurrentStateName = this.CurrentStateName;
			// derived attributes
			dataObject.TargetRequirementId = this.TargetRequirementId;
			dataObject.StereoTypeId = this.StereoTypeId;
			dataObject.CurrentStateId = this.CurrentStateId;
			dataObject.TargetRequirementTimeStamp = this.TargetRequirementTimeStamp;
			// The child is turned back into view data through GetViewData; no target gives null.
			dataObject.TargetRequirement = this.TargetRequirement == null ? null : this.TargetRequirement.GetViewData<RequirementsHierarchyContainedReqDetailViewData>();
			// extended attributes
			dataObject.AdditionalValues = this.AdditionalValues;
		}
		#endregion

		#region GetObservedEntityIds
		/// <summary>
		/// Lazily yields this row's own id, then the target, stereotype and current-state ids,
		/// skipping any that are null. For example, with only EntityId and StereoTypeId set it
		/// yields two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null) yield return this.EntityId;
			if (TargetRequirementId != null) yield return TargetRequirementId;
			if (StereoTypeId != null) yield return StereoTypeId;
			if (CurrentStateId != null) yield return CurrentStateId;
		}
		#endregion

		#region GetChangeAffectedCommandContextsEntityIds
		/// <summary>
		/// Used to refresh commands and tags.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// Only the target requirement id is reported, and nothing when it is null.
			if (this.TargetRequirementId != null) yield return this.TargetRequirementId;
		}
		#endregion
	}
}
