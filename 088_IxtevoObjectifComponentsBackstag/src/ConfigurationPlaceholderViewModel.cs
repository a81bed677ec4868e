/*
 * Holds one configuration placeholder as an editable view model: a name, replacement name,
 * question, tooltip, position, a flag for requesting a replacement, and a list of Guids for
 * organizations or projects. CopyFromViewData loads all seven values through their setters, and
 * CopyToViewData writes them back to ConfigurationPlaceholderViewData, the type named in the
 * ViewModel attribute. Each setter stores a changed value, reruns the whole Validate pass and then
 * raises PropertyChanged. The base InstanceId is also exposed through
 * IConfigurationPlaceholderItemViewModel.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ConfigurationPlaceholderViewData))]
	public class ConfigurationPlaceholderViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, IConfigurationPlaceholderItemViewModel
	{
		/// <summary>
		/// The setter compares this list by reference. Adding or removing Guids in the same list
		/// instance therefore raises no change notification and no revalidation; only assigning a
		/// different list does.
		/// </summary>
		private List<Guid> _contextOrganizationsOrProjects;

		private string _name;

		private long _position;

		private string _replacementName;

		private bool _requestReplacement;

		private string _question;

		private string _toolTip;

		public ConfigurationPlaceholderViewModel()
		{
		}

		public List<Guid> ContextOrganizationsOrProjects
		{
			get
			{
				return _contextOrganizationsOrProjects;
			}
			set
			{
				// Reference comparison. Assigning the list that is already held is a no-op, even
				// if its contents changed since the last assignment.
				if (_contextOrganizationsOrProjects != value)
				{
					List<Guid> contextOrganizationsOrProjects = _contextOrganizationsOrProjects;
					_contextOrganizationsOrProjects = value;
					Validate();
					FirePropertyChanged("ContextOrganizationsOrProjects");
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Strings compare by value here, so assigning an equal string does nothing.
				if (_name != value)
				{
					string name = _name;
					_name = value;
					// Validate runs before PropertyChanged, so listeners reacting to the event
					// already see the refreshed validation errors for every property.
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public long Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position != value)
				{
					long position = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		public string ReplacementName
		{
			get
			{
				return _replacementName;
			}
			set
			{
				if (_replacementName != value)
				{
					string replacementName = _replacementName;
					_replacementName = value;
					Validate();
					FirePropertyChanged("ReplacementName");
				}
			}
		}

		public bool RequestReplacement
		{
			get
			{
				return _requestReplacement;
			}
			set
			{
				if (_requestReplacement != value)
				{
					bool requestReplacement = _requestReplacement;
					_requestReplacement = value;
					Validate();
					FirePropertyChanged("RequestReplacement");
				}
			}
		}

		public string Question
		{
			get
			{
				return _question;
			}
			set
			{
				if (_question != value)
				{
					string question = _question;
					_question = value;
					Validate();
					FirePropertyChanged("Question");
				}
			}
		}

		public string ToolTip
		{
			get
			{
				return _toolTip;
			}
			set
			{
				if (_toolTip != value)
				{
					string toolTip = _toolTip;
					_toolTip = value;
					Validate();
					FirePropertyChanged("ToolTip");
				}
			}
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			// The cast assumes the framework passes the view data type registered in the ViewModel
			// attribute. Any other type makes it throw InvalidCastException.
			ConfigurationPlaceholderViewData configurationPlaceholderViewData = (ConfigurationPlaceholderViewData)(object)viewData;
			// Each assignment goes through its setter. Loading therefore runs Validate and raises
			// PropertyChanged once for every value that differs from the current one, up to seven
			// times.
			Name = configurationPlaceholderViewData.Name;
			RequestReplacement = configurationPlaceholderViewData.RequestReplacement;
			Question = configurationPlaceholderViewData.Question;
			ToolTip = configurationPlaceholderViewData.ToolTip;
			ReplacementName = configurationPlaceholderViewData.ReplacementName;
			ContextOrganizationsOrProjects = configurationPlaceholderViewData.ContextOrganizationsOrProjects;
			Position = configurationPlaceholderViewData.Position;
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ConfigurationPlaceholderViewData configurationPlaceholderViewData = (ConfigurationPlaceholderViewData)(object)viewData;
			configurationPlaceholderViewData.Name = Name;
			configurationPlaceholderViewData.RequestReplacement = RequestReplacement;
			configurationPlaceholderViewData.Question = Question;
			configurationPlaceholderViewData.ToolTip = ToolTip;
			configurationPlaceholderViewData.ReplacementName = ReplacementName;
			configurationPlaceholderViewData.ContextOrganizationsOrProjects = ContextOrganizationsOrProjects;
			configurationPlaceholderViewData.Position = Position;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields nothing while no EntityId is assigned, so an item without an id lists no
			// entity ids at all.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Every per-property check below passes a null error for its own property, so none of them
		/// reports a problem. Adding a rule means filling in validationError in the matching
		/// method.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateRequestReplacement();
			ValidateQuestion();
			ValidateToolTip();
			ValidateReplacementName();
			ValidateContextOrganizationsOrProjects();
			ValidatePosition();
		}

		private void ValidateContextOrganizationsOrProjects()
		{
			string validationError = null;
			SetValidationError("ContextOrganizationsOrProjects", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidatePosition()
		{
			string validationError = null;
			SetValidationError("Position", validationError);
		}

		private void ValidateReplacementName()
		{
			string validationError = null;
			SetValidationError("ReplacementName", validationError);
		}

		private void ValidateRequestReplacement()
		{
			string validationError = null;
			SetValidationError("RequestReplacement", validationError);
		}

		private void ValidateQuestion()
		{
			string validationError = null;
			SetValidationError("Question", validationError);
		}

		private void ValidateToolTip()
		{
			string validationError = null;
			SetValidationError("ToolTip", validationError);
		}

		/// <summary>
		/// Explicit interface implementation. Code that holds only
		/// IConfigurationPlaceholderItemViewModel can read the base InstanceId through it.
		/// </summary>
		long IConfigurationPlaceholderItemViewModel.InstanceId
		{
			get
			{
				return base.InstanceId;
			}
		}
	}
}
