using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Drawing;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region UserStoryBoardRealizeRequirementViewModel
	/// <summary>
	/// The view model representing a requirement in the user story board realize requirement view.
	/// </summary>
	[ViewModel(typeof(UserStoryBoardRealizeRequirementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class UserStoryBoardRealizeRequirementViewModel : ValidatingViewModel
	{
		#region RelativeWorkload
			private double _relativeWorkload;

			/// <summary>
			/// Gets or sets the relative workload.
			/// </summary>
			public double RelativeWorkload
			{
				get
				{
					return _relativeWorkload;
				}
				set
				{
					if (_relativeWorkload != value)
					{
						_relativeWorkload = value;
						Validate();
						FirePropertyChanged(nameof(RelativeWorkload));
					}
				}
			}

			private void ValidateRelativeWorkload()
			{
				string validationError = null;
				SetValidationError(nameof(RelativeWorkload), validationError);
			}
		#endregion RelativeWorkload
		#region RequirementIdentifier
			private string _requirementIdentifier;

			/// <summary>
			/// Gets the requirement identifier.
			/// </summary>
			public string RequirementIdentifier
			{
				get
				{
					return _requirementIdentifier;
				}
				internal set
				{
					if (_requirementIdentifier != value)
					{
						_requirementIdentifier = value;
						FirePropertyChanged(nameof(RequirementIdentifier));
					}
				}
			}

			private void ValidateRequirementIdentifier()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementIdentifier), validationError);
			}
		#endregion RequirementIdentifier
		#region RequirementPlannedWorkload
			private long _requirementPlannedWorkload;

			/// <summary>
			/// Gets or sets the planned workload.
			/// </summary>
			public long RequirementPlannedWorkload
			{
				get
				{
					return _requirementPlannedWorkload;
				}
				set
				{
					if (_requirementPlannedWorkload != value)
					{
						_requirementPlannedWorkload = value;
						Validate();
						FirePropertyChanged(nameof(RequirementPlannedWorkload));
					}
				}
			}

			private void ValidateRequirementPlannedWorkload()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementPlannedWorkload), validationError);
			}
		#endregion RequirementPlannedWorkload
		#region RequirementId
			private EntityId _requirementId;

			/// <summary>
			/// Gets or sets the identifier.
			/// </summary>
			public EntityId RequirementId
			{
				get
				{
					return _requirementId;
				}
				set
				{
					var __oldValue = _requirementId;
					_requirementId = value;
					Validate();
					if ((__oldValue == null && _requirementId != null) || (__oldValue != null && !__oldValue.EqualsIgnoreVersion(_requirementId)))
						FirePropertyChanged(nameof(RequirementId));
				}
			}

			private void ValidateRequirementId()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementId), validationError);
			}
		#endregion RequirementId
		#region RequirementName
			private string _requirementName;

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			public string RequirementName
			{
				get
				{
					return _requirementName;
				}
				set
				{
					if (_requirementName != value)
					{
						_requirementName = value;
						Validate();
						FirePropertyChanged(nameof(RequirementName));
					}
				}
			}

			private void ValidateRequirementName()
			{
				var isValid = !string.IsNullOrEmpty(_requirementName);

				string validationError = null;
				if (!isValid)
					validationError = "<RequirementName> must not be null.";
				SetValidationError(nameof(RequirementName), validationError);
			}
		#endregion RequirementName
		#region RequirementStereoTypeName
			private string _requirementStereoTypeName;

			/// <summary>
			/// Gets the requirement stereo type name.
			/// </summary>
			public string RequirementStereoTypeName
			{
				get
				{
					return _requirementStereoTypeName;
				}
				internal set
				{
					if (_requirementStereoTypeName != value)
					{
						_requirementStereoTypeName = value;
						FirePropertyChanged(nameof(RequirementStereoTypeName));
					}
				}
			}

			private void ValidateRequirementStereoTypeName()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementStereoTypeName), validationError);
			}
		#endregion RequirementStereoTypeName
		#region RequirementCurrentStateIcon
			private byte[] _requirementCurrentStateIcon;

			/// <summary>
			/// Gets the requirement current state icon.
			/// </summary>
			public byte[] RequirementCurrentStateIcon
			{
				get
				{
					return _requirementCurrentStateIcon;
				}
				internal set
				{
					if (_requirementCurrentStateIcon != value)
					{
						_requirementCurrentStateIcon = value;
						FirePropertyChanged(nameof(RequirementCurrentStateIcon));
					}
				}
			}

			private void ValidateRequirementCurrentStateIcon()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementCurrentStateIcon), validationError);
			}
		#endregion RequirementCurrentStateIcon
		#region RequirementCurrentStateName
			private string _requirementCurrentStateName;

			/// <summary>
			/// Gets the requirement current state name.
			/// </summary>
			public string RequirementCurrentStateName
			{
				get
				{
					return _requirementCurrentStateName;
				}
				internal set
				{
					if (_requirementCurrentStateName != value)
					{
						_requirementCurrentStateName = value;
						FirePropertyChanged(nameof(RequirementCurrentStateName));
					}
				}
			}

			private void ValidateRequirementCurrentStateName()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementCurrentStateName), validationError);
			}
		#endregion RequirementCurrentStateName
		#region RequirementStereoTypeId
			private EntityId _requirementStereoTypeId;

			/// <summary>
			/// Gets or sets the requirement stereo type identifier.
			/// </summary>
			public EntityId RequirementStereoTypeId
			{
				get
				{
					return _requirementStereoTypeId;
				}
				set
				{
					var __oldValue = _requirementStereoTypeId;
					_requirementStereoTypeId = value;
					Validate();
					if ((__oldValue == null && _requirementStereoTypeId != null) || (__oldValue != null && !__oldValue.EqualsIgnoreVersion(_requirementStereoTypeId)))
						FirePropertyChanged(nameof(RequirementStereoTypeId));
				}
			}

			private void ValidateRequirementStereoTypeId()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementStereoTypeId), validationError);
			}
		#endregion RequirementStereoTypeId
		#region RequirementCurrentStateId
			private EntityId _requirementCurrentStateId;

			/// <summary>
			/// Gets or sets the requirement current state identifier.
			/// </summary>
			public EntityId RequirementCurrentStateId
			{
				get
				{
					return _requirementCurrentStateId;
				}
				set
				{
					var __oldValue = _requirementCurrentStateId;
					_requirementCurrentStateId = value;
					Validate();
					if ((__oldValue == null && _requirementCurrentStateId != null) || (__oldValue != null && !__oldValue.EqualsIgnoreVersion(_requirementCurrentStateId)))
						FirePropertyChanged(nameof(RequirementCurrentStateId));
				}
			}

			private void ValidateRequirementCurrentStateId()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementCurrentStateId), validationError);
			}
		#endregion RequirementCurrentStateId

		#region Member functions

			/// <summary>
			/// Validates the view model.
			/// </summary>
			protected override void Validate()
			{
				ValidateRelativeWorkload();
				ValidateRequirementIdentifier();
				ValidateRequirementPlannedWorkload();
				ValidateRequirementId();
				ValidateRequirementName();
				ValidateRequirementStereoTypeName();
				ValidateRequirementCurrentStateIcon();
				ValidateRequirementCurrentStateName();
				ValidateRequirementStereoTypeId();
				ValidateRequirementCurrentStateId();
				ValidateRequirementCurrentStatePosition();
				ValidateStereoTypeHierarchy();
				ValidateAssociatedProjectUsers();
				ValidateRequirementElementAccessKind();
				ValidateDominantColor();
			}
			
			/// <summary>
			/// Copies the contents from the specified view data to this view model.
			/// </summary>
			/// <param name="viewData">The view data to copy contents from.</param>
			protected override void CopyFromViewData(ViewData viewData)
			{
				var castedViewData = (UserStoryBoardRealizeRequirementViewData)viewData;
				RelativeWorkload = castedViewData.RelativeWorkload;
				RequirementIdentifier = castedViewData.RequirementIdentifier;
				RequirementPlannedWorkload = castedViewData.RequirementPlannedWorkload;
				RequirementId = castedViewData.RequirementId;
				RequirementName = castedViewData.RequirementName;
				RequirementStereoTypeName = castedViewData.RequirementStereoTypeName;
				RequirementCurrentStateIcon = castedViewData.RequirementCurrentStateIcon;
				RequirementCurrentStateName = castedViewData.RequirementCurrentStateName;
				RequirementStereoTypeId = castedViewData.RequirementStereoTypeId;
				RequirementCurrentStateId = castedViewData.RequirementCurrentStateId;
				RequirementCurrentStatePosition = castedViewData.RequirementCurrentStatePosition;
				StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
				RequirementElementAccessKind = castedViewData.RequirementElementAccessKind;
				_associatedProjectUsers.CopyFromViewDataCollection(this, castedViewData.AssociatedProjectUsers);
				this.DominantColor = ImageService.GetDominantColorBitwise(RequirementCurrentStateIcon);
			}

			/// <summary>
			/// Copies the contents from this view model to the specified view data.
			/// </summary>
			/// <param name="viewData">The view data to copy contents to.</param>
			protected override void CopyToViewData(ViewData viewData)
			{
				var castedViewData = (UserStoryBoardRealizeRequirementViewData)viewData;
				castedViewData.RelativeWorkload = RelativeWorkload;
				castedViewData.RequirementPlannedWorkload = RequirementPlannedWorkload;
				castedViewData.RequirementId = RequirementId;
				castedViewData.RequirementName = RequirementName;
				castedViewData.RequirementStereoTypeId = RequirementStereoTypeId;
				castedViewData.RequirementCurrentStateId = RequirementCurrentStateId;
				castedViewData.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<UserStoryBoardAssociatedProjectUserViewData>();
			}
			
			/// <summary>
			/// Gets the identifiers of all entities observed by this instance based on its current content.
			/// </summary>
			/// <returns>The identifiers of all observed entities.</returns>
			protected override IEnumerable<EntityId> GetObservedEntityIds()
			{
				if (EntityId != null)
					yield return EntityId;
				if (RequirementId != null)
					yield return RequirementId;
				if (RequirementStereoTypeId != null)
					yield return RequirementStereoTypeId;
				if (RequirementCurrentStateId != null)
					yield return RequirementCurrentStateId;
			}
		#endregion Member functions

		/// <summary>
		/// Initializes a new instance of the <see cref="UserStoryBoardRealizeRequirementViewModel"/> class.
		/// </summary>
		public UserStoryBoardRealizeRequirementViewModel()
		{
			// Initialize collection-valued properties.
			AssociatedProjectUsers = new ReadOnlyObservableCollection<UserStoryBoardAssociatedProjectUserViewModel>(_associatedProjectUsers);

			// Initialize observation of contained projected properties.
			_associatedProjectUsers.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged(nameof(AssociatedProjectUsersFormatted));
			};
			
			_associatedProjectUsers.Observe(this, (sender, e) =>
			{
				FirePropertyChanged(nameof(AssociatedProjectUsersFormatted));
			}, nameof(UserStoryBoardAssociatedProjectUserViewModel.DatabaseUserFullName));

			_associatedProjectUsers.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged(nameof(DisplayedAssociatedProjectUsers));
			};
			
			_associatedProjectUsers.Observe(this, (sender, e) =>
			{
				FirePropertyChanged(nameof(DisplayedAssociatedProjectUsers));
			}, nameof(UserStoryBoardAssociatedProjectUserViewModel.DatabaseUserFullName));

			_associatedProjectUsers.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged(nameof(HasTooManyProjectUsersToDisplay));
			};

			_associatedProjectUsers.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged(nameof(IsCurrentUserAssociated));
			};

			_associatedProjectUsers.CollectionChanged += (sender, e) =>
			{
				RefreshKanbanBoard();
			};
			
			
			// Initialize observation of child collection-valued properties.
			ObserveChildren(_associatedProjectUsers);
		}

		private readonly ViewModelCollection<UserStoryBoardAssociatedProjectUserViewModel> _associatedProjectUsers = new ViewModelCollection<UserStoryBoardAssociatedProjectUserViewModel>();

		private void RefreshKanbanBoard()
		{
			if (ParentViewModel is KanbanBoardPaneModel kanbanParentViewModel)
			{
				kanbanParentViewModel.OnRequirementChanged();
			}
		}
		#region RequirementCurrentStatePosition
			private long _requirementCurrentStatePosition;

			/// <summary>
			/// Gets the requirement current state position.
			/// </summary>
			public long RequirementCurrentStatePosition
			{
				get
				{
					return _requirementCurrentStatePosition;
				}
				internal set
				{
					if (_requirementCurrentStatePosition != value)
					{
						_requirementCurrentStatePosition = value;
						FirePropertyChanged(nameof(RequirementCurrentStatePosition));
					}
				}
			}

			private void ValidateRequirementCurrentStatePosition()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementCurrentStatePosition), validationError);
			}
		#endregion RequirementCurrentStatePosition
		#region StereoTypeHierarchy
			private string _stereoTypeHierarchy;

			/// <summary>
			/// Gets or sets the stereo type name combined with all the parents stereotype names
			/// </summary>
			public string StereoTypeHierarchy
			{
				get
				{
					return _stereoTypeHierarchy;
				}
				set
				{
					if (_stereoTypeHierarchy != value)
					{
						_stereoTypeHierarchy = value;
						Validate();
						FirePropertyChanged(nameof(StereoTypeHierarchy));
					}
				}
			}

			private void ValidateStereoTypeHierarchy()
			{
				string validationError = null;
				SetValidationError(nameof(StereoTypeHierarchy), validationError);
			}
		#endregion StereoTypeHierarchy

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return this.RequirementId;
		}

		/// <summary>
		/// Gets associatedProjectUsers as a formatted, comma-separated list of users.
		/// </summary>
		public string AssociatedProjectUsersFormatted => string.Join(", ", from user in _associatedProjectUsers
		                                                                   select user.DatabaseUserFullName into u
		                                                                   orderby u select u);

		/// <summary>
		/// Gets the associated project user view models of this requirement.
		/// </summary>
		public ReadOnlyObservableCollection<UserStoryBoardAssociatedProjectUserViewModel> AssociatedProjectUsers { get; private set; }

		/// <summary>
		/// Gets the displayed associated project user view models of this requirement, based on <see cref="HasTooManyProjectUsersToDisplay"/>.
		/// </summary>
		public ReadOnlyObservableCollection<UserStoryBoardAssociatedProjectUserViewModel> DisplayedAssociatedProjectUsers
		{
			get
			{
				var displayedItems = HasTooManyProjectUsersToDisplay ? 7 : 8;
				return new ReadOnlyObservableCollection<UserStoryBoardAssociatedProjectUserViewModel>(
					new ObservableCollection<UserStoryBoardAssociatedProjectUserViewModel>(AssociatedProjectUsers.OrderByDescending(u => u.IsCurrentUserAssociated)
						.ThenBy(u => u.DataBaseUserTrimmedNamed).Take(displayedItems)));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has too many project users to display.
		/// </summary>
		public bool HasTooManyProjectUsersToDisplay => AssociatedProjectUsers.Count > 8;

		/// <summary>
		/// Gets a value indicating whether the current user is associated.
		/// </summary>
		public bool IsCurrentUserAssociated => AssociatedProjectUsers.Where(pu => pu != null).Any(user => user.IsCurrentUserAssociated);

		/// <summary>
		/// Creates and adds a new element to the associated project user view model collection in this view model. 
		/// </summary>
		/// <param name="localInitialization">A value indicating whether this view model should be initialized locally (true) or by a server call (false).</param>
		/// <returns>The created view model.</returns>
		public UserStoryBoardAssociatedProjectUserViewModel CreateItemInAssociatedProjectUsers(bool localInitialization)
		{
			UserStoryBoardAssociatedProjectUserViewModel result;
			if (localInitialization)
			{
				result = new UserStoryBoardAssociatedProjectUserViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<UserStoryBoardAssociatedProjectUserViewModel>(this, 0);
			}
			_associatedProjectUsers.Add(this, result);
			return result;
		}

		/// <summary>
		/// Removes the specified view model from the associated project user view model collection in this view model.
		/// </summary>
		/// <param name="item">The view model to remove.</param>
		public void RemoveItemFromAssociatedProjectUsers(UserStoryBoardAssociatedProjectUserViewModel item)
		{
			_associatedProjectUsers.Remove(item);
		}
		private void ValidateAssociatedProjectUsers()
		{
			string validationError = null;
			SetValidationError(nameof(AssociatedProjectUsers), validationError);
		}
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_associatedProjectUsers.Cast<ViewModel>());
			return result;
		}
			
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(AssociatedProjectUsers))
				_associatedProjectUsers.Add((UserStoryBoardAssociatedProjectUserViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		///  Gets a value indicating the current state context entity's identifier.
		/// </summary>
		public EntityId CurrentStateContextEntityId => RequirementId;
		#region RequirementElementAccessKind
			private AccessKind _requirementElementAccessKind;

			/// <summary>
			/// Gets or sets the requirement element <see cref="AccessKind"/>.
			/// </summary>
			public AccessKind RequirementElementAccessKind
			{
				get
				{
					return _requirementElementAccessKind;
				}
				set
				{
					if (_requirementElementAccessKind != value)
					{
						_requirementElementAccessKind = value;
						FirePropertyChanged(nameof(RequirementHasWriteAccessKind));
						Validate();
						FirePropertyChanged(nameof(RequirementElementAccessKind));
					}
				}
			}

			private void ValidateRequirementElementAccessKind()
			{
				string validationError = null;
				SetValidationError(nameof(RequirementElementAccessKind), validationError);
			}
		#endregion RequirementElementAccessKind

		/// <summary>
		/// Gets a value indicating whether the requirement's access kind has write.
		/// </summary>
		public bool RequirementHasWriteAccessKind
		{
			get
			{
				var userStoryBoardPaneViewModel = TopMostViewModel as UserStoryBoardPaneModel;
				return (RequirementElementAccessKind == AccessKind.None || RequirementElementAccessKind.HasFlag(AccessKind.Write)) &&
				       (userStoryBoardPaneViewModel == null || !userStoryBoardPaneViewModel.IsReadOnly);
			}
		}

		public override bool HasChangeStateAccessKind => RequirementId != null && RequirementId.HasChangeStateAccessKind();

        #region Dominant color
        private System.Drawing.Color? _dominantColor;

        /// <summary>
        /// Gets or sets the dominant color.
        /// </summary>
        public System.Drawing.Color DominantColor
        {
            get
            {
                if (!this._dominantColor.HasValue)
                {
                    return System.Drawing.Color.White;
                }
                return this._dominantColor.Value;
            }
            set
            {
                if (this._dominantColor == value)
                {
                    return;
                }
                this._dominantColor = value;
                this.FirePropertyChanged(nameof(DominantColor));
            }
        }

        private void ValidateDominantColor()
        {
            string validationError = null;
            this.SetValidationError(nameof(DominantColor), validationError);
        }
        #endregion Dominant color
    }
	#endregion UserStoryBoardRealizeRequirementViewModel
}
