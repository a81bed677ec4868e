/*
 * Represents one value stream row with its texts, current state, optional project child and detail
 * content that is loaded on demand. CopyFromViewData fills these from the view data and clears the
 * content. It then either reloads the content or sets IsExpanded, depending on the
 * InitialContentLoaded flag of a ValueStreamsViewModel parent. The project is kept as a child view
 * model whose parent link points back here.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// Represents a value stream within the value streams view
	/// </summary>
	[ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic )]
	[ViewModel( typeof( BackstageViewDatas::ValueStreamsViewValueStreamViewData ) )]
	public partial class ValueStreamsViewValueStreamViewModel : ValidatingViewModel
	{
		private string _identifier;
		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if ( _identifier != value )
				{
					_identifier = value;
					Validate();
					FirePropertyChanged( "Identifier" );
				}
			}
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if ( _description != value )
				{
					_description = value;
					Validate();
					FirePropertyChanged( "Description" );
				}
			}
		}

		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ( _name != value )
				{
					_name = value;
                    // ValueStreamDisplayName is derived from Name, so it is announced as well.
                    FirePropertyChanged( nameof(ValueStreamDisplayName) );
					Validate();
					FirePropertyChanged( "Name" );
				}
			}
		}

		private ValueStreamProjectViewModel _valueStreamProject;
		public ValueStreamProjectViewModel ValueStreamProject
		{
			get
			{
				return _valueStreamProject;
			}
			set
			{
				// Compared by reference: a new project instance with the same data still counts as
				// a change and gets this as its parent.
				if ( !Object.ReferenceEquals( _valueStreamProject, value ) )
				{
					_valueStreamProject = value;
					if ( _valueStreamProject != null )
					{
						_valueStreamProject.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "ValueStreamProject" );
				}
			}
		}

		/// <summary>
		/// Validates the property values.
		/// </summary>
		protected override void Validate()
		{
			// None of the checks across the partial files sets a message, so Validate clears all
			// of these errors.
			ValidateIdentifier();
			ValidateDescription();
			ValidateName();
			ValidateValueStreamProject();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateCurrentStateId();
			ValidateStereoTypeHierarchy();
			ValidateContent();
			ValidateIsLoadingContent();
			ValidateIsExpanded();
			ValidateColor();
		}

		private void ValidateIdentifier()
		{
			string errorMessage = null;
			SetValidationError( "Identifier", errorMessage );
		}

		private void ValidateDescription()
		{
			string errorMessage = null;
			SetValidationError( "Description", errorMessage );
		}

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError( "Name", errorMessage );
		}

		private void ValidateValueStreamProject()
		{
			string errorMessage = null;
			SetValidationError( "ValueStreamProject", errorMessage );
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// The project field is added as it is to the base children.
			children.Add( _valueStreamProject );
			return children;
		}

		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			if ( propertyName == "ValueStreamProject" )
			{
				// Assigned to the field directly, so unlike the setter, no Validate or change
				// notification runs here.
				_valueStreamProject = (ValueStreamProjectViewModel)childViewModel;
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}
			childViewModel.SetParentViewModel( this );
		}

		protected override void CopyFromViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamsViewValueStreamViewData data = (BackstageViewDatas::ValueStreamsViewValueStreamViewData)viewData;

			this.Identifier = data.Identifier;
			this.Description = data.Description;
			this.Name = data.Name;
			this.CurrentStateIcon = data.CurrentStateIcon;
			this.CurrentStateName = data.CurrentStateName;
			this.CurrentStateId = data.CurrentStateId;
			this.StereoTypeHierarchy = data.StereoTypeHierarchy;
			// GetOrCreate receives this as the parent; without project data, the property is reset
			// to null.
			this.ValueStreamProject = data.ValueStreamProject != null ? ViewModelFactory.GetOrCreate<ValueStreamProjectViewModel>(this, data.ValueStreamProject) : null;
            // Content is cleared on every copy; it is loaded again only below or by a later
            // RefreshContent.
            this.Content = null;

            // These properties have no setters and depend on the values just copied, so they are
            // announced explicitly.
            this.FirePropertyChanged(nameof(IsExpanded));
            this.FirePropertyChanged(nameof(IsExpandable));
            this.FirePropertyChanged(nameof(IconStereoTypeHierarchy));
            this.FirePropertyChanged(nameof(ValueStreamDisplayName));

            var vsViewModel = ParentViewModel as ValueStreamsViewModel;
            if ( vsViewModel != null )
            {
                // After the parent's first refresh, each copied row reloads itself unless a load
                // is already running. Before that, the row is only expanded when the parent offers
                // detail items and a project exists. Example: a parent with no detail names gives
                // IsExpanded false.
                if ( vsViewModel.InitialContentLoaded && IsLoadingContent == false )
				{
					this.RefreshContent( forceReload: false );
				}
				else
				{
					this.IsExpanded = vsViewModel.AreDetailViewItemsAvailable && ValueStreamProject != null;
				}
			}
			
			FirePropertyChanged(nameof(Color));
			FirePropertyChanged(nameof(GenericCommands));
        }

		protected override void CopyToViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamsViewValueStreamViewData data = (BackstageViewDatas::ValueStreamsViewValueStreamViewData)viewData;
			data.Identifier = this.Identifier;
			data.Description = this.Description;
			data.Name = this.Name;
			data.CurrentStateIcon = this.CurrentStateIcon;
			data.CurrentStateName = this.CurrentStateName;
			data.CurrentStateId = this.CurrentStateId;
			// StereoTypeHierarchy is not written back; the project is converted to its own view
			// data.
			data.ValueStreamProject = ValueStreamProject != null ? ValueStreamProject.GetViewData<BackstageViewDatas::ValueStreamProjectViewData>() : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to two ids, this view model's own and the current state's, each only when
			// set.
			if ( this.EntityId != null )
			{
				yield return this.EntityId;
			}
			if ( this.CurrentStateId != null )
			{
				yield return this.CurrentStateId;
			}
		}
	}
}
