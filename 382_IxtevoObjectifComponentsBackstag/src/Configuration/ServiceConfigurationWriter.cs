using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Configuration
{
	public class ServiceConfigurationWriter : IServiceConfigurationWriter
	{
		/// <summary>
		/// Rewrites Client.config from scratch; does nothing when the list is empty or no connected
		/// endpoint is given.
		/// </summary>
		public void WriteConfigOutOfEndpointEntryViewModels(IEnumerable<EndpointEntryViewModel> endpointEntryViewModels, EndpointEntryViewModel connectedEndpoint)
		{
			if (endpointEntryViewModels == null || !endpointEntryViewModels.Any() || connectedEndpoint == null)
				return;

			try
			{
				var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				var productName = fileVersion.ProductName;
				var productVersion = new Version(fileVersion.ProductMajorPart, fileVersion.ProductMinorPart);
				var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

				var clientConfigFile = new FileInfo(
					Path.Combine(new[]
					{ userProfile, @"AppData\Roaming", "ixteVo_GmbH", productName, productVersion.ToString(), @"Client.config" }));

				var settings = new XmlWriterSettings
				{
					Indent = true,
					NewLineOnAttributes = true,
					Encoding = Encoding.UTF8,
					IndentChars = "\t"
				};

				// Positions start at 1, with the connected endpoint always at 1.
				var pos = 1;
				
				clientConfigFile.Directory.Create();
				var xmlWriter = XmlWriter.Create(clientConfigFile.FullName, settings);

				//<configuration>
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("configuration");
				xmlWriter.WriteStartElement("Endpoints");
				// write connected endpoint as first entry
				connectedEndpoint.UseOnStartUp = true;
				connectedEndpoint.IsPinned = true;
				WriteEndpointEntry(xmlWriter, connectedEndpoint, pos++);
				
				// the rest only if marked to be pinned - even when useOnStartup is set to true, it shpuld not be written to config..
				foreach (var endpointEntry in endpointEntryViewModels.Where(ee => !string.IsNullOrEmpty(ee.Address) && !ee.Address.Equals(connectedEndpoint.Address, StringComparison.InvariantCultureIgnoreCase)))
				{
					// Only the connected endpoint may stay marked for startup; the others are
					// cleared on the view models even when not written.
					endpointEntry.UseOnStartUp = false;
					if (endpointEntry.IsPinned)
					{
						WriteEndpointEntry(xmlWriter, endpointEntry, pos++);
					}
				}
				
				xmlWriter.WriteEndDocument();
				// Close flushes the file; an exception before it leaves the writer open and the
				// error is logged, not passed on, so a failed save stops neither a connect nor the
				// startup selection.
				xmlWriter.Close();
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToString());
			}
		}
		
		/// <summary>
		/// Writes a config file in the layout the reader expects, with an empty list of endpoints.
		/// </summary>
		public void WriteExampleWebConfigWithNoEndpoints(FileInfo configFileInfo)
		{
			var settings = new XmlWriterSettings { Indent = true, NewLineOnAttributes = true, Encoding = Encoding.UTF8, IndentChars = "\t" };
			using (var xmlWriter = XmlWriter.Create(configFileInfo.FullName, settings))
			{
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("configuration");
				xmlWriter.WriteStartElement("Endpoints");
				xmlWriter.WriteEndDocument();
			}
		}

		private static void WriteEndpointEntry(XmlWriter configXmlWriter, EndpointEntryViewModel endpointEntry, int position)
		{
			configXmlWriter.WriteStartElement("Endpoint");
			configXmlWriter.WriteAttributeString("Name", endpointEntry.Name);
			configXmlWriter.WriteAttributeString("EndpointBaseAddress", endpointEntry.Address);
			// Position follows write order, not any value read earlier.
			configXmlWriter.WriteAttributeString("Position", Convert.ToString(position));
			configXmlWriter.WriteAttributeString("UseOnStartUp", endpointEntry.UseOnStartUp.ToString());

			// A user name is stored only when custom credentials are on; no password is ever
			// written.
			if (endpointEntry.UseCustomCredentials && !string.IsNullOrEmpty(endpointEntry.UserName))
			{
				configXmlWriter.WriteAttributeString("UserName", endpointEntry.UserName);
				// no password! be aware of this fact..
			}

			configXmlWriter.WriteEndElement();
		}
	}
}
