using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// '<b>Validate the entire object</b>' is a convention for any instance of ValidatingViewModel implementation.
  /// </summary>
  public abstract class ValidatingViewModel : ViewModel, IDataErrorInfo
  {
    /// <summary>
    /// Holds at most one message per property name; setting a property again replaces its previous
    /// message.
    /// </summary>
    Dictionary<string, string> _validationErrors = new Dictionary<string, string>();

    private NotifyCollectionChangedEventHandler _collectionChangedHandler;
    private PropertyChangedEventHandler _propertyChangedHandler;


    //-------------------------------------------------------------------------
    #region Construtors

    protected ValidatingViewModel()
    {
      // The delegates are kept in fields so the same instance can later be unsubscribed with -=.
      _collectionChangedHandler = OnNotifyCollectionChanged;
      _propertyChangedHandler = OnPropertyChanged;
    }

    #endregion

    /// <summary>
    /// Convention: Implement this method to validate the complete instance (defensive SemanticError) _non-persistent_ state.
    /// </summary>
    protected abstract void Validate();


    /// <summary>
    /// True if no validation error is set for this instance.
    /// To read the errors themselves, invoke 'GetValidationErrors()'.
    /// </summary>
    public virtual bool IsValid
    {
      get
      {
        return _validationErrors.Count == 0;
      }
    }

    /// <summary>
    /// Convention: Implement one IsXyzAspectValid method for each aspect (propery field) to be validated.
    /// Call this method to test this instance's property value for a given property name.
    /// </summary>
    protected bool IsPropertyValid(string propertyName, out string validationError)
    {
      return !_validationErrors.TryGetValue(propertyName, out validationError);
    }

    /// <summary>
    /// Calling this method also fires a PropertyChanged event for the IsValid property if validation state changes accordingly.
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="validationError"></param>
    protected void SetValidationError(string propertyName, string validationError)
    {
      // Both states are captured before the change so notifications fire only on a real
      // transition.
      bool initialValidationState = IsValid;
      bool initialPropertyValidationState = !_validationErrors.ContainsKey(propertyName);

      bool validationStateChanged;

      bool empty = String.IsNullOrEmpty(validationError);

      if (empty)
      {
        _validationErrors.Remove(propertyName);
      }
      else
      {
        _validationErrors[propertyName] = validationError;
      }

      // The property event fires when it goes from valid to invalid or back; replacing one message
      // with another fires nothing.
      validationStateChanged = initialPropertyValidationState != empty;
      if (validationStateChanged)
      {
        FirePropertyChanged(propertyName);
      }

      // separate special property change instruction for IsValid Property
      if (initialValidationState != IsValid)
      {
        // IsValid flips only when the first error is added or the last one removed.
        FirePropertyChanged("IsValid");
      }
    }

    /// <summary>
    /// Note: only call this method on top level view models, like
    /// a TaskRunViewModel, a ConfigGroupViewModel or a RibbonViewModel
    /// </summary>
    public virtual void PropagateDialogValidation()
    {
      // notify main viewmodel about validation state change
      FirePropertyChanged("SelfAndChildrenAreValid");

      // propagate own validation state change to parents
      var parentValidatingViewModel = ParentViewModel as ValidatingViewModel;
      if (parentValidatingViewModel != null)
      {
        parentValidatingViewModel.PropagateDialogValidation();
      }
    }

    #region IDataErrorInfo Members

    string IDataErrorInfo.Error
    {
      get
      {
        if (_validationErrors.Count > 0)
        {
          // Bound controls get this one summary text for the whole object, not the individual
          // messages.
          return "Die Daten sind ungültig.";
        }
        else
        {
          return String.Empty;
        }
      }
    }

    string IDataErrorInfo.this[string columnName]
    {
      get
      {
        string propertyError;
        _validationErrors.TryGetValue(columnName, out propertyError);
        // Bindings expect an empty string, not null, for a property without an error.
        return propertyError ?? String.Empty;
      }
    }

    #endregion

    protected void ObserveChildren<ChildViewModelType>(ViewModelCollection<ChildViewModelType> childrenToObserve) where ChildViewModelType : ViewModel
    {
      // Items already in the collection are hooked below; later additions are hooked through the
      // collection event.
      childrenToObserve.CollectionChanged += _collectionChangedHandler;
      foreach (ChildViewModelType childViewModel in childrenToObserve)
      {
        ((INotifyPropertyChanged)childViewModel).PropertyChanged += _propertyChangedHandler;
      }
    }

    void OnNotifyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A move keeps the same items, so subscriptions and the dirty flag stay as they are, but
      // validation still runs.
      if (e.Action != NotifyCollectionChangedAction.Move)
      {
        if(e.NewItems != null)
        {
          foreach (var newItem in e.NewItems)
          {
            ((INotifyPropertyChanged)newItem).PropertyChanged += _propertyChangedHandler;
          }
        }
        if(e.OldItems != null)
        {
          foreach (var oldItem in e.OldItems)
          {
            ((INotifyPropertyChanged)oldItem).PropertyChanged -= _propertyChangedHandler;
          }
        }
        // Changes made while IsChanging is set do not mark the object dirty.
        if (!this.IsChanging)
        {
          IsDirty = true;
        }
      }
      // Any child addition, removal or reordering revalidates the whole object, following the
      // validate-the-entire-object convention.
      Validate();
    }
    protected virtual IEnumerable<string> IgnoredPropertiesForValidation
    {
      get
      {
        return new List<string>();
      }
    }
    void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Listed names are skipped so child properties such as IsValid don't trigger repeated
      // validation of the parent.
      if(IgnoredPropertiesForValidation.Contains(e.PropertyName))
      {
        return;
      }
      Validate();
    }

    protected void AssertIsInteger( double d )
    {
      // For example 3.0 passes and 3.5 throws; NaN also throws here because NaN never equals
      // itself.
      if ((Math.Truncate(d) != d))
      {
        throw new ArgumentOutOfRangeException("d", "non-integer value set!");
      }
    }
    protected void AssertIsIntegerOrNaN( double d )
    {
      if (!Double.IsNaN(d) && (Math.Truncate(d) != d))
      {
        throw new ArgumentOutOfRangeException("d", "non-integer value set!");
      }
    }

    /// <summary>
    /// Needed for calculation of the IsReadyForExecution state in the Run View Model
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerable<string> GetValidationErrors()
    {
      // This is a live view of the dictionary values, so later validation changes show through it.
      return _validationErrors.Values;
    }
  }
}
