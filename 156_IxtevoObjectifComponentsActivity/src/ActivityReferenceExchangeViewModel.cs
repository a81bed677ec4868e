/*
 * Holds the editable state of an activity reference for data binding and moves it to and from
 * ActivityReferenceExchangeViewData. Each guarded setter stores a changed value, reruns the whole
 * Validate pass over every property, and then raises a change notification, so a single edit
 * refreshes the validation entry of every property. CopyFromViewData loads a view data object
 * through those setters, and CopyToViewData writes the values back; the nested Element view model
 * is built from, and turned back into, its own view data. ProjectId is the exception to the
 * guarded pattern: it is always stored and validated, and it notifies only when the id changes
 * ignoring version. The entity id and project id are reported as the entities this view model
 * observes.
 */
#pragma warning disable
using System;

using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// Pairs this view model with ActivityReferenceExchangeViewData. Keep it in step with the casts
	/// in CopyFromViewData and CopyToViewData, which throw InvalidCastException for any other view
	/// data type.
	/// </summary>
	[RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityReferenceExchangeViewData))]
	public class ActivityReferenceExchangeViewModel : RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Backing field for PercentageDone. As with every plain backing field here, writing it
		/// directly skips both Validate and the change notification, so code in this class should
		/// go through the property.
		/// </summary>
		long _percentageDone;
		/// <summary>
		/// Fertigstellungsgrad.
		/// </summary>
		public long PercentageDone
		{
			get
			{
				return this._percentageDone;
			}
			set
			{
				// The guard uses the type's own equality, so assigning the current value again
				// neither revalidates nor notifies; for a long this is exact numeric equality.
				if (this._percentageDone != value)
				{
					long _oldValue = this._percentageDone;
					this._percentageDone = value;
					// Validation runs after the new value is stored and before the event, so a
					// handler reacting to PercentageDone already sees the result of the full
					// Validate pass.
					this.Validate();
					this.FirePropertyChanged("PercentageDone");
				}
			}
		}

		/// <summary>
		/// ActivityRestrictionKind values are compared directly. Any value is accepted, including
		/// one not named in the enum, because ValidateRestriction supplies no error message.
		/// </summary>
		ActivityRestrictionKind _restriction;
		/// <summary>
		/// Restriktion.
		/// </summary>
		public ActivityRestrictionKind Restriction
		{
			get
			{
				return this._restriction;
			}
			set
			{
				if (this._restriction != value)
				{
					ActivityRestrictionKind _oldValue = this._restriction;
					this._restriction = value;
					this.Validate();
					this.FirePropertyChanged("Restriction");
				}
			}
		}

		/// <summary>
		/// WorkloadUnit describes Workload, but the two are set independently; no unit conversion
		/// happens in this class.
		/// </summary>
		WorkloadUnit _workloadUnit;
		/// <summary>
		/// Einheit der Arbeitsmenge.
		/// </summary>
		public WorkloadUnit WorkloadUnit
		{
			get
			{
				return this._workloadUnit;
			}
			set
			{
				if (this._workloadUnit != value)
				{
					WorkloadUnit _oldValue = this._workloadUnit;
					this._workloadUnit = value;
					this.Validate();
					this.FirePropertyChanged("WorkloadUnit");
				}
			}
		}

		/// <summary>
		/// The start and finish flags are stored independently. Nothing here ties IsStarted,
		/// IsFinished and PercentageDone together, so any combination can be set and copied.
		/// </summary>
		bool _isStarted;
		/// <summary>
		/// Begonnen.
		/// </summary>
		public bool IsStarted
		{
			get
			{
				return this._isStarted;
			}
			set
			{
				if (this._isStarted != value)
				{
					bool _oldValue = this._isStarted;
					this._isStarted = value;
					this.Validate();
					this.FirePropertyChanged("IsStarted");
				}
			}
		}

		bool _isFinished;
		/// <summary>
		/// Abgeschlossen.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				return this._isFinished;
			}
			set
			{
				if (this._isFinished != value)
				{
					bool _oldValue = this._isFinished;
					this._isFinished = value;
					this.Validate();
					this.FirePropertyChanged("IsFinished");
				}
			}
		}

		double _costs;
		/// <summary>
		/// Kosten.
		/// </summary>
		public double Costs
		{
			get
			{
				return this._costs;
			}
			set
			{
				// For a double, != is true whenever either side is NaN. Assigning NaN while Costs
				// already holds NaN still reruns Validate and raises the event each time.
				if (this._costs != value)
				{
					double _oldValue = this._costs;
					this._costs = value;
					this.Validate();
					this.FirePropertyChanged("Costs");
				}
			}
		}

		double _personalCostsActual;
		/// <summary>
		/// Ist-Personalkosten.
		/// </summary>
		public double PersonalCostsActual
		{
			get
			{
				return this._personalCostsActual;
			}
			set
			{
				if (this._personalCostsActual != value)
				{
					double _oldValue = this._personalCostsActual;
					this._personalCostsActual = value;
					this.Validate();
					this.FirePropertyChanged("PersonalCostsActual");
				}
			}
		}

		/// <summary>
		/// Work times are whole long values with no unit attached here, and they pass unchanged
		/// through both copy methods.
		/// </summary>
		long _actualWorkTime;
		/// <summary>
		/// Ist-Arbeitszeit.
		/// </summary>
		public long ActualWorkTime
		{
			get
			{
				return this._actualWorkTime;
			}
			set
			{
				if (this._actualWorkTime != value)
				{
					long _oldValue = this._actualWorkTime;
					this._actualWorkTime = value;
					this.Validate();
					this.FirePropertyChanged("ActualWorkTime");
				}
			}
		}

		long _remainingWorkTime;
		/// <summary>
		/// Restarbeitszeit.
		/// </summary>
		public long RemainingWorkTime
		{
			get
			{
				return this._remainingWorkTime;
			}
			set
			{
				if (this._remainingWorkTime != value)
				{
					long _oldValue = this._remainingWorkTime;
					this._remainingWorkTime = value;
					this.Validate();
					this.FirePropertyChanged("RemainingWorkTime");
				}
			}
		}

		/// <summary>
		/// CalculationMode is a plain enum value. No other property is recalculated when it
		/// changes.
		/// </summary>
		ActivityCalculationMode _calculationMode;
		/// <summary>
		/// Art der Berechnung.
		/// </summary>
		public ActivityCalculationMode CalculationMode
		{
			get
			{
				return this._calculationMode;
			}
			set
			{
				if (this._calculationMode != value)
				{
					ActivityCalculationMode _oldValue = this._calculationMode;
					this._calculationMode = value;
					this.Validate();
					this.FirePropertyChanged("CalculationMode");
				}
			}
		}

		/// <summary>
		/// Fields default to DateTime.MinValue until a value is assigned or loaded from view data.
		/// </summary>
		DateTime _startDate;
		/// <summary>
		/// Startdatum.
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return this._startDate;
			}
			set
			{
				// DateTime equality compares only ticks. Assigning the same instant with a
				// different Kind does not pass the guard, so the old value and its Kind stay in
				// place.
				if (this._startDate != value)
				{
					DateTime _oldValue = this._startDate;
					this._startDate = value;
					this.Validate();
					this.FirePropertyChanged("StartDate");
				}
			}
		}

		/// <summary>
		/// No ordering between StartDate and EndDate is checked; ValidateEndDate supplies no
		/// message whatever the dates are.
		/// </summary>
		DateTime _endDate;
		/// <summary>
		/// Endtermin.
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				return this._endDate;
			}
			set
			{
				if (this._endDate != value)
				{
					DateTime _oldValue = this._endDate;
					this._endDate = value;
					this.Validate();
					this.FirePropertyChanged("EndDate");
				}
			}
		}

		TimeUnit _durationUnit;
		/// <summary>
		/// Zeiteinheit der Dauer.
		/// </summary>
		public TimeUnit DurationUnit
		{
			get
			{
				return this._durationUnit;
			}
			set
			{
				if (this._durationUnit != value)
				{
					TimeUnit _oldValue = this._durationUnit;
					this._durationUnit = value;
					this.Validate();
					this.FirePropertyChanged("DurationUnit");
				}
			}
		}

		/// <summary>
		/// Duration is a bare count whose unit lives separately in DurationUnit; changing one does
		/// not adjust the other.
		/// </summary>
		long _duration;
		/// <summary>
		/// Dauer.
		/// </summary>
		public long Duration
		{
			get
			{
				return this._duration;
			}
			set
			{
				if (this._duration != value)
				{
					long _oldValue = this._duration;
					this._duration = value;
					this.Validate();
					this.FirePropertyChanged("Duration");
				}
			}
		}

		DateTime? _restrictionDate;
		/// <summary>
		/// Restriktionsdatum.
		/// </summary>
		public DateTime? RestrictionDate
		{
			get
			{
				return this._restrictionDate;
			}
			set
			{
				// Nullable dates use lifted comparison. Null to null counts as equal and does
				// nothing, while null to a date, or a date to null, counts as a change.
				if (this._restrictionDate != value)
				{
					DateTime? _oldValue = this._restrictionDate;
					this._restrictionDate = value;
					this.Validate();
					this.FirePropertyChanged("RestrictionDate");
				}
			}
		}

		long _workload;
		/// <summary>
		/// Arbeitsmenge.
		/// </summary>
		public long Workload
		{
			get
			{
				return this._workload;
			}
			set
			{
				if (this._workload != value)
				{
					long _oldValue = this._workload;
					this._workload = value;
					this.Validate();
					this.FirePropertyChanged("Workload");
				}
			}
		}

		string _note;
		/// <summary>
		/// Bemerkung.
		/// </summary>
		public string Note
		{
			get
			{
				return this._note;
			}
			set
			{
				// String != compares contents, not references, so equal text raises nothing. Null
				// and the empty string are different values, and switching between them does
				// notify.
				if (this._note != value)
				{
					string _oldValue = this._note;
					this._note = value;
					this.Validate();
					this.FirePropertyChanged("Note");
				}
			}
		}

		string _identifier;
		/// <summary>
		/// Schlüssel.
		/// </summary>
		public string Identifier
		{
			get
			{
				return this._identifier;
			}
			set
			{
				if (this._identifier != value)
				{
					string _oldValue = this._identifier;
					this._identifier = value;
					this.Validate();
					this.FirePropertyChanged("Identifier");
				}
			}
		}

		/// <summary>
		/// FixedPlannedWorkload is stored apart from Workload, and no relation between the two is
		/// enforced here.
		/// </summary>
		long _fixedPlannedWorkload;
		/// <summary>
		/// Fixierter Aufwand laut Planung.
		/// </summary>
		public long FixedPlannedWorkload
		{
			get
			{
				return this._fixedPlannedWorkload;
			}
			set
			{
				if (this._fixedPlannedWorkload != value)
				{
					long _oldValue = this._fixedPlannedWorkload;
					this._fixedPlannedWorkload = value;
					this.Validate();
					this.FirePropertyChanged("FixedPlannedWorkload");
				}
			}
		}

		/// <summary>
		/// The earned-value calculation kind and the progress mode are enums of different types
		/// stored side by side; neither setter looks at the other.
		/// </summary>
		EarnedValueActivityCalculationKind _earnedValueCalculationKind;
		/// <summary>
		/// EarnedValue-Berechnungsart.
		/// </summary>
		public EarnedValueActivityCalculationKind EarnedValueCalculationKind
		{
			get
			{
				return this._earnedValueCalculationKind;
			}
			set
			{
				if (this._earnedValueCalculationKind != value)
				{
					EarnedValueActivityCalculationKind _oldValue = this._earnedValueCalculationKind;
					this._earnedValueCalculationKind = value;
					this.Validate();
					this.FirePropertyChanged("EarnedValueCalculationKind");
				}
			}
		}

		EarnedValueCalculationMode _earnedValueProgressCalculationKind;
		/// <summary>
		/// EarnedValue-Fortschrittsberechnungsmodus.
		/// </summary>
		public EarnedValueCalculationMode EarnedValueProgressCalculationKind
		{
			get
			{
				return this._earnedValueProgressCalculationKind;
			}
			set
			{
				if (this._earnedValueProgressCalculationKind != value)
				{
					EarnedValueCalculationMode _oldValue = this._earnedValueProgressCalculationKind;
					this._earnedValueProgressCalculationKind = value;
					this.Validate();
					this.FirePropertyChanged("EarnedValueProgressCalculationKind");
				}
			}
		}

		Guid _exchangeRemoteActivityUuid;
		/// <summary>
		/// Austauschverknüpfung auf eine Remote-Aktivität.
		/// </summary>
		public Guid ExchangeRemoteActivityUuid
		{
			get
			{
				return this._exchangeRemoteActivityUuid;
			}
			set
			{
				// Guid comparison is by value, so a different Guid instance holding equal bytes
				// raises no change.
				if (this._exchangeRemoteActivityUuid != value)
				{
					Guid _oldValue = this._exchangeRemoteActivityUuid;
					this._exchangeRemoteActivityUuid = value;
					this.Validate();
					this.FirePropertyChanged("ExchangeRemoteActivityUuid");
				}
			}
		}

		/// <summary>
		/// Adds nothing to the base construction. Fields start at their type defaults, so the
		/// strings, ProjectId, RestrictionDate and Element start out null.
		/// </summary>
		public ActivityReferenceExchangeViewModel()
			: base()
		{
		}
		/// <summary>
		/// Called from every setter, this runs every property's validator in one fixed pass, so one
		/// edit refreshes all validation entries. A new property needs its validator added here, or
		/// its entry is never set.
		/// </summary>
		protected override void Validate()
		{
			this.ValidatePercentageDone();
			this.ValidateRestriction();
			this.ValidateWorkloadUnit();
			this.ValidateIsStarted();
			this.ValidateIsFinished();
			this.ValidateCosts();
			this.ValidatePersonalCostsActual();
			this.ValidateActualWorkTime();
			this.ValidateRemainingWorkTime();
			this.ValidateCalculationMode();
			this.ValidateStartDate();
			this.ValidateEndDate();
			this.ValidateDurationUnit();
			this.ValidateDuration();
			this.ValidateRestrictionDate();
			this.ValidateWorkload();
			this.ValidateNote();
			this.ValidateIdentifier();
			this.ValidateFixedPlannedWorkload();
			this.ValidateEarnedValueCalculationKind();
			this.ValidateEarnedValueProgressCalculationKind();
			this.ValidateExchangeRemoteActivityUuid();
			this.ValidateName();
			this.ValidateProjectShortName();
			this.ValidateProjectId();
			this.ValidateSchedulingKind();
			this.ValidateProjectName();
			this.ValidateElement();
			this.ValidateInternalPersonalPlannedCumulatedCosts();
			this.ValidateExternalPersonalPlannedCumulatedCosts();
			this.ValidateExternalPersonalActualCosts();
			this.ValidateExternalPersonalPlannedCosts();
			this.ValidateAdditionalPlannedCosts();
			this.ValidateAdditionalPlannedCumulatedCosts();
			this.ValidateAdditionalActualCosts();
			this.ValidateAdditionalActualCumulatedCosts();
			this.ValidateInternalPersonalActualCumulatedCosts();
			this.ValidateExternalPersonalActualCumulatedCosts();
			this.ValidateCumulatedBudget();
		}
		/// <summary>
		/// Each validator hands SetValidationError a null message under the property's name. To add
		/// a rule, assign errorMessage before the call, and keep the key identical to the property
		/// name used in FirePropertyChanged.
		/// </summary>
		private void ValidatePercentageDone()
		{
			string errorMessage = null;
			this.SetValidationError("PercentageDone", errorMessage);
		}
		private void ValidateRestriction()
		{
			string errorMessage = null;
			this.SetValidationError("Restriction", errorMessage);
		}
		private void ValidateWorkloadUnit()
		{
			string errorMessage = null;
			this.SetValidationError("WorkloadUnit", errorMessage);
		}
		private void ValidateIsStarted()
		{
			string errorMessage = null;
			this.SetValidationError("IsStarted", errorMessage);
		}
		private void ValidateIsFinished()
		{
			string errorMessage = null;
			this.SetValidationError("IsFinished", errorMessage);
		}
		private void ValidateCosts()
		{
			string errorMessage = null;
			this.SetValidationError("Costs", errorMessage);
		}
		private void ValidatePersonalCostsActual()
		{
			string errorMessage = null;
			this.SetValidationError("PersonalCostsActual", errorMessage);
		}
		private void ValidateActualWorkTime()
		{
			string errorMessage = null;
			this.SetValidationError("ActualWorkTime", errorMessage);
		}
		private void ValidateRemainingWorkTime()
		{
			string errorMessage = null;
			this.SetValidationError("RemainingWorkTime", errorMessage);
		}
		private void ValidateCalculationMode()
		{
			string errorMessage = null;
			this.SetValidationError("CalculationMode", errorMessage);
		}
		private void ValidateStartDate()
		{
			string errorMessage = null;
			this.SetValidationError("StartDate", errorMessage);
		}
		private void ValidateEndDate()
		{
			string errorMessage = null;
			this.SetValidationError("EndDate", errorMessage);
		}
		private void ValidateDurationUnit()
		{
			string errorMessage = null;
			this.SetValidationError("DurationUnit", errorMessage);
		}
		private void ValidateDuration()
		{
			string errorMessage = null;
			this.SetValidationError("Duration", errorMessage);
		}
		private void ValidateRestrictionDate()
		{
			string errorMessage = null;
			this.SetValidationError("RestrictionDate", errorMessage);
		}
		private void ValidateWorkload()
		{
			string errorMessage = null;
			this.SetValidationError("Workload", errorMessage);
		}
		private void ValidateNote()
		{
			string errorMessage = null;
			this.SetValidationError("Note", errorMessage);
		}
		private void ValidateIdentifier()
		{
			string errorMessage = null;
			this.SetValidationError("Identifier", errorMessage);
		}
		private void ValidateFixedPlannedWorkload()
		{
			string errorMessage = null;
			this.SetValidationError("FixedPlannedWorkload", errorMessage);
		}
		private void ValidateEarnedValueCalculationKind()
		{
			string errorMessage = null;
			this.SetValidationError("EarnedValueCalculationKind", errorMessage);
		}
		private void ValidateEarnedValueProgressCalculationKind()
		{
			string errorMessage = null;
			this.SetValidationError("EarnedValueProgressCalculationKind", errorMessage);
		}
		private void ValidateExchangeRemoteActivityUuid()
		{
			string errorMessage = null;
			this.SetValidationError("ExchangeRemoteActivityUuid", errorMessage);
		}

		/// <summary>
		/// Assigns through the public setters, so each field that differs from the source runs
		/// Validate and raises its own event; a load that changes five fields runs Validate five
		/// times. A null viewData fails at the first read of source.
		/// </summary>
		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			ActivityReferenceExchangeViewData source = (ActivityReferenceExchangeViewData)viewData;
			this.PercentageDone = source.PercentageDone;
			this.Restriction = source.Restriction;
			this.WorkloadUnit = source.WorkloadUnit;
			this.IsStarted = source.IsStarted;
			this.IsFinished = source.IsFinished;
			this.Costs = source.Costs;
			this.PersonalCostsActual = source.PersonalCostsActual;
			this.ActualWorkTime = source.ActualWorkTime;
			this.RemainingWorkTime = source.RemainingWorkTime;
			this.CalculationMode = source.CalculationMode;
			this.StartDate = source.StartDate;
			this.EndDate = source.EndDate;
			this.DurationUnit = source.DurationUnit;
			this.Duration = source.Duration;
			this.RestrictionDate = source.RestrictionDate;
			this.Workload = source.Workload;
			this.Note = source.Note;
			this.Identifier = source.Identifier;
			this.FixedPlannedWorkload = source.FixedPlannedWorkload;
			this.EarnedValueCalculationKind = source.EarnedValueCalculationKind;
			this.EarnedValueProgressCalculationKind = source.EarnedValueProgressCalculationKind;
			this.ExchangeRemoteActivityUuid = source.ExchangeRemoteActivityUuid;
			this.Name = source.Name;
			this.ProjectShortName = source.ProjectShortName;
			// Goes through the ProjectId setter, which runs Validate even when the id is
			// unchanged.
			this.ProjectId = source.ProjectId;
			this.SchedulingKind = source.SchedulingKind;
			this.ProjectName = source.ProjectName;
			this.InternalPersonalPlannedCumulatedCosts = source.InternalPersonalPlannedCumulatedCosts;
			this.ExternalPersonalPlannedCumulatedCosts = source.ExternalPersonalPlannedCumulatedCosts;
			this.ExternalPersonalActualCosts = source.ExternalPersonalActualCosts;
			this.ExternalPersonalPlannedCosts = source.ExternalPersonalPlannedCosts;
			this.AdditionalPlannedCosts = source.AdditionalPlannedCosts;
			this.AdditionalPlannedCumulatedCosts = source.AdditionalPlannedCumulatedCosts;
			this.AdditionalActualCosts = source.AdditionalActualCosts;
			this.AdditionalActualCumulatedCosts = source.AdditionalActualCumulatedCosts;
			this.InternalPersonalActualCumulatedCosts = source.InternalPersonalActualCumulatedCosts;
			this.ExternalPersonalActualCumulatedCosts = source.ExternalPersonalActualCumulatedCosts;
			this.CumulatedBudget = source.CumulatedBudget;
			// A null source element clears Element. Otherwise the child is obtained from
			// ViewModelFactory.GetOrCreate with this view model passed in, then assigned through
			// the setter, which sets its parent and notifies when the instance differs.
			this.Element = source.Element != null ? ViewModelFactory.GetOrCreate<ElementStateExchangeViewModel>(this, source.Element) : null;
		}

		/// <summary>
		/// Writes the values straight onto the destination and does not run Validate on this view
		/// model. The same cast rule as CopyFromViewData applies.
		/// </summary>
		protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			ActivityReferenceExchangeViewData destination = (ActivityReferenceExchangeViewData)viewData;

			destination.PercentageDone = this.PercentageDone;
			destination.Restriction = this.Restriction;
			destination.WorkloadUnit = this.WorkloadUnit;
			destination.IsStarted = this.IsStarted;
			destination.IsFinished = this.IsFinished;
			destination.Costs = this.Costs;
			destination.PersonalCostsActual = this.PersonalCostsActual;
			destination.ActualWorkTime = this.ActualWorkTime;
			destination.RemainingWorkTime = this.RemainingWorkTime;
			destination.CalculationMode = this.CalculationMode;
			destination.StartDate = this.StartDate;
			destination.EndDate = this.EndDate;
			destination.DurationUnit = this.DurationUnit;
			destination.Duration = this.Duration;
			destination.RestrictionDate = this.RestrictionDate;
			destination.Workload = this.Workload;
			destination.Note = this.Note;
			destination.Identifier = this.Identifier;
			destination.FixedPlannedWorkload = this.FixedPlannedWorkload;
			destination.EarnedValueCalculationKind = this.EarnedValueCalculationKind;
			destination.EarnedValueProgressCalculationKind = this.EarnedValueProgressCalculationKind;
			destination.Name = this.Name;
			destination.ProjectShortName = this.ProjectShortName;
			destination.ProjectId = this.ProjectId;
			destination.SchedulingKind = this.SchedulingKind;
			destination.ProjectName = this.ProjectName;
			destination.InternalPersonalPlannedCumulatedCosts = this.InternalPersonalPlannedCumulatedCosts;
			destination.ExternalPersonalPlannedCumulatedCosts = this.ExternalPersonalPlannedCumulatedCosts;
			destination.ExternalPersonalActualCosts = this.ExternalPersonalActualCosts;
			destination.ExternalPersonalPlannedCosts = this.ExternalPersonalPlannedCosts;
			destination.AdditionalPlannedCosts = this.AdditionalPlannedCosts;
			destination.AdditionalPlannedCumulatedCosts = this.AdditionalPlannedCumulatedCosts;
			destination.AdditionalActualCosts = this.AdditionalActualCosts;
			destination.AdditionalActualCumulatedCosts = this.AdditionalActualCumulatedCosts;
			destination.InternalPersonalActualCumulatedCosts = this.InternalPersonalActualCumulatedCosts;
			destination.ExternalPersonalActualCumulatedCosts = this.ExternalPersonalActualCumulatedCosts;
			destination.CumulatedBudget = this.CumulatedBudget;
			// The child is turned back into its own ElementStateExchangeViewData through
			// GetViewData; without an Element, destination.Element becomes null.
			destination.Element = this.Element != null ? this.Element.GetViewData<ElementStateExchangeViewData>() : null;
			destination.ExchangeRemoteActivityUuid = this.ExchangeRemoteActivityUuid;
		}

		/// <summary>
		/// As an iterator, this reads EntityId and ProjectId only when the sequence is enumerated,
		/// not when the method is called. Each id is skipped when null, giving zero, one or two
		/// ids, with the entity id first.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(this.EntityId != null)
				yield return this.EntityId;
			if (this.ProjectId != null)
				yield return this.ProjectId;
		}

		/// <summary>
		/// The properties from here on follow the same guarded pattern, except ProjectId and
		/// Element, and they are validated by the same central pass.
		/// </summary>
		string _name;
		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this._name != value)
				{
					string _oldValue = this._name;
					this._name = value;
					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}
		/// <summary>
		/// Validators placed beside the later properties are still reached only through Validate,
		/// not from anywhere else.
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;
			this.SetValidationError("Name", errorMessage);
		}
		string _projectShortName;
		/// <summary>
		/// Projektkurzname.
		/// </summary>
		public string ProjectShortName
		{
			get
			{
				return this._projectShortName;
			}
			set
			{
				if (this._projectShortName != value)
				{
					string _oldValue = this._projectShortName;
					this._projectShortName = value;
					this.Validate();
					this.FirePropertyChanged("ProjectShortName");
				}
			}
		}
		EntityId _projectId;
		/// <summary>
		/// projectId.
		/// </summary>
		public EntityId ProjectId
		{
			get
			{
				return this._projectId;
			}
			// Unlike the other setters, this one always stores the value and runs Validate, and
			// only then decides on the event. Null to an id notifies and null to null does not;
			// from an existing id it notifies unless EqualsIgnoreVersion reports the new id equal.
			// For example, if the same project moves from version 3 to version 4, the field now
			// holds version 4 but no ProjectId event is raised.
			set
			{
				EntityId oldValue = this._projectId;
				this._projectId = value;
				this.Validate();
				if ((oldValue == null && this._projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectId)))
				{
					this.FirePropertyChanged("ProjectId");
				}
			}
		}
		/// <summary>
		/// SchedulingKind follows the guarded pattern and is copied in both directions like the
		/// other enums.
		/// </summary>
		ActivitySchedulingKind _schedulingKind;
		/// <summary>
		/// schedulingKind.
		/// </summary>
		public ActivitySchedulingKind SchedulingKind
		{
			get
			{
				return this._schedulingKind;
			}
			set
			{
				if (this._schedulingKind != value)
				{
					ActivitySchedulingKind _oldValue = this._schedulingKind;
					this._schedulingKind = value;
					this.Validate();
					this.FirePropertyChanged("SchedulingKind");
				}
			}
		}
		private void ValidateProjectShortName()
		{
			string errorMessage = null;
			this.SetValidationError("ProjectShortName", errorMessage);
		}

		/// <summary>
		/// A child registered under "Element" goes straight into the field, so, unlike the Element
		/// setter, no Validate runs and no Element event is raised. A child that is not an
		/// ElementStateExchangeViewModel fails the cast there. Any other property name is left to
		/// the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				this._element = (ElementStateExchangeViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every child, whichever branch handled it, so each one ends up with this
			// view model as its parent.
			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Runs on every ProjectId assignment, including one that leaves the id equal, because that
		/// setter has no guard.
		/// </summary>
		private void ValidateProjectId()
		{
			string errorMessage = null;
			this.SetValidationError("ProjectId", errorMessage);
		}
		private void ValidateSchedulingKind()
		{
			string errorMessage = null;
			this.SetValidationError("SchedulingKind", errorMessage);
		}
		/// <summary>
		/// ProjectName and ProjectShortName are plain strings copied from the view data; assigning
		/// ProjectId does not update them here.
		/// </summary>
		string _projectName;
		/// <summary>
		/// Projektname.
		/// </summary>
		public string ProjectName
		{
			get
			{
				return this._projectName;
			}
			set
			{
				if (this._projectName != value)
				{
					string _oldValue = this._projectName;
					this._projectName = value;
					this.Validate();
					this.FirePropertyChanged("ProjectName");
				}
			}
		}
		private void ValidateProjectName()
		{
			string errorMessage = null;
			this.SetValidationError("ProjectName", errorMessage);
		}

		/// <summary>
		/// Extends the base list with the element child. The appended entry is null when no Element
		/// is set.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(this._element);
			return result;
		}
		ElementStateExchangeViewModel _element;
		/// <summary>
		/// The setter compares instances with != and attaches a new non-null element to this view
		/// model as its parent before validating and notifying. Assigning null clears the field and
		/// still notifies.
		/// </summary>
		public ElementStateExchangeViewModel Element
		{
			get
			{
				return this._element;
			}
			set
			{
				if (this._element != value)
				{
					this._element = value;
					if (this._element != null)
					{
						this._element.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("Element");
				}
			}
		}
		private void ValidateElement()
		{
			string errorMessage = null;
			this.SetValidationError("Element", errorMessage);
		}
		/// <summary>
		/// The cost and budget figures below are independent doubles. None is derived from another
		/// in this class, and each is copied one-to-one in both copy methods.
		/// </summary>
		double _internalPersonalPlannedCumulatedCosts;
		/// <summary>
		/// Intern Plan-Personalkosten kumuliert.
		/// </summary>
		public double InternalPersonalPlannedCumulatedCosts
		{
			get
			{
				return this._internalPersonalPlannedCumulatedCosts;
			}
			set
			{
				if (this._internalPersonalPlannedCumulatedCosts != value)
				{
					double _oldValue = this._internalPersonalPlannedCumulatedCosts;
					this._internalPersonalPlannedCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("InternalPersonalPlannedCumulatedCosts");
				}
			}
		}

		double _externalPersonalPlannedCumulatedCosts;
		/// <summary>
		/// Extern Plan-Personalkosten kumuliert.
		/// </summary>
		public double ExternalPersonalPlannedCumulatedCosts
		{
			get
			{
				return this._externalPersonalPlannedCumulatedCosts;
			}
			set
			{
				if (this._externalPersonalPlannedCumulatedCosts != value)
				{
					double _oldValue = this._externalPersonalPlannedCumulatedCosts;
					this._externalPersonalPlannedCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("ExternalPersonalPlannedCumulatedCosts");
				}
			}
		}

		double _externalPersonalActualCosts;
		/// <summary>
		/// Extern Ist-Personalkosten.
		/// </summary>
		public double ExternalPersonalActualCosts
		{
			get
			{
				return this._externalPersonalActualCosts;
			}
			set
			{
				if (this._externalPersonalActualCosts != value)
				{
					double _oldValue = this._externalPersonalActualCosts;
					this._externalPersonalActualCosts = value;
					this.Validate();
					this.FirePropertyChanged("ExternalPersonalActualCosts");
				}
			}
		}

		double _externalPersonalPlannedCosts;
		/// <summary>
		/// Extern Plan-Personalkosten.
		/// </summary>
		public double ExternalPersonalPlannedCosts
		{
			get
			{
				return this._externalPersonalPlannedCosts;
			}
			set
			{
				if (this._externalPersonalPlannedCosts != value)
				{
					double _oldValue = this._externalPersonalPlannedCosts;
					this._externalPersonalPlannedCosts = value;
					this.Validate();
					this.FirePropertyChanged("ExternalPersonalPlannedCosts");
				}
			}
		}

		/// <summary>
		/// Additional costs are kept as separate plain and cumulated figures, and changing one does
		/// not touch the other.
		/// </summary>
		double _additionalPlannedCosts;
		/// <summary>
		/// Zusatz-Plankosten.
		/// </summary>
		public double AdditionalPlannedCosts
		{
			get
			{
				return this._additionalPlannedCosts;
			}
			set
			{
				if (this._additionalPlannedCosts != value)
				{
					double _oldValue = this._additionalPlannedCosts;
					this._additionalPlannedCosts = value;
					this.Validate();
					this.FirePropertyChanged("AdditionalPlannedCosts");
				}
			}
		}

		double _additionalPlannedCumulatedCosts;
		/// <summary>
		/// Zusatz-Plankosten (kumuliert).
		/// </summary>
		public double AdditionalPlannedCumulatedCosts
		{
			get
			{
				return this._additionalPlannedCumulatedCosts;
			}
			set
			{
				if (this._additionalPlannedCumulatedCosts != value)
				{
					double _oldValue = this._additionalPlannedCumulatedCosts;
					this._additionalPlannedCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("AdditionalPlannedCumulatedCosts");
				}
			}
		}

		double _additionalActualCosts;
		/// <summary>
		/// Zusatz-Istkosten.
		/// </summary>
		public double AdditionalActualCosts
		{
			get
			{
				return this._additionalActualCosts;
			}
			set
			{
				if (this._additionalActualCosts != value)
				{
					double _oldValue = this._additionalActualCosts;
					this._additionalActualCosts = value;
					this.Validate();
					this.FirePropertyChanged("AdditionalActualCosts");
				}
			}
		}

		double _additionalActualCumulatedCosts;
		/// <summary>
		/// Zusatz-Istkosten (kumuliert).
		/// </summary>
		public double AdditionalActualCumulatedCosts
		{
			get
			{
				return this._additionalActualCumulatedCosts;
			}
			set
			{
				if (this._additionalActualCumulatedCosts != value)
				{
					double _oldValue = this._additionalActualCumulatedCosts;
					this._additionalActualCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("AdditionalActualCumulatedCosts");
				}
			}
		}

		/// <summary>
		/// The internal and external actual cumulated figures are separate values, and no total of
		/// them is formed here.
		/// </summary>
		double _internalPersonalActualCumulatedCosts;
		/// <summary>
		/// Intern Ist-Personalkosten kumuliert.
		/// </summary>
		public double InternalPersonalActualCumulatedCosts
		{
			get
			{
				return this._internalPersonalActualCumulatedCosts;
			}
			set
			{
				if (this._internalPersonalActualCumulatedCosts != value)
				{
					double _oldValue = this._internalPersonalActualCumulatedCosts;
					this._internalPersonalActualCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("InternalPersonalActualCumulatedCosts");
				}
			}
		}

		double _externalPersonalActualCumulatedCosts;
		/// <summary>
		/// Extern Ist-Personalkosten kumuliert.
		/// </summary>
		public double ExternalPersonalActualCumulatedCosts
		{
			get
			{
				return this._externalPersonalActualCumulatedCosts;
			}
			set
			{
				if (this._externalPersonalActualCumulatedCosts != value)
				{
					double _oldValue = this._externalPersonalActualCumulatedCosts;
					this._externalPersonalActualCumulatedCosts = value;
					this.Validate();
					this.FirePropertyChanged("ExternalPersonalActualCumulatedCosts");
				}
			}
		}

		/// <summary>
		/// Like the costs, the cumulated budget is set only from outside, by assignment or
		/// CopyFromViewData, and is never computed here.
		/// </summary>
		double _cumulatedBudget;
		/// <summary>
		/// Budget kumuliert.
		/// </summary>
		public double CumulatedBudget
		{
			get
			{
				return this._cumulatedBudget;
			}
			set
			{
				if (this._cumulatedBudget != value)
				{
					double _oldValue = this._cumulatedBudget;
					this._cumulatedBudget = value;
					this.Validate();
					this.FirePropertyChanged("CumulatedBudget");
				}
			}
		}
		/// <summary>
		/// The cost and budget validators come last in the Validate pass, after ValidateElement,
		/// and follow the same pattern as the rest.
		/// </summary>
		private void ValidateInternalPersonalPlannedCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("InternalPersonalPlannedCumulatedCosts", errorMessage);
		}
		private void ValidateExternalPersonalPlannedCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("ExternalPersonalPlannedCumulatedCosts", errorMessage);
		}
		private void ValidateExternalPersonalActualCosts()
		{
			string errorMessage = null;
			this.SetValidationError("ExternalPersonalActualCosts", errorMessage);
		}
		private void ValidateExternalPersonalPlannedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("ExternalPersonalPlannedCosts", errorMessage);
		}
		private void ValidateAdditionalPlannedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("AdditionalPlannedCosts", errorMessage);
		}
		private void ValidateAdditionalPlannedCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("AdditionalPlannedCumulatedCosts", errorMessage);
		}
		private void ValidateAdditionalActualCosts()
		{
			string errorMessage = null;
			this.SetValidationError("AdditionalActualCosts", errorMessage);
		}
		private void ValidateAdditionalActualCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("AdditionalActualCumulatedCosts", errorMessage);
		}
		private void ValidateInternalPersonalActualCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("InternalPersonalActualCumulatedCosts", errorMessage);
		}
		private void ValidateExternalPersonalActualCumulatedCosts()
		{
			string errorMessage = null;
			this.SetValidationError("ExternalPersonalActualCumulatedCosts", errorMessage);
		}
		/// <summary>
		/// The name string appears in this key, in FirePropertyChanged and in both copy methods, so
		/// renaming CumulatedBudget means changing all four places together.
		/// </summary>
		private void ValidateCumulatedBudget()
		{
			string errorMessage = null;
			this.SetValidationError("CumulatedBudget", errorMessage);
		}
	}
}
