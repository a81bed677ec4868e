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
    /// Extension methods for IEnumPropertyType revisions. They forward to RevisionQueryService with
    /// the entity name "IEnumPropertyTypeRevision" and its columns as strings, which must match the
    /// NHibernate mapping.
    /// </summary>
    public static class IEnumPropertyTypeRevisionExtension
    {


      /// <summary>
      /// Funkcija za vracanje revizije IEnumPropertyType entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IEnumPropertyTypeRevision GetRevisionByRevisionPointId(this IEnumPropertyType entity, RiaSession session, long revisionPointId)
      {
         // Unwraps the NHibernate session so the ISession overload performs the lookup. A null
         // RiaSession fails on this call, because it is not checked first.
         ISession us = session.GetNHibernateSession();         
         return GetRevisionByRevisionPointId(entity,us,revisionPointId);
      }   

      /// <summary>
      /// Funkcija za dobavljanje svih revizija IEnumPropertyType Entiteta, u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      public static ReadOnlyCollection<IEnumPropertyTypeRevision> GetRevisionsByRevisionTime(this IEnumPropertyType entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // Both arguments are validated before the service call.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }
     
         // The time-range lookup uses entity.Uuid, whereas the point and last-revision lookups use
         // entity.Id.
         return RevisionQueryService.GetRevisionsByRevisionTime<IEnumPropertyTypeRevision>(session.GetNHibernateSession(), "IEnumPropertyTypeRevision", "IEnumPropertyTypeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
      }         

      /// <summary>
      /// Funkcija za vracanje revizije IEnumPropertyType entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IEnumPropertyTypeRevision GetRevisionByRevisionPointId(this IEnumPropertyType entity, ISession session, long revisionPointId)
      {
         // Only the entity is checked; the session is passed through to the service.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         // The order of the strings is: entity name, owner Id column, revision point column.
         return RevisionQueryService.GetRevisionByRevisionPointId<IEnumPropertyTypeRevision>(session, "IEnumPropertyTypeRevision", "IEnumPropertyTypeId", "IEnumPropertyTypeRevisionPointId", entity.Id, revisionPointId);
      }         

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IEnumPropertyType Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IEnumPropertyTypeRevision GetLastRevision(this IEnumPropertyType entity, RiaSession session)
      {
         // Delegates to the ISession overload, which checks the entity.
         ISession us = session.GetNHibernateSession();
         return GetLastRevision(entity, us);
      }   

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IEnumPropertyType Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IEnumPropertyTypeRevision GetLastRevision(this IEnumPropertyType entity, ISession session)
      {

         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }
      
         // The service decides which revision is last from the revision point column passed here.
         return RevisionQueryService.GetLastRevision<IEnumPropertyTypeRevision>(session, "IEnumPropertyTypeRevision", "IEnumPropertyTypeId", "IEnumPropertyTypeRevisionPointId", entity.Id);
      }   
                  
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>            
      public static IEnumerable<IEnumPropertyTypeRevision> GetDeletedEntities(this IEnumPropertyType entity, RiaSession session, Guid systemUuid)
      {
         // The session is checked up front so the delegated call always receives a non-null
         // RiaSession.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // The literal 0 converts to long and selects the RiaSession overload with a start point.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
      
      
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>                        
      public static IEnumerable<IEnumPropertyTypeRevision> GetDeletedEntities(this IEnumPropertyType entity, ISession session, Guid systemUuid)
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
      public static IEnumerable<IEnumPropertyTypeRevision> GetDeletedEntities(this IEnumPropertyType entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
      {
         // Must precede the GetNHibernateSession call on the session.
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
      public static IEnumerable<IEnumPropertyTypeRevision> GetDeletedEntities(this IEnumPropertyType entity, ISession session, long startRevisionPointId, Guid systemUuid)
      {
         // The entity instance does not affect the query. Only the type strings, the start point
         // and systemUuid decide which deleted elements are returned.
         return RevisionQueryService.GetDeletedEntities<IEnumPropertyTypeRevision>(session, "IEnumPropertyTypeRevision", "IEnumPropertyTypeRevisionPointId", startRevisionPointId, systemUuid);
      }   
            
    }
}
