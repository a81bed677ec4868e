/*
 * Edits one project reference: the referenced server element's ID and name, a display name and a
 * location label. Every property setter reruns Validate, which passes a null message for all four
 * properties, so this class sets no validation errors. Location starts as a localized text in the
 * constructor and is neither read from nor written to view data. The other three properties
 * round-trip through CopyFromViewData and CopyToViewData. The observed IDs are the model's own ID
 * and the referenced server element's ID.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using System.Linq.Expressions;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
	[ViewModel(typeof(OrganizationBrowserViewDatas.ProjectReferenceViewData))]
	public class ProjectReferenceViewModel : ValidatingViewModel
	{

		public ProjectReferenceViewModel()
		{

			// The assignment runs through the Location setter, so Validate already executes during
			// construction.
			Location = LocalizationService.Localize("ProjectDialog_GridHeader_ProjectReferencesLocation_local").ToString();
			

		}

		/// <summary>
		/// Calling all local validations
		/// </summary>
		protected override void Validate()
		{

			// Each step passes a null message to SetValidationError for its own property, so the
			// order has no effect on the result.
			ValidateServerElementName();
			ValidateName();
			ValidateServerElementId();
			ValidateLocation();
			
		}

		/// <summary>
		/// Copying ViewData values to the ViewModel
		/// </summary>
		/// <param name="viewData">ViewData supplying the values to copy</param>
		protected override void CopyFromViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.ProjectReferenceViewData typedViewData = (OrganizationBrowserViewDatas.ProjectReferenceViewData)viewData;

			// Each assignment goes through a setter that calls Validate, so a full copy can
			// validate up to three times. ServerElementId validates even when its value is
			// unchanged.
			ServerElementName = typedViewData.ServerElementName;
			Name = typedViewData.Name;
			ServerElementId = typedViewData.ServerElementId;
			
		}

		/// <summary>
		/// Copying ViewModel values to a new ViewData instance
		/// </summary>
		/// <param name="viewData">ViewData to modify</param>
		protected override void CopyToViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.ProjectReferenceViewData typedViewData = (OrganizationBrowserViewDatas.ProjectReferenceViewData)viewData;

			// Location is not written back, so it keeps the value set in the constructor on this
			// model only.
			typedViewData.ServerElementName = ServerElementName;
			typedViewData.Name = Name;
			typedViewData.ServerElementId = ServerElementId;
			
		}

		/// <summary>
		/// List of entity IDs observed by the ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			{
					if (EntityId != null)
					{
						yield return EntityId;
					}
			}
			{
					// This second block yields the referenced element's ID, which gives zero, one
					// or two observed IDs in total.
					if (ServerElementId != null)
					{
						yield return ServerElementId;
					}
			}
		}

		
		private void ValidateServerElementName()
		{


			string errorMessageServerElementName = null;
			this.SetValidationError(nameof(this.ServerElementName), errorMessageServerElementName);
			
		}
		private string _name;
		/// <summary>
		/// Model property Name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ((_name != value))
				{
					string oldValue = _name;
					_name = value;
					Validate();
					this.FirePropertyChanged(nameof(this.Name));

				}
			}
		}
		private string _location;
		/// <summary>
		/// Model property Location
		/// </summary>
		public string Location
		{
			get
			{
				return _location;
			}
			set
			{
				if ((_location != value))
				{
					string oldValue = _location;
					_location = value;
					Validate();
					this.FirePropertyChanged(nameof(this.Location));

				}
			}
		}
		private void ValidateName()
		{


			string errorMessageName = null;
			this.SetValidationError(nameof(Name), errorMessageName);
		}
		private void ValidateServerElementId()
		{


			string errorMessageServerElementId = null;
			this.SetValidationError(nameof(this.ServerElementId), errorMessageServerElementId);
			
		}
		private string _serverElementName;
		/// <summary>
		/// Model property ServerElementName
		/// </summary>
		public string ServerElementName
		{
			get
			{
				return _serverElementName;
			}
			set
			{
				if ((_serverElementName != value))
				{
					string oldValue = _serverElementName;
					_serverElementName = value;
					Validate();
					this.FirePropertyChanged(nameof(this.ServerElementName));

				}
			}
		}
		private EntityId _serverElementId;
		/// <summary>
		/// Model property ServerElementId
		/// </summary>
		public EntityId ServerElementId
		{
			get
			{
				return _serverElementId;
			}
			set
			{
				// Unlike the string setters, this setter always stores the value and always runs
				// Validate. Only the notification depends on a change.
				EntityId oldValue = _serverElementId;
				_serverElementId = value;
				Validate();
				// Notifies when an ID appears where there was none, or when the old ID differs
				// from the new one ignoring version. A version-only change, or null replaced by
				// null, stays silent.
				if (((oldValue == null) && (_serverElementId != null)) 
				|| ((oldValue != null) &&  (oldValue.EqualsIgnoreVersion(_serverElementId) == false) )) 
				{
					

					this.FirePropertyChanged(nameof(this.ServerElementId));

				}
			}
		}







		private void ValidateLocation()
		{


			string errorMessageLocation = null;

			this.SetValidationError(nameof(this.Location), errorMessageLocation);
		}
		
	}
}
