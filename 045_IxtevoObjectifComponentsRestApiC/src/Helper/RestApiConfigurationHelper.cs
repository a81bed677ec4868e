/*
 * Works out which REST API configurations a synchronization run uses, and the two options that
 * control it: deleting removed items and only updating existing ones. The sources are tried in a
 * fixed order: an Azure synchronization dialog, then an import/export dialog, then the context
 * entity itself as a configuration, and finally a task configuration, whose options are read from
 * its XML settings. An empty result ends the call with an exception that carries a message key.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Helper
{
   public static class RestApiConfigurationHelper
   {
      /// <summary>
      /// Both out flags start false and keep that value on any path that does not set them, for
      /// example when the context entity is itself a configuration.
      /// </summary>
      public static List<RestApiConfiguration> GetConfigurationsForSynchronization( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, out bool deleteRemovedItems, out bool onlyUpdateExistingItems )
      {
         deleteRemovedItems = false;
         onlyUpdateExistingItems = false;

         List<RestApiConfiguration> configurations = new List<RestApiConfiguration>();

         // Only the first view data of each dialog type is used, and a null input list skips both
         // dialogs. When both dialogs are present, the Azure dialog wins.
         AzureRestApiSynchronizationDialogData awbsd = inputViewDatas!=null ? inputViewDatas.OfType<AzureRestApiSynchronizationDialogData>().FirstOrDefault() : null;
         RestApiImportExportDialogData wbsd = inputViewDatas != null ? inputViewDatas.OfType<RestApiImportExportDialogData>().FirstOrDefault():null;
         if ( awbsd != null )
         {
            deleteRemovedItems = awbsd.DeleteRemovedItems;
            onlyUpdateExistingItems = awbsd.OnlyUpdateExistingItems;

            // Only configurations ticked for synchronization are loaded, with one query per
            // selected entry.
            foreach ( AvailableRestApiConfigurationViewData availableConfigurationData in awbsd.AvailableConfigurations.Items.Where( c => c.IsSelectedForSync ) )
            {
               RestApiConfiguration restApiConfiguration = session.QueryEntity<RestApiConfiguration>( availableConfigurationData.EntityId );
               configurations.Add( restApiConfiguration );
            }
         }
         else if ( wbsd != null )
         {
            deleteRemovedItems = wbsd.DeleteRemovedItems;
            onlyUpdateExistingItems = wbsd.OnlyUpdateExistingItems;

            RestApiConfiguration restApiConfiguration = session.QueryEntity<RestApiConfiguration>( wbsd.EntityId );
            configurations.Add( restApiConfiguration );
         }
         else
         {
            RestApiConfiguration configuration = contextEntity as RestApiConfiguration;
            if ( configuration != null )
            {
               configurations.Add( configuration );
            }
            else
            {
               ObjectifTaskConfiguration taskConfiguration = contextEntity as ObjectifTaskConfiguration;
               if ( taskConfiguration != null && taskConfiguration.ContextElement != null )
               {
                  // The flags are read from the XML before the configuration is looked up, so they
                  // keep those values even when no configuration is added below.
                  GetSynchronizationParameterFromTaskConfigurations( taskConfiguration.ExtendedTaskConfigurationAsXml, out deleteRemovedItems, out onlyUpdateExistingItems );

                  RestApiConfiguration context = session.QueryEntity<RestApiConfiguration>( taskConfiguration.ContextElement.GetEntityId( session ) );
                  // The configuration the task points at is used only if it belongs to the same
                  // project as the task.
                  if ( context != null && context.Project == taskConfiguration.Project )
                  {
                     configurations.Add( context );
                  }
               }
            }
         }
         if ( configurations.Any() == false )
         {
            throw new Exception( "_MESSAGE_|Synchronization_NoConfigurationSelected" );
         }
         return configurations;
      }


      /// <summary>
      /// Reads the two flags from the task's XML settings. Each flag falls back to false on
      /// unparsable text, a wrong root element, a missing settings element or an unparsable value.
      /// </summary>
      private static void GetSynchronizationParameterFromTaskConfigurations( string extendedTaskConfigurationString, out bool deleteRemovedItems, out bool onlyUpdateExistingItems )
      {
         deleteRemovedItems = false;
         onlyUpdateExistingItems = false;
         try
         {
            XDocument xmlDocument = null;
            try
            {
               XmlTextReader xmlReader = new XmlTextReader( new StringReader( extendedTaskConfigurationString ) );
               // With DTD processing prohibited and no resolver, a document that contains a DTD
               // fails to load, and the method returns with both flags false.
               xmlReader.DtdProcessing = DtdProcessing.Prohibit;
               xmlReader.XmlResolver = null;
               xmlDocument = XDocument.Load( xmlReader );
            }
            catch ( Exception )
            {
               return;
            }

            if ( xmlDocument.Root == null || xmlDocument.Root.Name != "ObjectifTaskConfiguration" )
               return;

            // The SynchronizationSettings element takes precedence. ImportSettings is read only
            // when it is absent.
            XElement xmlImportSetting = xmlDocument.Root.Element( "SynchronizationSettings" );
            if ( xmlImportSetting == null )
            {
               xmlImportSetting = xmlDocument.Root.Element( "ImportSettings" );
            }
            if ( xmlImportSetting != null )
            {
               List<XAttribute> xmlAttributes = xmlImportSetting.Attributes().ToList();

               // Either attribute name is accepted, and if both appear, the one that comes first
               // in attribute order is used. Boolean.TryParse accepts 'true' or 'True'; any other
               // text, such as 'yes', sets the flag to false.
               var xmlAttributeDeleteElements = xmlAttributes.Where( x => x.Name == "DeleteRemovedItems" || x.Name=="DeleteIssues").ToList().FirstOrDefault();
               if ( xmlAttributeDeleteElements != null )
                  Boolean.TryParse( xmlAttributeDeleteElements.Value, out deleteRemovedItems );

               var xmlAttributeOnlyUpdateElements = xmlAttributes.Where( x => x.Name == "OnlyUpdateExistingItems" || x.Name=="OnlyUpdateElements").ToList().FirstOrDefault();
               if ( xmlAttributeOnlyUpdateElements != null )
                  Boolean.TryParse( xmlAttributeOnlyUpdateElements.Value, out onlyUpdateExistingItems );
            }
         }
         catch
         {
         }
      }
   }
}
