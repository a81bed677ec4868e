/*
 * Loads and holds the detail content shown for one value stream row, and derives display values
 * from its project. RefreshContent checks its guards, marks the row as loading and calls
 * LoadValueStreamContent, either on a background task in single user mode or inline otherwise. The
 * loaded view model lands in Content, whose setter takes the indicator color from it.
 * IsLoadingContent keeps a second refresh from starting while one is running.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	public partial class ValueStreamsViewValueStreamViewModel
	{
		private ViewModel _content;
		public ViewModel Content
		{
			get
			{
				return _content;
			}
			set
			{
				if ( !Object.ReferenceEquals( _content, value ) )
				{
					_content = value;

					// Color is only updated for content implementing
					// IValueStreamsDetailContentViewModel; other content and null keep the
					// previous color.
					IValueStreamsDetailContentViewModel detailContent = _content as IValueStreamsDetailContentViewModel;
					if ( detailContent != null )
					{
						Color = detailContent.IndicatorColor;
						// When the content gives no color and the selected detail item is not the
						// project detail item, a fixed color parsed from a hexadecimal literal is
						// used; for the project item, Color stays null.
						if ( Color == null )
						{
							string detailItemName = ( (ValueStreamsViewModel)ParentViewModel ).SelectedDetailViewItemName;
							Color = !detailItemName.EndsWith( "ValueStreamsViewProjectDetailViewItem" ) ? int.Parse("ffD5E2F2", System.Globalization.NumberStyles.HexNumber) : Color;
						}
					}

					Validate();
					FirePropertyChanged( "Content" );
				}
			}
		}

		/// <summary>
		/// The project's stereotype hierarchy takes precedence over the row's own.
		/// </summary>
		public string IconStereoTypeHierarchy
		{
			get
			{
				if ( ValueStreamProject != null )
				{
					return ValueStreamProject.StereoTypeHierarchy;
				}
				else
				{
					return StereoTypeHierarchy;
				}
			}
		}

		public string ValueStreamDisplayName
		{
			get
			{
				// Example: Name "A" with project name "B" gives "A (B)"; when the names match or
				// there is no project, only Name is shown.
				if ( ValueStreamProject != null && ValueStreamProject.Name != Name )
				{
					return string.Format( "{0} ({1})", Name, ValueStreamProject.Name );
				}
				else
				{
					return Name;
				}
			}
		}

		protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
		{
			// Yields the project's EntityId, or nothing without a project;
			// GetDevianceCommandContextEntityIds below does the same.
			if ( ValueStreamProject != null )
			{
				yield return ValueStreamProject.EntityId;
			}
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			if ( ValueStreamProject != null )
			{
				yield return ValueStreamProject.EntityId;
			}
		}

		private bool _isLoadingContent;
		public bool IsLoadingContent
		{
			get
			{
				return _isLoadingContent;
			}
			set
			{
				if ( _isLoadingContent != value )
				{
					_isLoadingContent = value;
					Validate();
					FirePropertyChanged( "IsLoadingContent" );
				}
			}
		}

		private bool _isExpanded;
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if ( _isExpanded != value )
				{
					_isExpanded = value;
					Validate();
					FirePropertyChanged( "IsExpanded" );
				}
			}
		}

		public bool IsExpandable
		{
			get
			{
				// Without a project the row is always expandable. With a project, loaded content
				// makes it expandable; otherwise the parent's AreDetailViewItemsAvailable decides,
				// and the result is false without a ValueStreamsViewModel parent.
				if ( this.ValueStreamProject == null )
				{
					return true;
				}
				if ( this.Content != null )
				{
					return true;
				}
				var vsViewModel = this.ParentViewModel as ValueStreamsViewModel;
				return vsViewModel != null ? vsViewModel.AreDetailViewItemsAvailable : false;
			}
		}

		/// <summary>
		/// Refreshes the Content of this <see cref="ValueStreamsViewValueStreamViewModel"/>.
		/// </summary>
		/// <param name="forceReload">Specifies whether content is force to reload.</param>
		public void RefreshContent( bool forceReload )
		{
			// A load already running blocks a new one, even a forced one.
			if ( IsLoadingContent )
			{
				return;
			}
			// Content is cleared before the remaining guards, so a refresh that returns early
			// still leaves the row empty.
			this.Content = null;

			if ( this.ValueStreamProject == null || !( ParentViewModel is ValueStreamsViewModel ) )
			{
				return;
			}

			string selectedDetailViewItemName = ( (ValueStreamsViewModel)this.ParentViewModel ).SelectedDetailViewItemName;
			
			if ( String.IsNullOrWhiteSpace( selectedDetailViewItemName ) )
			{
				return;
			}

			var isSingleUser = RiaServiceConnection.ClientKind == CoreComponent.CoreViewDatas.Enumerations.ClientKind.SingleUser;
			// Outside single user mode only a forced refresh loads; in single user mode,
			// forceReload makes no difference.
			if ( !forceReload && !isSingleUser )
			{
				return;
			}
			
			IsLoadingContent = true;
			if ( isSingleUser )
			{
				var beginExecute = System.Threading.Tasks.Task.Factory.StartNew( () =>
				{
					LoadValueStreamContent(selectedDetailViewItemName);
				} );

				// The continuation clears the loading flag whether the task succeeded or failed,
				// and passes each inner exception to ErrorProvider.
				beginExecute.ContinueWith( (a) =>
					{
						IsLoadingContent = false;

						if ( beginExecute.IsFaulted && beginExecute.Exception != null )
						{
							foreach ( var ex in beginExecute.Exception.InnerExceptions )
							{
								ErrorProvider.Instance.AddError( ex );
							}
						}
					} );
			}
			else
			{
				try
				{
					// The inline path reports the exception the same way and resets the flag in
					// finally.
					LoadValueStreamContent(selectedDetailViewItemName);
				}
				catch ( Exception ex )
				{
					ErrorProvider.Instance.AddError( ex );
				}
				finally
				{
					IsLoadingContent = false;
				}
			}
		}

		private void LoadValueStreamContent( string selectedDetailViewItemName )
		{
			const string valueStreamsViewItemServiceName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamsViewItemService";
			const string QueryValueStreamsViewDetailItem = "QueryValueStreamsViewDetailItem";

			// The host carries this row's EntityId and the selected detail item name as its Name,
			// and it is the only element passed to the query.
			var host = new CoreViewModels::SimpleElementViewModel();
			host.InitNew( this.EntityId );

			host.Name = selectedDetailViewItemName;

			// Assigning through the Content setter also applies the indicator color.
			this.Content = ViewModelService.QueryViewModel( valueStreamsViewItemServiceName, QueryValueStreamsViewDetailItem, this, new CoreViewModels::SimpleElementViewModel[] { host }, Enumerable.Empty<Filter>(), true );
		}

		private void ValidateContent()
		{
			string errorMessage = null;
			SetValidationError( "Content", errorMessage );
		}

		private void ValidateIsLoadingContent()
		{
			string errorMessage = null;
			SetValidationError( "IsLoadingContent", errorMessage );
		}

		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			SetValidationError( "IsExpanded", errorMessage );
		}
	}
}
