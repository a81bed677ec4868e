/*
 * Holds the project wizard's XML configuration text, a name and an activities flag, loaded from
 * ProjectWizardConfigurationDialogData. Loading replaces configuration text that is blank,
 * unreadable at its start, not parseable, or rooted in anything other than
 * ProjectWizardConfiguration with a generated default. HasActivities decides whether that default
 * also carries a sample project-setting comment, which is why it is loaded before verification.
 * Only the configuration string is written back to the view data.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectWizardConfigurationDialogData))]
	public class ProjectWizardConfigurationDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private string _projectWizardConfiguration;

		private string _name;

		private bool _hasActivities;

		public string ProjectWizardConfiguration
		{
			get
			{
				return _projectWizardConfiguration;
			}
			set
			{
				if (_projectWizardConfiguration != value)
				{
					string projectWizardConfiguration = _projectWizardConfiguration;
					_projectWizardConfiguration = value;
					Validate();
					FirePropertyChanged("ProjectWizardConfiguration");
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			// Internal setter. Unlike the other setters it skips Validate and only raises
			// PropertyChanged on a real change.
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public ProjectWizardConfigurationDialogModel()
		{
		}

		protected override void Validate()
		{
			ValidateProjectWizardConfiguration();
			ValidateName();
			ValidateHasActivities();
		}

		private void ValidateProjectWizardConfiguration()
		{
			string validationError = null;
			SetValidationError("ProjectWizardConfiguration", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ProjectWizardConfigurationDialogData projectWizardConfigurationDialogData = (ProjectWizardConfigurationDialogData)(object)viewData;
			ProjectWizardConfiguration = projectWizardConfigurationDialogData.ProjectWizardConfiguration;
			Name = projectWizardConfigurationDialogData.Name;
			// Must be set before VerifyProjectWizardConfiguration runs, because
			// GetDefaultConfiguration reads HasActivities while building the default.
			HasActivities = projectWizardConfigurationDialogData.HasActivities;
			VerifyProjectWizardConfiguration();
		}

		/// <summary>
		/// Writes back only the configuration text; Name and HasActivities are not written to the
		/// view data here.
		/// </summary>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			((ProjectWizardConfigurationDialogData)(object)viewData).ProjectWizardConfiguration = ProjectWizardConfiguration;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Assigns the backing field directly, so replacing the text with the default raises no
		/// PropertyChanged and runs no Validate. Example:
		/// "&lt;OrganizationWizardConfiguration/&gt;" reads and parses, but its root name does not
		/// match, so it is replaced.
		/// </summary>
		private void VerifyProjectWizardConfiguration()
		{
			if (!IsConfigurationValid())
			{
				_projectWizardConfiguration = GetDefaultConfiguration();
				return;
			}
			XDocument xDocument = null;
			try
			{
				xDocument = XDocument.Parse(_projectWizardConfiguration);
			}
			catch (Exception)
			{
			}
			if (xDocument == null || xDocument.Root == null || xDocument.Root.Name != (XName)"ProjectWizardConfiguration")
			{
				_projectWizardConfiguration = GetDefaultConfiguration();
				return;
			}
		}

		private string GetDefaultConfiguration()
		{
			XElement xElement = new XElement((XName)"ProjectWizardConfiguration");
			xElement.Add(new XComment("<Placeholder Name=\"Team A\" RequestReplacement=\"True\" Question=\"Wie soll ihr erstes Team heißen?\" ToolTip=\"Hinweise\" />"));
			// When HasActivities is true, the default holds two comments: the Placeholder sample
			// and a ProjectSetting sample with RequestStartDate. When it is false, only the first
			// comment is added.
			if (HasActivities)
			{
				xElement.Add(new XComment("<ProjectSetting RequestStartDate=\"True\" />"));
			}
			XDocument xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new object[1]
			{
				xElement
			});
			// Uses the UTF-8-reporting writer, so the declaration saved by XDocument says utf-8
			// rather than StringWriter's default UTF-16.
			Utf8StringWriter utf8StringWriter = new Utf8StringWriter();
			xDocument.Save(utf8StringWriter, SaveOptions.None);
			return utf8StringWriter.ToString();
		}

		private bool IsConfigurationValid()
		{
			if (string.IsNullOrWhiteSpace(_projectWizardConfiguration))
			{
				return false;
			}
			try
			{
				// Only the first node is read, with no resolver, so this rejects blank or badly
				// starting text. The full Parse in VerifyProjectWizardConfiguration catches errors
				// that appear later in the text.
				return new XmlTextReader(new StringReader(_projectWizardConfiguration)) { XmlResolver = null }.Read();
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool HasActivities
		{
			get
			{
				return _hasActivities;
			}
			set
			{
				if (_hasActivities != value)
				{
					bool hasActivities = _hasActivities;
					_hasActivities = value;
					Validate();
					FirePropertyChanged("HasActivities");
				}
			}
		}

		private void ValidateHasActivities()
		{
			string validationError = null;
			SetValidationError("HasActivities", validationError);
		}

		private class Utf8StringWriter : StringWriter
		{
			public override Encoding Encoding
			{
				get
				{
					return Encoding.UTF8;
				}
			}

			public Utf8StringWriter()
			{
			}
		}
	}
}
