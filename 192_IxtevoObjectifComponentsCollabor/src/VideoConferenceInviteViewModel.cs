/*
 * Models an invitation to a video conference: the creator's name and id, the conference name, and
 * whether camera and microphone are on. CreaterName, ConferenceName and the two flags are
 * validated and change-notifying. The optional-parameter constructor seeds the flags and the fixed
 * IsInvitee and FromServer values; the view data exchange moves only the creator name and the two
 * flags. ServerEndpoint, ConferenceId and ChatId are plain public fields that callers fill in.
 * SendClientHasDeclined reports a declined invite through the service operation named by the
 * constants, passing CreaterId.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections;
#region CodeGenerator Imports and Methods

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(VideoConferenceInviteViewData))] 
  public class VideoConferenceInviteViewModel : ValidatingViewModel
  {
    #region Variables

    private string _createrName;
    private string _conferenceName;
    private bool _isCameraEnabled;
    private bool _isMicrophoneEnabled;

    #endregion Variables

    #region Local Variables

    /// <summary>
    /// Plain public fields, not properties: assigning them raises no change event, runs no
    /// validation and is not part of the view data copy.
    /// </summary>
    public string ServerEndpoint;
    public string ConferenceId;
    public string ChatId;
    /// <summary>
    /// Service and operation identifiers handed to ViewModelService.ExecuteOperation by
    /// SendClientHasDeclined.
    /// </summary>
    private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
    private const string DeclinedOperationId = "SendUserHasDeclinedInvite";

    #endregion

    #region Properties

    public string CreaterName
    {
      get
      {
        return _createrName;
      }
      set
      {
        if (_createrName != value)
        {
          var oldValue = _createrName;
          _createrName = value;
          Validate();
          FirePropertyChanged("CreaterName");
        }
      }
    }

    /// <summary>
    /// Auto-property with no notification. Its validator runs in Validate, but it is absent from
    /// the view data, so it is set directly before SendClientHasDeclined sends it.
    /// </summary>
    public string CreaterId
    {
      get;
      set;
    }

    public string ConferenceName
    {
      get
      {
        return _conferenceName;
      }
      set
      {
        if (_conferenceName != value)
        {
          var oldValue = _conferenceName;
          _conferenceName = value;
          Validate();
          FirePropertyChanged("ConferenceName");
        }
      }
    }

    #endregion Properties
    #region Constructors
    #region Generated

    /// <summary>
    /// A plain new VideoConferenceInviteViewModel() binds here rather than to the
    /// optional-parameter overload, because C# prefers the candidate that needs no default
    /// arguments. Both flags therefore start false here, as do IsInvitee and FromServer.
    /// </summary>
    public VideoConferenceInviteViewModel()
    {
    }
    #endregion

    #region Non-Generated

    /// <summary>
    /// Sets the backing fields directly, so neither Validate nor a property change runs during
    /// construction. Camera and microphone start on unless told otherwise, as in the dialog that
    /// starts a conference.
    /// </summary>
    public VideoConferenceInviteViewModel(bool isCameraEnabled = true, bool isMicrophoneEnabled = true, bool isInvitee = false, bool fromServer = false)
    {
      _isCameraEnabled = isCameraEnabled;
      _isMicrophoneEnabled = isMicrophoneEnabled;
      IsInvitee = isInvitee;
      FromServer = fromServer;
    }

    /// <summary>
    /// True when the invite is shown to the invited user, not to its creator.
    /// </summary>
    public bool IsInvitee { get; }

    /// <summary>
    /// True when the invite was pushed by the server.
    /// </summary>
    public bool FromServer { get; }

    #endregion

    #endregion Constructors
    #region Methods
    #region PublicAPI

    #endregion

    #region Generated
    /// <summary>
    /// Runs the five per-property validators in a fixed order, each with a null message.
    /// </summary>
    protected override void Validate()
  {
        ValidateCreaterName();
        ValidateIsCameraEnabled();
        ValidateIsMicrophoneEnabled();
        ValidateConferenceName();
        ValidateCreaterId();
  }

    private void ValidateCreaterName()
    {
      string errorMessage = null;
      SetValidationError("CreaterName", errorMessage);
    }

    /// <summary>
    /// The flags go through their setters, so each differing value validates and notifies. For
    /// example, view data with the camera off, loaded into an instance built by the
    /// optional-parameter constructor with its defaults, raises one IsCameraEnabled event.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var videoConferenceInviteViewData = (VideoConferenceInviteViewData)viewData;
      CreaterName = videoConferenceInviteViewData.CreaterName;
      IsCameraEnabled = videoConferenceInviteViewData.IsCameraEnabled;
      IsMicrophoneEnabled = videoConferenceInviteViewData.IsMicrophoneEnabled;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var videoConferenceInviteViewData = (VideoConferenceInviteViewData)viewData;
      videoConferenceInviteViewData.CreaterName = CreaterName;
      videoConferenceInviteViewData.IsCameraEnabled = IsCameraEnabled;
      videoConferenceInviteViewData.IsMicrophoneEnabled = IsMicrophoneEnabled;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    #endregion

    #region Non-Generated

    /// <summary>
    /// Puts CreaterId into a new ResultViewModel initialized with InitNew(null). It then runs the
    /// decline operation for the active database user, converted with ToViewModel, with an empty
    /// list of further view models; the remaining arguments are false and null.
    /// </summary>
    public void SendClientHasDeclined()
    {
      var viewModel = new ResultViewModel();
      viewModel.InitNew(null);
      viewModel.StringResult = CreaterId;
      ViewModelService.ExecuteOperation(ModelServiceId, DeclinedOperationId, ApplicationService.ActiveDatabaseUser.ToViewModel(), viewModel, new List<ViewModel>(), false, null);
    }

    #endregion

    #endregion Methods
    #region ObservableProperties
    public bool IsCameraEnabled
    {
      get
      {
        return _isCameraEnabled;
      }
      set
      {
        // Equal values are ignored, so this fires only on a real change of the flag.
        if (_isCameraEnabled != value)
        {
          var oldValue = _isCameraEnabled;
          _isCameraEnabled = value;
          Validate();
          FirePropertyChanged("IsCameraEnabled");
        }
      }
    }

    public bool IsMicrophoneEnabled
    {
      get
      {
        return _isMicrophoneEnabled;
      }
      set
      {
        if (_isMicrophoneEnabled != value)
        {
          var oldValue = _isMicrophoneEnabled;
          _isMicrophoneEnabled = value;
          Validate();
          FirePropertyChanged("IsMicrophoneEnabled");
        }
      }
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

    private void ValidateConferenceName()
    {
      string errorMessage = null;
      SetValidationError("ConferenceName", errorMessage);
    }

    private void ValidateCreaterId()
    {
      string errorMessage = null;
      SetValidationError("CreaterId", errorMessage);
    }
    #endregion
  }
}
