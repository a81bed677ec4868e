using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read IPropertyType revisions. The lookups are forwarded to
    /// RevisionQueryService with the entity name "IPropertyTypeRevision" and its columns as
    /// strings, and these must match the NHibernate mapping.
    /// </summary>
    public static class IPropertyTypeRevisionExtension
    {


      /// <summary>
      /// Funkcija za vracanje revizije IPropertyType entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IPropertyTypeRevision GetRevisionByRevisionPointId(this IPropertyType entity, RiaSession session, long revisionPointId)
      {
         // Unwraps the NHibernate session so the ISession overload performs the lookup. A null
         // RiaSession fails on this call, because it is not checked first.
         ISession us = session.GetNHibernateSession();         
         return GetRevisionByRevisionPointId(entity,us,revisionPointId);
      }   

      /// <summary>
      /// Funkcija za dobavljanje svih revizija IPropertyType Entiteta, u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      public static ReadOnlyCollection<IPropertyTypeRevision> GetRevisionsByRevisionTime(this IPropertyType entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // Both arguments are validated before the query service is reached.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }
     
         // Matches revisions by entity.Uuid, unlike the point and last-revision lookups, which use
         // entity.Id.
         return RevisionQueryService.GetRevisionsByRevisionTime<IPropertyTypeRevision>(session.GetNHibernateSession(), "IPropertyTypeRevision", "IPropertyTypeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
      }         

      /// <summary>
      /// Funkcija za vracanje revizije IPropertyType entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IPropertyTypeRevision GetRevisionByRevisionPointId(this IPropertyType entity, ISession session, long revisionPointId)
      {
         // Only the entity is checked; the ISession is passed through to the service as given.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         // The arguments are the entity name, the owner Id column and the revision point column,
         // in that order.
         return RevisionQueryService.GetRevisionByRevisionPointId<IPropertyTypeRevision>(session, "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", entity.Id, revisionPointId);
      }         

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IPropertyType Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IPropertyTypeRevision GetLastRevision(this IPropertyType entity, RiaSession session)
      {
         // Delegates to the ISession overload, which validates the entity.
         ISession us = session.GetNHibernateSession();
         return GetLastRevision(entity, us);
      }   

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IPropertyType Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IPropertyTypeRevision GetLastRevision(this IPropertyType entity, ISession session)
      {

         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }
      
         // The service chooses the latest revision using the revision point column named here.
         return RevisionQueryService.GetLastRevision<IPropertyTypeRevision>(session, "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", entity.Id);
      }   
                  
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>            
      public static IEnumerable<IPropertyTypeRevision> GetDeletedEntities(this IPropertyType entity, RiaSession session, Guid systemUuid)
      {
         // The session is checked before delegating, so the overload that follows always receives
         // a non-null RiaSession.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // The literal 0 becomes a long start point, which selects the RiaSession overload with a
         // start point.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
      
      
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>                        
      public static IEnumerable<IPropertyTypeRevision> GetDeletedEntities(this IPropertyType entity, ISession session, Guid systemUuid)
      {
         // Uses the same default start point of 0.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
                  

      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>      
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="startRevisionPointId"> Id trenutne revizije. </param> 
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>      
      public static IEnumerable<IPropertyTypeRevision> GetDeletedEntities(this IPropertyType entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
      {
         // Must run before GetNHibernateSession is called on the session.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
      }   
            
                 
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>            
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="startRevisionPointId"> Id trenutne revizije. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>      
      public static IEnumerable<IPropertyTypeRevision> GetDeletedEntities(this IPropertyType entity, ISession session, long startRevisionPointId, Guid systemUuid)
      {
         // The entity instance does not enter the query. The type strings, the start point and
         // systemUuid alone decide which deleted elements are returned.
         return RevisionQueryService.GetDeletedEntities<IPropertyTypeRevision>(session, "IPropertyTypeRevision", "IPropertyTypeRevisionPointId", startRevisionPointId, systemUuid);
      }   
            
    }
}
