/*
 * Holds one conference's client-side state. Name, id, server endpoint and chat id are validated,
 * change-notifying properties. Plain flags cover camera, microphone, output, screen sharing,
 * creator role and connection, and a child list holds the conference users. CopyFromViewData
 * routes each scalar through its setter and then fills the user list, and CopyToViewData writes
 * them back out. Every notifying setter reruns the full Validate pass before raising its change
 * event. ConnectionString combines the endpoint, ids, active user, messenger connection id and
 * flags into one query string.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using System.Collections.ObjectModel;
using System.Collections;
#region CodeGenerator Imports and Methods

using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(ConferenceViewData))] 
  public class ConferenceViewModel : ValidatingViewModel
  {
    #region Variables

    /// <summary>
    /// Backing fields for the four notifying string properties; assigning them directly skips both
    /// Validate and the change event.
    /// </summary>
    private string _name;
    private string _conferenceId;
    private string _serverEndpoint;
    private string _chatId;

    #endregion Variables

    #region Properties

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // String inequality is an ordinal value comparison, so re-assigning an equal value does
        // nothing: no validation and no event. This includes null over null.
        if (_name != value)
        {
          var oldValue = _name;
          _name = value;
          // Validate runs before FirePropertyChanged, so listeners reacting to the event already
          // see the state left by the validation pass.
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    public string ConferenceId
    {
      get
      {
        return _conferenceId;
      }
      set
      {
        if (_conferenceId != value)
        {
          var oldValue = _conferenceId;
          _conferenceId = value;
          Validate();
          FirePropertyChanged("ConferenceId");
        }
      }
    }

    public string ServerEndpoint
    {
      get
      {
        return _serverEndpoint;
      }
      set
      {
        if (_serverEndpoint != value)
        {
          var oldValue = _serverEndpoint;
          _serverEndpoint = value;
          Validate();
          FirePropertyChanged("ServerEndpoint");
        }
      }
    }

    /// <summary>
    /// The flags from here to HasConnected are auto-properties: setting them neither validates nor
    /// raises a change event. CopyFromViewData and CopyToViewData skip them, so they live only in
    /// this instance; ConnectionString reads five of them.
    /// </summary>
    public bool IsDummy
    {
      get;
      set;
    }

    public bool IsScreenSharing
    {
      get;
      set;
    }

    public bool IsCameraEnabled
    {
      get;
      set;
    }

    public bool IsMicrophoneEnabled
    {
      get;
      set;
    }

    public bool IsOutputDisabled
    {
      get;
      set;
    }

    public bool IsCreater
    {
      get;
      set;
    }

    public bool HasConnected
    {
      get;
      set;
    }

    #endregion Properties

    #region ChildrenProperties

    /// <summary>
    /// Read-only view over _conferenceUsers for binding. It is created once in the constructor and
    /// reflects every add and remove made through the private collection.
    /// </summary>
    public ReadOnlyObservableCollection<ConferenceUserViewModel> ConferenceUsers
    { get; private set; }

    private readonly ViewModelCollection<ConferenceUserViewModel> _conferenceUsers =
    new ViewModelCollection<ConferenceUserViewModel>();

    /// <summary>
    /// Creates a user child and appends it. With localInitialization true, the child is built here
    /// and initialized as new under this conference's EntityId, with this as parent. Otherwise
    /// ViewModelService creates it with this, 0 and null as arguments. Either way it ends up in
    /// _conferenceUsers and so in ConferenceUsers.
    /// </summary>
    public ConferenceUserViewModel CreateItemInConferenceUsers(bool localInitialization)
    {
      ConferenceUserViewModel conferenceUserViewModel;
      if (localInitialization)
      {
        conferenceUserViewModel = new ConferenceUserViewModel();
        conferenceUserViewModel.InitNew(EntityId, this);
      }
      else
      {
        conferenceUserViewModel = ViewModelService.InitViewModel<ConferenceUserViewModel>(this, 0, null);
      }
      _conferenceUsers.Add(this, conferenceUserViewModel);
      return conferenceUserViewModel;
    }

    public void RemoveItemFromConferenceUsers(ConferenceUserViewModel item)
    {
      _conferenceUsers.Remove(item);
    }

    #endregion ChildrenProperties
    #region Constructors
    #region Generated

    /// <summary>
    /// ReadOnlyObservableCollection wraps rather than copies, so this single wrapper stays in step
    /// with _conferenceUsers for the object's lifetime.
    /// </summary>
    public ConferenceViewModel()
    {
      ConferenceUsers = new ReadOnlyObservableCollection<ConferenceUserViewModel>(_conferenceUsers);
    }
    #endregion

    #region Non-Generated

    #endregion

    #endregion Constructors
    #region Methods
    #region PublicAPI

    #endregion

    #region Generated
    /// <summary>
    /// Runs every per-property validator in a fixed order, each passing a null message for its
    /// property name. This includes the validators for the plain flags, whose setters never call
    /// Validate.
    /// </summary>
    protected override void Validate()
  {
        ValidateName();
        ValidateConferenceId();
        ValidateServerEndpoint();
        ValidateConferenceUsers();
        ValidateChatId();
        ValidateIsCameraEnabled();
        ValidateIsMicrophoneEnabled();
        ValidateIsCreater();
        ValidateHasConnected();
        ValidateIsDummy();
        ValidateIsScreenSharing();
        ValidateIsOutputDisabled();
  }

    private void ValidateName()
    {
      string errorMessage = null;
      SetValidationError("Name", errorMessage);
    }

    private void ValidateConferenceId()
    {
      string errorMessage = null;
      SetValidationError("ConferenceId", errorMessage);
    }

    private void ValidateServerEndpoint()
    {
      string errorMessage = null;
      SetValidationError("ServerEndpoint", errorMessage);
    }

    private void ValidateConferenceUsers()
    {
      string errorMessage = null;
      SetValidationError("ConferenceUsers", errorMessage);
    }

    /// <summary>
    /// Base children come first, then each conference user in list order.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.AddRange(_conferenceUsers.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Children arriving under the name ConferenceUsers go into the user list through the
    /// single-argument Add; any other name goes to the base class. The parent link is set
    /// afterwards in both cases.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ConferenceUsers")
      {
        _conferenceUsers.Add((ConferenceUserViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }      
      
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Scalars go through their setters, so each value that differs from the current one triggers a
    /// full Validate pass and a change event. For example, loading view data whose four strings all
    /// differ runs Validate four times before the user list is filled through
    /// CopyFromViewDataCollection.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var conferenceViewData = (ConferenceViewData)viewData;
      Name = conferenceViewData.Name;
      ConferenceId = conferenceViewData.ConferenceId;
      ServerEndpoint = conferenceViewData.ServerEndpoint;
      ChatId = conferenceViewData.ChatId;
      _conferenceUsers.CopyFromViewDataCollection(this, conferenceViewData.ConferenceUsers);
    }

    /// <summary>
    /// The users are written back as the collection returned by GetViewDataCollection; the flags
    /// have no counterpart here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var conferenceViewData = (ConferenceViewData)viewData;
      conferenceViewData.Name = Name;
      conferenceViewData.ConferenceId = ConferenceId;
      conferenceViewData.ServerEndpoint = ServerEndpoint;
      conferenceViewData.ChatId = ChatId;
      conferenceViewData.ConferenceUsers = _conferenceUsers.GetViewDataCollection<ConferenceUserViewData>();
    }

    #endregion

    #region Non-Generated
    /// <summary>
    /// Built anew on every read from the current fields and services. Messenger is null when
    /// ApplicationService.Messenger is not a MessengerViewModel. A missing user or messenger yields
    /// empty segments, since C# concatenation treats null as empty: with endpoint E, conference id
    /// 7 and no active user, the string starts E?conferenceid=7&amp;name=&amp;databaseuserid=&amp;.
    /// Booleans format as True or False, e.g. &amp;iscameraenabled=True.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        IActiveDatabaseUser user = ApplicationService.ActiveDatabaseUser;
        MessengerViewModel messenger = ApplicationService.Messenger as MessengerViewModel;
        return _serverEndpoint + "?conferenceid=" + _conferenceId + "&name=" + user?.FullName + "&databaseuserid=" +
               user?.EntityId?.Id + "&signalrconnectionid=" + messenger?.ConnectionId +
               string.Format("&iscameraenabled={0}", IsCameraEnabled) +
               string.Format("&ismicrophoneenabled={0}", IsMicrophoneEnabled) +
               string.Format("&isoutputdisabled={0}", IsOutputDisabled) +
               string.Format("&iscreater={0}", IsCreater) 
               + string.Format("&isscreensharing={0}", IsScreenSharing);
      }
    }

    /// <summary>
    /// Yields this conference's own EntityId, or nothing while it is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    #endregion

    #endregion Methods
    #region ObservableProperties
    /// <summary>
    /// Follows the same pattern as the other strings: ignore equal values, validate, then notify.
    /// </summary>
    public string ChatId
    {
      get
      {
        return _chatId;
      }
      set
      {
        if (_chatId != value)
        {
          var oldValue = _chatId;
          _chatId = value;
          Validate();
          FirePropertyChanged("ChatId");
        }
      }
    }

    private void ValidateChatId()
    {
      string errorMessage = null;
      SetValidationError("ChatId", errorMessage);
    }

    private void ValidateIsCameraEnabled()
    {
      string errorMessage = null;
      SetValidationError("IsCameraEnabled", errorMessage);
    }

    private void ValidateIsMicrophoneEnabled()
    {
      string errorMessage = null;
      SetValidationError("IsMicrophoneEnabled", errorMessage);
    }

    private void ValidateIsCreater()
    {
      string errorMessage = null;
      SetValidationError("IsCreater", errorMessage);
    }

    private void ValidateHasConnected()
    {
      string errorMessage = null;
      SetValidationError("HasConnected", errorMessage);
    }

    private void ValidateIsDummy()
    {
      string errorMessage = null;
      SetValidationError("IsDummy", errorMessage);
    }

    private void ValidateIsScreenSharing()
    {
      string errorMessage = null;
      SetValidationError("IsScreenSharing", errorMessage);
    }

    private void ValidateIsOutputDisabled()
    {
      string errorMessage = null;
      SetValidationError("IsOutputDisabled", errorMessage);
    }
    #endregion
  }
}
