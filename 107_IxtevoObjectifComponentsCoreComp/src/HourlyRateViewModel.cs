namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  
  /// <summary>
  /// Editable hourly-rate entry with a validity range, internal and external rates, note and
  /// currency. The rules are rechecked whenever a value changes.
  /// </summary>
  [ViewModel(typeof(HourlyRateViewData))]
  public class HourlyRateViewModel
    : ValidatingViewModel
  {
    #region ValidFromDate
    private DateTime? _validFromDate;
    /// <summary>
    /// Gibt das gültig von-Datum des Stundensatzes an oder setzt dieses.
    /// </summary>
    public DateTime? ValidFromDate
    {
      get
      {
        return this._validFromDate;
      }

      set
      {
        if (this._validFromDate != value)
        {
          this._validFromDate = value;
          // Validation runs before the change notification, so bound error displays read the new
          // error state.
          Validate();
          FirePropertyChanged("ValidFromDate");
        }
      }
    }
    #endregion

    #region ValidToDate
    private DateTime? _validToDate;
    /// <summary>
    /// Gibt das gültig "bis"-Datum des Stundensatzes an oder setzt dieses.
    /// </summary>
    public DateTime? ValidToDate
    {
      get
      {
        return this._validToDate;
      }

      set
      {
        if (this._validToDate != value)
        {
          this._validToDate = value;
          Validate();
          FirePropertyChanged("ValidToDate");
        }
      }
    }
    #endregion

    #region InternalHourlyRate
    private double _internalHourlyRate;
    /// <summary>
    /// Gibt den internen Stundensatz an oder setzt diesen.
    /// </summary>
    public double InternalHourlyRate
    {
      get
      {
        return _internalHourlyRate;
      }

      set
      {
        if (this._internalHourlyRate != value)
        {
          this._internalHourlyRate = value;
          Validate();
          FirePropertyChanged("InternalHourlyRate");
        }
      }
    }
    #endregion

    #region ExternalHourlyRate
    private double _externalHourlyRate;
    /// <summary>
    /// Gibt den externen Stundensatz an oder setzt diesen.
    /// </summary>
    public double ExternalHourlyRate
    {
      get
      {
        return _externalHourlyRate;
      }

      set
      {
        if (this._externalHourlyRate != value)
        {
          this._externalHourlyRate = value;
          Validate();
          FirePropertyChanged("ExternalHourlyRate");
        }
      }
    }
    #endregion

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public HourlyRateViewModel()
    {
    }

    /// <summary>
    /// Führt eine Gesamtüberprüfung aller im Ansichtsmodell gehaltenen Werte durch.
    /// </summary>
    protected override void Validate()
    {
      ValidateValidFromDate();
      ValidateValidToDate();
      ValidateInternalHourlyRate();
      ValidateExternalHourlyRate();
      ValidateHasIntervalOverlap();
      ValidateProjectCurrencyUnit();
      ValidateNote();
      ValidateIsProjectScope();
    }
    
  #region ValidateValidFromDate
    /// <summary> 
    /// Prüft die im Client gesetzten Werte ValidFromDate und ValidToDate auf ihre Konsistenz.
    /// </summary>
    private void ValidateValidFromDate()
    {
      string error = null;

      if (_validFromDate != null && _validToDate != null)
      {
        // A null on either end means an open range and is always accepted. The check fails only
        // when the start is strictly later than the end; equal dates are allowed.
        if (_validFromDate.Value.CompareTo(_validToDate) > 0)
        {
          error = LocalizationService.Localize("UserHourlyRates_Validation_Error").ToString();
          // This is set again unconditionally below, so a null error clears an earlier complaint.
          SetValidationError(nameof(ValidFromDate), error);
          FirePropertyChanged("ErrorMessage");
        }

      }

      SetValidationError(nameof(ValidFromDate), error);
    }

    #endregion

  #region ValidateValidToDate
    /// <summary>
    /// Prüft die im Client gesetzten Werte ValidFromDate und ValidToDate auf ihre Konsistenz.
    /// </summary>
    private void ValidateValidToDate()
    {
      string error = null;

      if (_validFromDate != null && _validToDate != null)
      {
        // The same check as for ValidFromDate, so both date fields show the error at once.
        if (_validFromDate.Value.CompareTo(_validToDate) > 0)
        {
          error = LocalizationService.Localize("UserHourlyRates_Validation_Error").ToString();
          SetValidationError(nameof(ValidToDate), error);
          FirePropertyChanged("ErrorMessage");
        }
      }

      SetValidationError(nameof(ValidToDate), error);
      FirePropertyChanged("ErrorMessage");
    }

    #endregion

    #region ValidateInternalHourlyRate
    /// <summary>
    /// Prüft die im Client gesetzten Werte auf ihre Konsistenz.
    /// </summary>
    private void ValidateInternalHourlyRate()
    {
      string error = null;

      SetValidationError(nameof(InternalHourlyRate), error);
    }
    #endregion

    #region ValidateExternalHourlyRate
    /// <summary>
    /// Prüft die im Client gesetzten Werte auf ihre Konsistenz.
    /// </summary>
    private void ValidateExternalHourlyRate()
    {
      string error = null;

      SetValidationError(nameof(ExternalHourlyRate), error);
    }
    #endregion

    /// <summary>
    /// HourlyRate implementieren: CopyFromViewData.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Every property setter runs Validate, so the entry is revalidated several times while it is
      // being filled.
      HourlyRateViewData hourlyRateViewData = (HourlyRateViewData)viewData;
      ValidFromDate = hourlyRateViewData.ValidFromDate;
      ValidToDate = hourlyRateViewData.ValidToDate;
      InternalHourlyRate = hourlyRateViewData.InternalHourlyRate;
      ExternalHourlyRate = hourlyRateViewData.ExternalHourlyRate;
      Note = hourlyRateViewData.Note;
    }

    /// <summary>
    /// HourlyRate implementieren: CopyToViewData.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      HourlyRateViewData hourlyRateViewData = (HourlyRateViewData)viewData;
      hourlyRateViewData.ValidFromDate = ValidFromDate;
      hourlyRateViewData.ValidToDate = ValidToDate;
      hourlyRateViewData.InternalHourlyRate = InternalHourlyRate;
      hourlyRateViewData.ExternalHourlyRate = ExternalHourlyRate;
      hourlyRateViewData.Note = Note;
    }
    /// <summary>
    /// HourlyRate implementieren: GetObservedEntityIds.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Prüft ob das Ansichtsmodell und alle Kind-Ansichsmodelle im gültigen Zustand sind.
    /// </summary>
    public bool SelfAndChildrenAreValid
    {
      get
      {
        bool isValid = base.IsValid;

        return isValid;
      }
    }

    /// <summary>
    /// Prüft auf gültigen Zustand.
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Reading IsValid also pushes the result to the dialog, so the getter has side effects.
        PropagateDialogValidation();
        return base.IsValid;
      }
    }

    /// <summary>
    /// Gibt den Text für Platzhalter in der View an (analog dazu bei ValidFrom).
    /// </summary>
    public string UndefinedValidToDateCaption
    {
      get
      {
        if (IsProjectScope)
        {
          return LocalizationService.Localize("HourlyRateEditor_UndefinedDate_ProjectEnd").ToString();
        }
        else
        {
          return LocalizationService.Localize("HourlyRateEditor_UndefinedDate").ToString();
        }
      }

    }

    /// <summary>
    /// Gibt den Text für Platzhalter in der View an (analog dazu bei ValidTo).
    /// </summary>
    public string UndefinedValidFromDateCaption
    {
      get
      {
        if (IsProjectScope)
        {
          return LocalizationService.Localize("HourlyRateEditor_UndefinedDate_ProjectStart").ToString();
        }
        else
        {
          return LocalizationService.Localize("HourlyRateEditor_UndefinedDate").ToString();
        }
      }
    }

    #region IsProjectScope
    private bool? _isProjectScope;
    public bool IsProjectScope
    {
      get
      {
        if (_isProjectScope != null)
        {
          return _isProjectScope.Value;
        }

        // The parent is recognised by its full type name as a string, so renaming or moving those
        // dialog types changes the result without a compile error.
        if ((this.ParentViewModel != null &&
          this.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourcePoolDialogModel")
        ||
          (this.ParentViewModel != null &&
          this.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel"))
        {
          return false;
        }

        // An explicitly set value wins; otherwise any other parent, or no parent at all, counts as
        // project scope.
        return true;
      }
      set
      {
        _isProjectScope = value;
      }
    }
    #endregion

    #region ErrorMessage
    /// <summary>
    /// Baut die Fehlermeldung für den Tooltip zusammen.
    /// </summary>
    public string ErrorMessage
    {
      get
      {
        bool hasOverlap = HasIntervalOverlap;
        // Despite its name, this is true when the entry is invalid.
        bool intervalIsValid = !base.IsValid;

        if (!hasOverlap && !intervalIsValid)
        {
          return string.Empty;
        }

        StringBuilder errorMsg = new StringBuilder();

        // The overlap message takes precedence; only one message is ever returned.
        if (hasOverlap)
        {
          errorMsg.Append(LocalizationService.Localize("HourlyRateEditor_Overlap_Error").ToString());
        }
        else if (intervalIsValid)
        {
          errorMsg.Append(LocalizationService.Localize("HourlyRateEditor_Interval_Error").ToString());
        }
        
          return errorMsg.ToString();
      }
    }
    #endregion

    #region HasIntervalOverlap
    private bool _hasIntervalOverlap;
    /// <summary>
    /// Gibt an, ob es im HourlyRatesRecord-Container eine Überlappung zu diesem Eintrag gibt.
    /// </summary>
    public bool HasIntervalOverlap
    {
      get
      {
        return _hasIntervalOverlap;
      }

      // Overlap is decided outside this entry, by its container, and pushed in through this
      // setter.
      set
      {
        if (this._hasIntervalOverlap != value)
        {
          this._hasIntervalOverlap = value;

          // Validate turns the flag into a validation error, so the entry becomes invalid while it
          // overlaps another one.
          Validate();
          FirePropertyChanged("ErrorMessage");
        }
      }
    }
    #endregion

    #region ProjectCurrencyUnit
    /// <summary>
    /// Used only for display; it is neither validated nor copied to or from view data.
    /// </summary>
    private string _projectCurrencyUnit;
    /// <summary>
    /// Der Währungskürzel des aktuell geöffneten Projektes.
    /// </summary>
    public string ProjectCurrencyUnit
    {
      get
      {
        return _projectCurrencyUnit;
      }

      set
      {
        if (this._projectCurrencyUnit != value)
        {
          this._projectCurrencyUnit = value;
          FirePropertyChanged(nameof(this.ProjectCurrencyUnit));
        }
      }
    }
    #endregion

    private void ValidateHasIntervalOverlap()
    {
      string error = null;

      if (_hasIntervalOverlap)
      {
        // The error text is the property name itself, not a localized string; the user sees the
        // localized text from ErrorMessage.
        error = nameof(HasIntervalOverlap);
      }

      SetValidationError(nameof(HasIntervalOverlap), error);
    }



    private void ValidateProjectCurrencyUnit()
    {
      string error = null;

      SetValidationError(nameof(ProjectCurrencyUnit), error);
    }
    #region Note
    private string _note;
    /// <summary>
    /// Gibt die Notiz zum Stundensatz an oder setzt diese.
    /// </summary>
    public string Note
    {
      get
      {
        return this._note;
      }

      set
      {
        if (this._note != value)
        {
          this._note = value;
          Validate();
          FirePropertyChanged("Note");
        }
      }
    }
    private void ValidateNote()
    {
      string error = null;

      SetValidationError(nameof(Note), error);
    }
    #endregion
    private void ValidateIsProjectScope()
    {
      string error = null;

      SetValidationError(nameof(IsProjectScope), error);
    }
  }
}
