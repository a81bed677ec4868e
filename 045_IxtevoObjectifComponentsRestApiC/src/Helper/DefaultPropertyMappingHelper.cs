/*
 * Assigns each property in a stereotype's view data a default key for the external item field it
 * maps to, using the rules of the target application. The entry method applies either the Jira or
 * the Azure DevOps rules and does nothing for any other application. Both rule sets match on the
 * part of the property name after the last '|', so a built-in name that ends in '|Content' matches
 * 'Content'. The Jira rules set every property's key, while the Azure rules change only two keys
 * and only for requirements.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Helper
{
   public static class DefaultPropertyMappingHelper
   {
      public static void SetDefaultPropertyMappingForApplication( AvailableStereoTypeViewData stereotypeData, Type contextEntityType, string application )
      {
         if (RestApiApplicationConstants.IsJiraConfiguration(application) == true )
         {
            SetDefaultPropertyMappingForJira( stereotypeData );
         }
         else if ( RestApiApplicationConstants.IsAzureDevOpsConfiguration( application ) == true )
         {
            SetDefaultPropertyMappingForAzure( stereotypeData, contextEntityType );
         }
      }


      /// <summary>
      /// Every property gets a key here: the four known names map to Jira fields, and any other
      /// name is used as its own key, so a custom property named 'Risk' maps to 'Risk'. Keys set
      /// earlier, such as 'System.Title' on Name, are replaced.
      /// </summary>
      public static void SetDefaultPropertyMappingForJira( AvailableStereoTypeViewData stereotypeData )
      {
         foreach ( AvailablePropertyTypeViewData propertyTypeData in stereotypeData.PropertyTypes.Items )
         {
            string propertyName = GetPropertyName( propertyTypeData );
            switch ( propertyName )
            {
               case "Name":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "summary";
                  break;
               case "Content":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "description";
                  break;
               case "Priority":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "priority";
                  break;
               case "CurrentState":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "status";
                  break;
               default:
                  propertyTypeData.DefaultMappedArtifactPropertyKey = propertyName;
                  break;
            }
         }
      }


      public static void SetDefaultPropertyMappingForAzure( AvailableStereoTypeViewData stereotypeData, Type contextEntityType)
      {
         // The type is compared by full name. For any other entity type, all keys, including ones
         // set before this call, stay as they were.
         if(contextEntityType.FullName != typeof( Requirement ).FullName )
            return;

         foreach ( AvailablePropertyTypeViewData propertyTypeData in stereotypeData.PropertyTypes.Items )
         {
            string propertyName = GetPropertyName( propertyTypeData );
            switch ( propertyName )
            {
               case "Content":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "System.Description";
                  break;
               case "PlannedWorkload":
                  propertyTypeData.DefaultMappedArtifactPropertyKey = "Microsoft.VSTS.Scheduling.Effort";
                  break;
            }
         }
      }


      private static string GetPropertyName( AvailablePropertyTypeViewData propertyType )
      {
         // For 'Namespace.Requirement|Content' the last segment is 'Content'. A name without '|'
         // comes back whole.
         var items = propertyType.Name.Split( '|' );
         if ( items.Length==0)
         {
            return String.Empty;
         }
         return items.Last();
      }
   }
}
