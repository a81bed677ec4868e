/*
 * Holds the organization wizard's XML configuration text and a name for a dialog, and copies both
 * to and from OrganizationWizardConfigurationDialogData. Loading from view data also checks the
 * configuration. Text that is blank, unreadable at its start, not parseable as a whole, or rooted
 * in anything other than OrganizationWizardConfiguration is replaced by a generated default
 * document. The default is built with LINQ to XML and serialized through a string writer that
 * reports UTF-8.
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
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.OrganizationWizardConfigurationDialogData))]
	public class OrganizationWizardConfigurationDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private string _orgWizardConfiguration;

		private string _name;

		public string OrgWizardConfiguration
		{
			get
			{
				return _orgWizardConfiguration;
			}
			set
			{
				if (_orgWizardConfiguration != value)
				{
					string orgWizardConfiguration = _orgWizardConfiguration;
					_orgWizardConfiguration = value;
					Validate();
					FirePropertyChanged("OrgWizardConfiguration");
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
				if (_name != value)
				{
					string name = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public OrganizationWizardConfigurationDialogModel()
		{
		}

		protected override void Validate()
		{
			ValidateOrgWizardConfiguration();
			ValidateName();
		}

		private void ValidateOrgWizardConfiguration()
		{
			string validationError = null;
			SetValidationError("OrgWizardConfiguration", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			OrganizationWizardConfigurationDialogData organizationWizardConfigurationDialogData = (OrganizationWizardConfigurationDialogData)(object)viewData;
			OrgWizardConfiguration = organizationWizardConfigurationDialogData.OrgWizardConfiguration;
			Name = organizationWizardConfigurationDialogData.Name;
			// Runs after the setters, so the loaded text has already been validated and announced
			// before any replacement with the default takes place.
			VerifyOrganizationWizardConfiguration();
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			OrganizationWizardConfigurationDialogData organizationWizardConfigurationDialogData = (OrganizationWizardConfigurationDialogData)(object)viewData;
			organizationWizardConfigurationDialogData.OrgWizardConfiguration = OrgWizardConfiguration;
			organizationWizardConfigurationDialogData.Name = Name;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Writes the backing field directly, so a replacement skips Validate and
		/// FirePropertyChanged. Example: the text "&lt;Foo/&gt;" passes the first-node check and
		/// parses, but its root is Foo, so the default replaces it.
		/// </summary>
		private void VerifyOrganizationWizardConfiguration()
		{
			if (!IsConfigurationValid())
			{
				_orgWizardConfiguration = GetDefaultConfiguration();
				return;
			}
			XDocument xDocument = null;
			try
			{
				// Parse failures are swallowed and leave xDocument null, which the next check
				// treats the same as a wrong root. Text whose first node reads fine but which
				// breaks later passes IsConfigurationValid and fails here.
				xDocument = XDocument.Parse(_orgWizardConfiguration);
			}
			catch (Exception)
			{
			}
			if (xDocument == null || xDocument.Root == null || xDocument.Root.Name != (XName)"OrganizationWizardConfiguration")
			{
				_orgWizardConfiguration = GetDefaultConfiguration();
				return;
			}
		}

		private string GetDefaultConfiguration()
		{
			XElement xElement = new XElement((XName)"OrganizationWizardConfiguration");
			// The sample Placeholder element is added as an XML comment. The default root is
			// therefore empty and only shows the expected attribute layout.
			xElement.Add(new XComment("<Placeholder Name=\"Team A\" RequestReplacement=\"True\" Question=\"Wie soll ihr erstes Team heißen?\" ToolTip=\"Hinweise\" />"));
			XDocument xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new object[1]
			{
				xElement
			});
			Utf8StringWriter utf8StringWriter = new Utf8StringWriter();
			xDocument.Save(utf8StringWriter, SaveOptions.None);
			return utf8StringWriter.ToString();
		}

		private bool IsConfigurationValid()
		{
			if (string.IsNullOrWhiteSpace(_orgWizardConfiguration))
			{
				return false;
			}
			try
			{
				// Read returns true once the first node is read, so this only rejects text that
				// fails at its start; whitespace-only or null text was already rejected above.
				// XmlResolver is null, so no external resources are resolved during the read.
				return new XmlTextReader(new StringReader(_orgWizardConfiguration)) { XmlResolver = null }.Read();
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// A plain StringWriter reports UTF-16, and XDocument.Save writes the writer's encoding
		/// into the declaration. This override makes the saved declaration say utf-8.
		/// </summary>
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
