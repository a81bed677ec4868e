/*
 * Holds the editable state of the notification settings dialog and moves it to and from a
 * NotificationSettingsDialogData object. CopyFromViewData fills the model through its public
 * setters, so changed values raise property notifications and rerun Validate. It then loads the
 * dashboard children into _dashBoardItems, sets the derived and forced flags, and marks separators
 * with DashBoardItemsChanged. CopyToViewData writes back only a subset of the properties. The
 * dashboard children live in the private _dashBoardItems collection, which the read-only
 * DashBoardItems wrapper exposes. They change only through AddChild and the Create, Add, Insert
 * and Remove helpers, and those helpers do not refresh separators.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  /// <summary>
  /// The attribute binds this view model to NotificationSettingsDialogData, which is the type that
  /// CopyFromViewData and CopyToViewData cast their argument to.
  /// </summary>
  [ViewModel( typeof( NotificationSettingsDialogData ) )]
  public class NotificationSettingsDialogModel : ValidatingViewModel
  {
    #region Private Members

    /// <summary>
    /// Interval in minutes. Zero is treated as "summary disabled" both by the setter and by
    /// CopyFromViewData, which derive IsNotificationSummaryDiabled from it.
    /// </summary>
    private long _generateSummaryInterval;
    /// <summary>
    /// Nullable, so null is a legal value. The setter's lifted != treats null to null as no change.
    /// </summary>
    private DateTime? _lastGeneratedSummary;
    private bool _generateLinkAttachmentsForSharedElements;
    private bool _generateHyperlinksForSharedElements;
    private bool _generateReplyLinksToEditors;
    private bool _sendNotificationsImmediatelyByMail;
    private bool _generateOnlyUnreadNotificationsIntoSummary;
    /// <summary>
    /// Backing store for DashBoardItems. It is readonly and never replaced, so the wrapper built in
    /// the constructor always observes this same instance.
    /// </summary>
    private readonly ViewModelCollection<SelectedDashBoardItemViewModel> _dashBoardItems = new ViewModelCollection<SelectedDashBoardItemViewModel>();
    /// <summary>
    /// Derived state: true exactly when the interval is zero at the last recompute. It is read from
    /// the view data and never written back to it.
    /// </summary>
    private bool _isNotificationSummaryDisabled;
    /// <summary>
    /// UI selection only. It is neither copied from nor copied to the view data.
    /// </summary>
    private SelectedDashBoardItemViewModel _selectedDashBoardItem;
    private bool _sendSummaryOnlyWithExistingSystemNotification;
    private bool _subscribeToNewsfeed;
    /// <summary>
    /// Read from the view data in CopyFromViewData but not written back in CopyToViewData.
    /// </summary>
    private bool _systemSubscribedToNewsfeed;
    private bool _sendOnMondays;
    private bool _sendOnTuesdays;
    private bool _sendOnWednesdays;
    private bool _sendOnThursdays;
    private bool _sendOnFridays;
    private bool _sendOnSaturdays;
    private bool _sendOnSundays;
    /// <summary>
    /// Overwritten with true on every CopyFromViewData and never written back, so whatever value
    /// the view data carries has no lasting effect on the model.
    /// </summary>
    private bool _isNewsfeedVisible;
    private bool _showLatestUnseenEntryOnStartUp;
    private bool _hasMandatoryGlobalNotificationSettings;
    #endregion

    #region Public Properties

    /// <summary>
    /// Периодичность отправления почты с рассылкой по уведомлениям на компьютер пользователя (в минутах)
    /// </summary>
    public long GenerateSummaryInterval
    {
      get
      {
        return _generateSummaryInterval;
      }
      set
      {
        // The guard makes assigning the current value a no-op: no derived flag update, no Validate
        // and no change notification. CopyFromViewData relies on a separate recompute because of
        // this.
        if( _generateSummaryInterval != value )
        {
          var oldValue = _generateSummaryInterval;
          _generateSummaryInterval = value;
          // Derived before Validate and the notification, so listeners of GenerateSummaryInterval
          // already see the matching flag. For example, 60 gives false and 0 gives true. The
          // flag's own setter raises its notification first.
          IsNotificationSummaryDiabled = _generateSummaryInterval == 0;
          // Validate runs every property validator, not just this property's, so a single setter
          // call refreshes the error state of the whole model.
          Validate();
          FirePropertyChanged( nameof( GenerateSummaryInterval ) );
        }
      }
    }

    /// <summary>
    /// Время отправления последнего сообщения с сводкой уведомлений
    /// </summary>
    public DateTime? LastGeneratedSummary
    {
      get
      {
        return _lastGeneratedSummary;
      }
      set
      {
        // Both operands are DateTime?, so a null to date change and a date to null change both
        // count as changes and trigger Validate.
        if( _lastGeneratedSummary != value )
        {
          var oldValue = _lastGeneratedSummary;
          _lastGeneratedSummary = value;
          Validate();
          FirePropertyChanged( nameof( LastGeneratedSummary ) );
        }
      }
    }

    /// <summary>
    /// Формирует прямую ссылку на скачивание элемента в пути к сохраняемому файлу для электронных реквизитов (когда объект хранится в Objectif), а также в unc-пути к файлу отправляемого письма от Objectif/MS Project.
    /// </summary>
    public bool GenerateLinkAttachmentsForSharedElements
    {
      get
      {
        return _generateLinkAttachmentsForSharedElements;
      }
      set
      {
        // Same guard pattern as the other boolean settings: only a real change revalidates and
        // notifies.
        if( _generateLinkAttachmentsForSharedElements != value )
        {
          var oldValue = _generateLinkAttachmentsForSharedElements;
          _generateLinkAttachmentsForSharedElements = value;
          Validate();
          FirePropertyChanged( nameof( GenerateLinkAttachmentsForSharedElements ) );
        }
      }
    }

    /// <summary>
    /// Формирует гиперссылку на объекты Objectif в общем доступе (когда объект хранится в Objectif)
    /// </summary>
    public bool GenerateHyperlinksForSharedElements
    {
      get
      {
        return _generateHyperlinksForSharedElements;
      }
      set
      {
        if( _generateHyperlinksForSharedElements != value )
        {
          var oldValue = _generateHyperlinksForSharedElements;
          _generateHyperlinksForSharedElements = value;
          Validate();
          FirePropertyChanged( nameof( GenerateHyperlinksForSharedElements ) );
        }
      }
    }

    /// <summary>
    /// Включает в сообщение ссылку для ответов авторов сообщения
    /// </summary>
    public bool GenerateReplyLinksToEditors
    {
      get
      {
        return _generateReplyLinksToEditors;
      }
      set
      {
        if( _generateReplyLinksToEditors != value )
        {
          var oldValue = _generateReplyLinksToEditors;
          _generateReplyLinksToEditors = value;
          Validate();
          FirePropertyChanged( nameof( GenerateReplyLinksToEditors ) );
        }
      }
    }

    /// <summary>
    /// Отправляет сообщения о наступлении условий по рассылке сообщений сразу, независимо от времени генерации сводки
    /// </summary>
    public bool SendNotificationsImmediatelyByMail
    {
      get
      {
        return _sendNotificationsImmediatelyByMail;
      }
      set
      {
        // An unchanged value leaves validation and notifications untouched, so bindings that push
        // the same value repeatedly cause no extra work.
        if( _sendNotificationsImmediatelyByMail != value )
        {
          var oldValue = _sendNotificationsImmediatelyByMail;
          _sendNotificationsImmediatelyByMail = value;
          Validate();
          FirePropertyChanged( nameof( SendNotificationsImmediatelyByMail ) );
        }
      }
    }

    /// <summary>
    /// Включать в сводку только непрочитанные уведомления
    /// </summary>
    public bool GenerateOnlyUnreadNotificationsIntoSummary
    {
      get
      {
        return _generateOnlyUnreadNotificationsIntoSummary;
      }
      set
      {
        if( _generateOnlyUnreadNotificationsIntoSummary != value )
        {
          var oldValue = _generateOnlyUnreadNotificationsIntoSummary;
          _generateOnlyUnreadNotificationsIntoSummary = value;
          Validate();
          FirePropertyChanged( nameof( GenerateOnlyUnreadNotificationsIntoSummary ) );
        }
      }
    }

    /// <summary>
    /// Элементы дэшборда на рабочем столе
    /// </summary>
    public ReadOnlyObservableCollection<SelectedDashBoardItemViewModel> DashBoardItems { get; private set; }

    /// <summary>
    /// Отключены ли уведомления по эл-почте
    /// </summary>
    public bool IsNotificationSummaryDiabled
    {
      get
      {
        return _isNotificationSummaryDisabled;
      }
      set
      {
        // Unlike most setters here this one has no equality guard and no Validate call. Every
        // assignment raises a notification, even when the value is unchanged.
        _isNotificationSummaryDisabled = value;
        FirePropertyChanged( nameof( IsNotificationSummaryDiabled ) );
      }
    }

    /// <summary>
    /// Выбранный элемент пользователя на рабочем столе
    /// </summary>
    public SelectedDashBoardItemViewModel SelectedDashBoardItem
    {
      get
      {
        return _selectedDashBoardItem;
      }
      set
      {
        // No equality guard, so reassigning the same item still raises SelectedDashBoardItem
        // change notifications.
        _selectedDashBoardItem = value;
        FirePropertyChanged( nameof( SelectedDashBoardItem ) );
      }
    }

    /// <summary>
    /// Отправлять почту только при наличии неоперативных уведомлений
    /// </summary>
    public bool SendSummaryOnlyWithExistingSystemNotification
    {
      get
      {
        return _sendSummaryOnlyWithExistingSystemNotification;
      }
      set
      {
        // Guarded like the other flags. The value is copied both from and to the view data.
        if( _sendSummaryOnlyWithExistingSystemNotification != value )
        {
          var oldValue = _sendSummaryOnlyWithExistingSystemNotification;
          _sendSummaryOnlyWithExistingSystemNotification = value;
          Validate();
          FirePropertyChanged( nameof( SendSummaryOnlyWithExistingSystemNotification ) );
        }
      }
    }
    /// <summary>
    /// Доступность новостного канала
    /// </summary>
    public bool SubscribeToNewsfeed
    {
      get
      {
        return _subscribeToNewsfeed;
      }
      set
      {
        if( _subscribeToNewsfeed != value )
        {
          var oldValue = _subscribeToNewsfeed;
          _subscribeToNewsfeed = value;
          Validate();
          FirePropertyChanged( nameof( SubscribeToNewsfeed ) );
        }
      }
    }

    /// <summary>
    /// Системные настройки доступности новостного канала
    /// </summary>
    public bool SystemSubscribedToNewsfeed
    {
      get
      {
        return _systemSubscribedToNewsfeed;
      }
      set
      {
        // Changes here still run Validate, although CopyToViewData does not persist this value.
        if( _systemSubscribedToNewsfeed != value )
        {
          var oldValue = _systemSubscribedToNewsfeed;
          _systemSubscribedToNewsfeed = value;
          Validate();
          FirePropertyChanged( nameof( SystemSubscribedToNewsfeed ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в понедельник
    /// </summary>
    public bool SendOnMondays
    {
      get
      {
        return _sendOnMondays;
      }
      set
      {
        // The seven weekday flags are independent booleans with identical guard, validate and
        // notify steps. All seven are copied both ways.
        if( _sendOnMondays != value )
        {
          var oldValue = _sendOnMondays;
          _sendOnMondays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnMondays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту во вторник
    /// </summary>
    public bool SendOnTuesdays
    {
      get
      {
        return _sendOnTuesdays;
      }
      set
      {
        if( _sendOnTuesdays != value )
        {
          var oldValue = _sendOnTuesdays;
          _sendOnTuesdays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnTuesdays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в среду
    /// </summary>
    public bool SendOnWednesdays
    {
      get
      {
        return _sendOnWednesdays;
      }
      set
      {
        if( _sendOnWednesdays != value )
        {
          var oldValue = _sendOnWednesdays;
          _sendOnWednesdays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnWednesdays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в четверг
    /// </summary>
    public bool SendOnThursdays
    {
      get
      {
        return _sendOnThursdays;
      }
      set
      {
        if( _sendOnThursdays != value )
        {
          var oldValue = _sendOnThursdays;
          _sendOnThursdays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnThursdays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в пятницу
    /// </summary>
    public bool SendOnFridays
    {
      get
      {
        return _sendOnFridays;
      }
      set
      {
        if( _sendOnFridays != value )
        {
          var oldValue = _sendOnFridays;
          _sendOnFridays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnFridays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в субботу
    /// </summary>
    public bool SendOnSaturdays
    {
      get
      {
        return _sendOnSaturdays;
      }
      set
      {
        if( _sendOnSaturdays != value )
        {
          var oldValue = _sendOnSaturdays;
          _sendOnSaturdays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnSaturdays ) );
        }
      }
    }

    /// <summary>
    /// Отправлять почту в воскресенье
    /// </summary>
    public bool SendOnSundays
    {
      get
      {
        return _sendOnSundays;
      }
      set
      {
        if( _sendOnSundays != value )
        {
          var oldValue = _sendOnSundays;
          _sendOnSundays = value;
          Validate();
          FirePropertyChanged( nameof( SendOnSundays ) );
        }
      }
    }


    /// <summary>
    /// Exposed to bindings, but CopyFromViewData resets it to true after loading and CopyToViewData
    /// omits it.
    /// </summary>
    public bool IsNewsfeedVisible
    {
      get
      {
        return _isNewsfeedVisible;
      }
      set
      {
        if( _isNewsfeedVisible != value )
        {
          var oldValue = _isNewsfeedVisible;
          _isNewsfeedVisible = value;
          Validate();
          FirePropertyChanged( nameof( IsNewsfeedVisible ) );
        }
      }
    }
    /// <summary>
    /// Copied both from and to the view data, like SubscribeToNewsfeed.
    /// </summary>
    public bool ShowLatestUnseenEntryOnStartUp
    {
      get
      {
        return _showLatestUnseenEntryOnStartUp;
      }
      set
      {
        if( _showLatestUnseenEntryOnStartUp != value )
        {
          var oldValue = _showLatestUnseenEntryOnStartUp;
          _showLatestUnseenEntryOnStartUp = value;
          Validate();
          FirePropertyChanged( nameof( ShowLatestUnseenEntryOnStartUp ) );
        }
      }
    }

    /// <summary>
    /// Уведомления задачам и рабочим проектам всегда включены
    /// </summary>
    public bool HasMandatoryGlobalNotificationSettings
    {
      get
      {
        return _hasMandatoryGlobalNotificationSettings;
      }
      set
      {
        // Guarded change with revalidation. Copied both ways.
        if( _hasMandatoryGlobalNotificationSettings != value )
        {
          var oldValue = _hasMandatoryGlobalNotificationSettings;
          _hasMandatoryGlobalNotificationSettings = value;
          Validate();
          FirePropertyChanged( nameof( HasMandatoryGlobalNotificationSettings ) );
        }
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Constructor of view model generated from ViewData NotificationSettingsDialogData
    /// </summary>
    public NotificationSettingsDialogModel() : base()
    {
      // The wrapper is created once over the readonly backing collection, so its identity stays
      // stable for the life of the model and bindings to DashBoardItems never need to be rebound.
      DashBoardItems = new ReadOnlyObservableCollection<SelectedDashBoardItemViewModel>( _dashBoardItems );
    }

    /// <summary>
    /// Validate all properties
    /// </summary>
    protected override void Validate()
    {
      // Each helper below passes a null error for its own property name. The order of calls
      // therefore has no effect on the outcome.
      ValidateGenerateSummaryInterval();

      ValidateLastGeneratedSummary();

      ValidateGenerateLinkAttachmentsForSharedElements();

      ValidateGenerateHyperlinksForSharedElements();

      ValidateGenerateReplyLinksToEditors();

      ValidateSendNotificationsImmediatelyByMail();

      ValidateGenerateOnlyUnreadNotificationsIntoSummary();

      ValidateDashBoardItems();

      ValidateIsNotificationSummaryDiabled();

      ValidateSelectedDashBoardItem();

      ValidateSendSummaryOnlyWithExistingSystemNotification();

      ValidateSubscribeToNewsfeed();

      ValidateSystemSubscribedToNewsfeed();

      ValidateSendOnMondays();

      ValidateSendOnTuesdays();

      ValidateSendOnWednesdays();

      ValidateSendOnThursdays();

      ValidateSendOnFridays();

      ValidateSendOnSaturdays();

      ValidateSendOnSundays();

      ValidateIsNewsfeedVisible();

      ValidateShowLatestUnseenEntryOnStartUp();

      ValidateHasMandatoryGlobalNotificationSettings();
    }

    /// <summary>
    /// Builds the error text for this property (none is produced here) and hands it to
    /// SetValidationError under the property's nameof, which keeps the key in step with renames.
    /// </summary>
    private void ValidateGenerateSummaryInterval()
    {
      string validationError = null;

      SetValidationError( nameof( GenerateSummaryInterval ), validationError );
    }

    private void ValidateLastGeneratedSummary()
    {
      string validationError = null;

      SetValidationError( nameof( LastGeneratedSummary ), validationError );
    }

    private void ValidateGenerateLinkAttachmentsForSharedElements()
    {
      string validationError = null;

      SetValidationError( nameof( GenerateLinkAttachmentsForSharedElements ), validationError );
    }

    private void ValidateGenerateHyperlinksForSharedElements()
    {
      string validationError = null;

      SetValidationError( nameof( GenerateHyperlinksForSharedElements ), validationError );
    }

    private void ValidateGenerateReplyLinksToEditors()
    {
      string validationError = null;

      SetValidationError( nameof( GenerateReplyLinksToEditors ), validationError );
    }

    private void ValidateSendNotificationsImmediatelyByMail()
    {
      string validationError = null;

      SetValidationError( nameof( SendNotificationsImmediatelyByMail ), validationError );
    }

    private void ValidateGenerateOnlyUnreadNotificationsIntoSummary()
    {
      string validationError = null;

      SetValidationError( nameof( GenerateOnlyUnreadNotificationsIntoSummary ), validationError );
    }

    /// <summary>
    /// Copy member variables from View Data
    /// </summary>
    /// <param name="viewData"></param>
    protected override void CopyFromViewData( ViewData viewData )
    {
      // A direct cast, so passing any other ViewData type throws InvalidCastException before any
      // property is touched.
      var notificationSettingsDialogData = (NotificationSettingsDialogData)viewData;
      // Assignments go through the setters rather than the fields. Each value that differs from
      // the current one fires its own notification and a full Validate, so loading can validate
      // many times.
      GenerateSummaryInterval = notificationSettingsDialogData.GenerateSummaryInterval;
      LastGeneratedSummary = notificationSettingsDialogData.LastGeneratedSummary;
      GenerateLinkAttachmentsForSharedElements = notificationSettingsDialogData.GenerateLinkAttachmentsForSharedElements;
      GenerateHyperlinksForSharedElements = notificationSettingsDialogData.GenerateHyperlinksForSharedElements;
      GenerateReplyLinksToEditors = notificationSettingsDialogData.GenerateReplyLinksToEditors;
      SendNotificationsImmediatelyByMail = notificationSettingsDialogData.SendNotificationsImmediatelyByMail;
      GenerateOnlyUnreadNotificationsIntoSummary = notificationSettingsDialogData.GenerateOnlyUnreadNotificationsIntoSummary;
      SendSummaryOnlyWithExistingSystemNotification = notificationSettingsDialogData.SendSummaryOnlyWithExistingSystemNotification;
      SubscribeToNewsfeed = notificationSettingsDialogData.SubscribeToNewsfeed;
      SystemSubscribedToNewsfeed = notificationSettingsDialogData.SystemSubscribedToNewsfeed;
      SendOnMondays = notificationSettingsDialogData.SendOnMondays;
      SendOnTuesdays = notificationSettingsDialogData.SendOnTuesdays;
      SendOnWednesdays = notificationSettingsDialogData.SendOnWednesdays;
      SendOnThursdays = notificationSettingsDialogData.SendOnThursdays;
      SendOnFridays = notificationSettingsDialogData.SendOnFridays;
      SendOnSaturdays = notificationSettingsDialogData.SendOnSaturdays;
      SendOnSundays = notificationSettingsDialogData.SendOnSundays;
      IsNewsfeedVisible = notificationSettingsDialogData.IsNewsfeedVisible;
      ShowLatestUnseenEntryOnStartUp = notificationSettingsDialogData.ShowLatestUnseenEntryOnStartUp;
      HasMandatoryGlobalNotificationSettings = notificationSettingsDialogData.HasMandatoryGlobalNotificationSettings;
      // Children are built from the view data collection with this model passed as their parent.
      _dashBoardItems.CopyFromViewDataCollection( this, notificationSettingsDialogData.DashBoardItems );

      // Recomputed here because the interval setter skips the derived update when the value does
      // not change. For example, on a fresh model the interval is already 0; loading 0 leaves the
      // setter silent and the flag at its default false, and this line corrects it to true.
      IsNotificationSummaryDiabled = _generateSummaryInterval == 0;
      IsNewsfeedVisible = true;
      // Must run after the dashboard collection is loaded, because separator marking depends on
      // the final order and KPI flags of the children.
      DashBoardItemsChanged( );
    }

    /// <summary>
    /// Copy member variables to View Data
    /// </summary>
    /// <param name="viewData"></param>
    protected override void CopyToViewData( ViewData viewData )
    {
      // Cast first, so a wrong ViewData type fails before anything is written.
      var notificationSettingsDialogData = (NotificationSettingsDialogData)viewData;
      // Written back: the interval, last summary, link, reply, immediate, unread and
      // summary-condition flags, the weekdays, the dashboard items, the newsfeed subscription, the
      // start-up entry flag and the mandatory-settings flag. SystemSubscribedToNewsfeed,
      // IsNewsfeedVisible, IsNotificationSummaryDiabled and SelectedDashBoardItem are not written.
      notificationSettingsDialogData.GenerateSummaryInterval = GenerateSummaryInterval;
      notificationSettingsDialogData.LastGeneratedSummary = LastGeneratedSummary;
      notificationSettingsDialogData.GenerateLinkAttachmentsForSharedElements = GenerateLinkAttachmentsForSharedElements;
      notificationSettingsDialogData.GenerateHyperlinksForSharedElements = GenerateHyperlinksForSharedElements;
      notificationSettingsDialogData.GenerateReplyLinksToEditors = GenerateReplyLinksToEditors;
      notificationSettingsDialogData.SendNotificationsImmediatelyByMail = SendNotificationsImmediatelyByMail;
      notificationSettingsDialogData.GenerateOnlyUnreadNotificationsIntoSummary = GenerateOnlyUnreadNotificationsIntoSummary;
      notificationSettingsDialogData.SendSummaryOnlyWithExistingSystemNotification = SendSummaryOnlyWithExistingSystemNotification;
      notificationSettingsDialogData.SendOnMondays = SendOnMondays;
      notificationSettingsDialogData.SendOnTuesdays = SendOnTuesdays;
      notificationSettingsDialogData.SendOnWednesdays = SendOnWednesdays;
      notificationSettingsDialogData.SendOnThursdays = SendOnThursdays;
      notificationSettingsDialogData.SendOnFridays = SendOnFridays;
      notificationSettingsDialogData.SendOnSaturdays = SendOnSaturdays;
      notificationSettingsDialogData.SendOnSundays = SendOnSundays;
      // Replaces the view data collection with one built from the current children, so items
      // removed from the model do not remain in the output.
      notificationSettingsDialogData.DashBoardItems = _dashBoardItems.GetViewDataCollection<SelectedDashBoardItemViewData>();
      notificationSettingsDialogData.SubscribeToNewsfeed = SubscribeToNewsfeed;
      notificationSettingsDialogData.ShowLatestUnseenEntryOnStartUp = ShowLatestUnseenEntryOnStartUp;
      notificationSettingsDialogData.HasMandatoryGlobalNotificationSettings = HasMandatoryGlobalNotificationSettings;
    }

    /// <summary>
    /// An iterator: nothing runs until enumeration. It yields the model's own EntityId when set and
    /// an empty sequence when it is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if( EntityId != null )
      {
        yield return EntityId;
      }
    }


    /// <summary>
    /// Same pattern as the other validators, keyed on the collection property name.
    /// </summary>
    private void ValidateDashBoardItems()
    {
      string validationError = null;

      SetValidationError( nameof( DashBoardItems ), validationError );
    }
    #endregion

    #region Implementation of ViewModel

    /// <summary>
    /// Get list of child view models of this view model
    /// </summary>
    /// <returns>all child view models</returns>
    protected override List<ViewModel> GetChildren()
    {
      // Keeps the base class's children and appends the dashboard items in collection order after
      // them.
      var result = base.GetChildren();
      result.AddRange( _dashBoardItems.Cast<ViewModel>() );
      return result;
    }

    /// <summary>
    /// Add a child view model
    /// </summary>
    /// <param name="childViewModel">child</param>
    /// <param name="propertyName">property this child belongs to</param>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      // The literal must match the DashBoardItems property name. A child sent with any other name
      // goes to the base class instead.
      if( propertyName == "DashBoardItems" )
      {
        // Casts without checking, so a child of another type under this name throws
        // InvalidCastException before it is added or parented.
        _dashBoardItems.Add( (SelectedDashBoardItemViewModel)childViewModel );
      }
      else
      {
        base.AddChild( childViewModel, propertyName );
      }
      // Runs for both branches, so every child passed in ends with this model as its parent.
      // Separators are not refreshed.
      childViewModel.SetParentViewModel( this );
    }

    #endregion

    /// <summary>
    /// Validates the derived flag the same way as the stored settings.
    /// </summary>
    private void ValidateIsNotificationSummaryDiabled()
    {
      string validationError = null;

      SetValidationError( nameof( IsNotificationSummaryDiabled ), validationError );
    }

    /// <summary>
    /// The selection is validated under its own name although it never travels to the view data.
    /// </summary>
    private void ValidateSelectedDashBoardItem()
    {
      string validationError = null;

      SetValidationError( nameof( SelectedDashBoardItem ), validationError );
    }

    private void ValidateSendSummaryOnlyWithExistingSystemNotification()
    {
      string validationError = null;

      SetValidationError( nameof( SendSummaryOnlyWithExistingSystemNotification ), validationError );
    }

    private void ValidateSubscribeToNewsfeed()
    {
      string validationError = null;

      SetValidationError( nameof( SubscribeToNewsfeed ), validationError );
    }

    private void ValidateSystemSubscribedToNewsfeed()
    {
      string validationError = null;

      SetValidationError( nameof( SystemSubscribedToNewsfeed ), validationError );
    }

    private void ValidateSendOnMondays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnMondays ), validationError );
    }

    private void ValidateSendOnTuesdays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnTuesdays ), validationError );
    }

    private void ValidateSendOnWednesdays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnWednesdays ), validationError );
    }

    private void ValidateSendOnThursdays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnThursdays ), validationError );
    }

    private void ValidateSendOnFridays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnFridays ), validationError );
    }

    private void ValidateSendOnSaturdays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnSaturdays ), validationError );
    }

    private void ValidateSendOnSundays()
    {
      string validationError = null;

      SetValidationError( nameof( SendOnSundays ), validationError );
    }

    private void ValidateIsNewsfeedVisible()
    {
      string validationError = null;

      SetValidationError( nameof( IsNewsfeedVisible ), validationError );
    }

    private void ValidateShowLatestUnseenEntryOnStartUp()
    {
      string validationError = null;

      SetValidationError( nameof( ShowLatestUnseenEntryOnStartUp ), validationError );
    }

    private void ValidateHasMandatoryGlobalNotificationSettings()
    {
      string validationError = null;

      SetValidationError( nameof( HasMandatoryGlobalNotificationSettings ), validationError );
    }

    /// <summary>
    /// Create a new dependent view model
    /// </summary>
    /// <param name="localInitialization">true if the child can/should be initialized without client/server communication</param>
    /// <returns>new dependent view model</returns>
    public SelectedDashBoardItemViewModel CreateItemInDashBoardItems( bool localInitialization )
    {
      // Creates one new dashboard child and appends it. It does not check for duplicates and does
      // not recompute separators.
      SelectedDashBoardItemViewModel child;
      if( localInitialization )
      {
        // Local path: the child is constructed directly and given this model's EntityId and this
        // model as parent, without going through ViewModelService.
        child = new SelectedDashBoardItemViewModel();
        child.InitNew( EntityId, this );
      }
      else
      {
        // Non-local path: ViewModelService builds the child with this model as parent.
        child = ViewModelService.InitViewModel<SelectedDashBoardItemViewModel>( this, 0, null );
      }
      // Uses the Add overload that takes the parent, unlike the Add and Insert helpers below,
      // which set the parent themselves.
      _dashBoardItems.Add( this, child );

      return child;
    }

    /// <summary>
    /// Add an existing dependent view model
    /// </summary>
    /// <param name="item">existing dependent view model</param>
    public void AddItemsInDashBoardItems( SelectedDashBoardItemViewModel item )
    {
      // Duplicates are detected by Uuid, not by reference. An item whose Uuid is already present
      // is silently ignored and keeps its previous parent. The check scans the whole collection.
      if( _dashBoardItems.Any( i => i.Uuid == item.Uuid ) )
      {
        return;
      }
      // The parent is set only after the duplicate check passes, so a rejected item is left
      // unchanged.
      item.SetParentViewModel( this );
      _dashBoardItems.Add( item );
    }

    /// <summary>
    /// Add/insert an existing dependent view model to the indicated position
    /// </summary>
    /// <param name="position">position to add/insert to</param>
    /// <param name="item">existing dependent view model</param>
    public void InsertItemsInDashBoardItems( int position, SelectedDashBoardItemViewModel item )
    {
      // The same Uuid duplicate rule as AddItemsInDashBoardItems applies before inserting.
      if( _dashBoardItems.Any( i => i.Uuid == item.Uuid ) )
      {
        return;
      }
      item.SetParentViewModel( this );
      // Inserts at the given index. Separator flags are not updated until DashBoardItemsChanged is
      // called.
      _dashBoardItems.Insert( position, item );
    }

    /// <summary>
    /// Remove a dependent view model
    /// </summary>
    /// <param name="item">dependent view model to remove</param>
    public void RemoveItemFromDashBoardItems( SelectedDashBoardItemViewModel item )
    {
      // Removes the given item. The remaining items keep their separator flags until
      // DashBoardItemsChanged runs again.
      _dashBoardItems.Remove( item );
    }

    /// <summary>
    /// Marks at most one child as a separator: the first non-KPI item, and only when it is not also
    /// the first item. For example, KPI, KPI, chart, chart marks the third item; chart, KPI marks
    /// none; an all-KPI or empty list marks none.
    /// </summary>
    public void DashBoardItemsChanged()
    {
      // Clears every flag first, so an item that was the separator in a previous order is reset.
      foreach( var item in _dashBoardItems )
      {
        item.IsSeparator = false;
      }

      var firstNonKpi = _dashBoardItems.FirstOrDefault( x => !x.IsKPI );

      // Compares by reference with the list's first element. When the first non-KPI item leads the
      // list, no separator is needed because nothing precedes it.
      if( firstNonKpi != null && _dashBoardItems.FirstOrDefault() != firstNonKpi )
      {
        firstNonKpi.IsSeparator = true;
      }
    }
  }
}
