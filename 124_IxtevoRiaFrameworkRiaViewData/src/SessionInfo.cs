/*
 * Finds at most one concrete SessionInfo subclass when the type is first used and reports it to
 * the data contract serializer as a known type, so a derived instance can travel where SessionInfo
 * is declared. The static constructor scans the classes AssemblyReader returns from the
 * application and component directories, keeps the first one with a public parameterless
 * constructor, and GetSessionInfoType yields it. Calling the empty ForceInitialize is enough to
 * run that scan at a chosen moment. Each instance starts with a new ClientId and the local start
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using log4net;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// View-Zugriffsschlüssel auf eine ActualView.
    /// </summary>
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    [KnownType("GetSessionInfoType")]
    public class SessionInfo
    {
        #region static ctor

        private static readonly ILog _logger = LogManager.GetLogger(typeof(SessionInfo));

        /// <summary>
        /// Stays null when no suitable subclass is found or the scan throws before the assignment
        /// below, and GetSessionInfoType then yields nothing.
        /// </summary>
        private static readonly Type _knownType;

        static SessionInfo()
        {
            _logger.Info("Initializing SessionInfo ...");
            try
            {
                // Holds the first qualifying type; later matches never replace it.
                Type type = null;
                var modelInfoList = new List<TypeInfo>();
                modelInfoList.AddRange(
                    AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(SessionInfo) },
                                                                 AssemblySearchOption.ApplicationDirectory,
                                                                 AssemblySearchOption.ComponentsDirectories
                        )
                    );

                foreach (var typeInfo in modelInfoList)
                {
                    if (typeof(SessionInfo).IsAssignableFrom(typeInfo.Type))
                    {
                        // A subclass without a public parameterless constructor is only traced and
                        // never becomes the known type, even when it is the only one.
                        if (typeInfo.Type.GetConstructor(Type.EmptyTypes) == null)
                        {
                            Trace.TraceInformation("SessionInfo without default constructor found: {0}.", typeInfo.Type.FullName);
                        }
                        else
                        {
                            if (type == null)
                            {
                                System.Diagnostics.Trace.TraceInformation("SessionInfo found: {0}", typeInfo.Type.FullName);
                                type = typeInfo.Type;
                            }
                            else
                            {
                                // Further qualifying types are logged as errors and ignored, so
                                // the winner depends on the order AssemblyReader returns them.
                                _logger.Error("More than one SessionInfo implementation found.");
                            }
                        }
                    }
                }

                if (type == null)
                {
                    _logger.Error("No implementation of SessionInfo found.");
                }

                _knownType = type;

                _logger.Info("Initializing SessionInfo done.");
            }
            catch (Exception exc)
            {
                // Any exception is logged as a warning and swallowed, so type initialization does
                // not fail and serialization proceeds without the derived type.
                _logger.Warn(exc.Message, exc);
            }
        }

        #endregion

        public SessionInfo()
        {
            // The setter is private, so this constructor is the only code here that sets ClientId.
            ClientId = Guid.NewGuid();
            // Local time from DateTime.Now, not UTC.
            Started = DateTime.Now;
        }

        /// <summary>
        /// makes sure SessionInfo is initialized
        /// Z.B. <c>AssembyReader</c> needs to be initialized first
        /// </summary>
        public static void ForceInitialize()
        {
            // do nothing
        }

        #region ViewData methods

        /// <summary>
        /// Helps to serialize derived types
        /// </summary>
        public static IEnumerable<Type> GetSessionInfoType()
        {
            if (_knownType != null)
            {
                yield return _knownType;
            }
            yield break;
        }

        #endregion

        #region Properties

        #region ViewData Properties

        /// <summary>
        /// Gibt die Versionsnummer der Anwendung <see cref="Operation.SystemInfo.AssemblyVersionKey"/> 
        /// und des Assemblynamens <see cref="Operation.SystemInfo.AssemblyNameKey"/> an.
        /// </summary>
        [DataMember]
        public string Edition { get; set; }

        /// <summary>
        /// Gibt einen String mit Komponenten und Versionsnummern an, die zur Anwendung passen.
        /// </summary>
        [DataMember]
        public ComponentRegistries ComponentRegistries { get; set; }

        [DataMember]
        public byte[] SignedSessionInfoHash { get; set; }

        [DataMember]
        public Guid ClientId { get; private set; }

        [DataMember]
        public byte[] SignedClientId { get; set; }

        [DataMember]
        public Guid UserGuid { get; set; }

        [DataMember]
        public LicenseKind LicenseKind { get; set; }

        [DataMember]
        public long UserId { get; set; }

        [DataMember]
        public DateTime Started { get; set; }

        [DataMember]
        public TimeSpan TimedOutAfter { get; set; }

        [DataMember]
        public AccessKind ContextDefaultAccessKind { get; set; }

        [DataMember]
        public bool ShowArchivedContent { get; set; }
        #endregion

        #endregion

        #region Overriden Methods

        public override int GetHashCode()
        {
            // Combines both hashes through a string, e.g. hashes 10 and -3 give the hash of
            // "10_-3"; changing UserGuid on an instance held in a hash-based collection changes
            // its hash.
            return string.Format("{0}_{1}", ClientId.GetHashCode(), UserGuid.GetHashCode()).GetHashCode();
        }

        #endregion

        #region Virtuelle Methoden

        /// <summary>
        /// The base returns context 0; subclasses may override to supply a real context.
        /// </summary>
        public virtual long GetContextId()
        {
            return 0;
        }

        #endregion

    }
}
