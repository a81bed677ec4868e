/*
 * Finds the domains this host can use and wraps each one in a DomainInfo. GetDomain and GetDomains
 * treat the local machine name as a pseudo-domain and then try the current Active Directory
 * domain. When a named domain is not the current one, GetDomain falls back to GetForestDomains. A
 * domain is kept only if GetNetbiosDomainName resolves a non-empty NetBIOS name over LDAP and
 * HasValidDomainControllers finds a controller. Failures are logged and become null, a partial
 * list or an empty string.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport {
	public static class DomainService {
		#region Methods (5) 

		// Public Methods (5) 

		public static DomainInfo GetDomain(string domainName) {
			try {
				// A name equal to the machine name, compared ignoring case, returns a local entry
				// with no Domain object and IsCurrentDomain false, without any directory call.
				if (!String.IsNullOrEmpty(domainName) &&
					domainName.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) {
					return new DomainInfo {DomainNetBiosName = Environment.MachineName, DomainName = Environment.MachineName};
				}

				Domain currentDomain = null;
				// Only the not-found case is caught here and logged as a warning, so a host
				// outside any domain carries on with currentDomain null.
				try {
					currentDomain = Domain.GetCurrentDomain();
				} catch (ActiveDirectoryObjectNotFoundException ex) {
					_logger.Warn(ex.Message, ex);
				}

				if (currentDomain != null) {
					string netbiosDomainName = GetNetbiosDomainName(currentDomain.Name);
					if (!String.IsNullOrEmpty(netbiosDomainName) && HasValidDomainControllers(currentDomain)) {
						var domain = new DomainInfo {
							Domain = currentDomain,
							DomainName = currentDomain.Name,
							DomainNetBiosName = netbiosDomainName,
							IsCurrentDomain = true
						};
						// A null or empty domainName asks for the current domain. For example,
						// GetDomain(null) returns it on a joined host, and on a host outside any
						// domain it falls through and returns null.
						if (String.IsNullOrEmpty(domainName) ||
							domainName.Equals(domain.DomainName, StringComparison.InvariantCultureIgnoreCase)) {
							return domain;
						}
					}
				}

				// A named domain that is not the current one is searched among the forest domains,
				// which leave out the current domain. No match yields null.
				if (!String.IsNullOrEmpty(domainName)) {
					return GetForestDomains().FirstOrDefault(d => domainName.Equals(d.DomainName, StringComparison.InvariantCultureIgnoreCase));
				}
			} catch (ActiveDirectoryOperationException ex) {
				_logger.Error(ex.Message, ex);
			} catch (Exception ex) {
				_logger.Error(ex.Message, ex);
			}
			return null;
		}


		public static IEnumerable<DomainInfo> GetDomains() {
			_logger.Info("Loading current domains...");

			var domains = new List<DomainInfo>();
			try {
				// The machine entry is added before any directory call, so it stays in the result
				// even if every later step fails.
				var machineDomain = new DomainInfo {
					DomainNetBiosName = Environment.MachineName, DomainName = Environment.MachineName
				};
				domains.Add(machineDomain);

				Domain currentDomain = null;
				try {
					currentDomain = Domain.GetCurrentDomain();
				} catch (ActiveDirectoryObjectNotFoundException ex) {
					_logger.Warn(ex.Message, ex);
				}

				if (currentDomain != null) {
					string netbiosDomainName = GetNetbiosDomainName(currentDomain.Name);
					if (!String.IsNullOrEmpty(netbiosDomainName) && HasValidDomainControllers(currentDomain)) {
						var domain = new DomainInfo {
							Domain = currentDomain,
							DomainName = currentDomain.Name,
							DomainNetBiosName = netbiosDomainName,
							IsCurrentDomain = true
						};
						domains.Add(domain);
					}
				}

				string domainsAsString = "Found current domains:" + Environment.NewLine +
										 string.Join(Environment.NewLine,
											 domains.Select(d => d.ToFullString()).OrderBy(s => s));
				_logger.Info(domainsAsString);
			} catch (ActiveDirectoryOperationException ex) {
				_logger.Error(ex.Message, ex);
			} catch (Exception ex) {
				_logger.Error(ex.Message, ex);
			}
			return domains;
		}
		
		public static IEnumerable<DomainInfo> GetForestDomains() {
			_logger.Info("Loading forest domains...");

			var domains = new List<DomainInfo>();
			try {
				Domain currentDomain = null;
				try {
					currentDomain = Domain.GetCurrentDomain();
				} catch (ActiveDirectoryObjectNotFoundException ex) {
					_logger.Warn(ex.Message, ex);
				}

				// Domains are checked in parallel and the shared list is locked on each add, so
				// the order of the returned list can differ between calls.
				Parallel.ForEach(Forest.GetCurrentForest().Domains.OfType<Domain>(), domain => {
					// The current domain is left out, so the result holds only the other forest
					// domains.
					if (currentDomain != null && domain.Name == currentDomain.Name) {
						return;
					}

					if (!HasValidDomainControllers(domain)) {
						_logger.Info($"Domain '{domain.Name}' has no valid domain controllers and was skipped.");
						return;
					}

					string netbiosDomainName = GetNetbiosDomainName(domain.Name);
					if (String.IsNullOrEmpty(netbiosDomainName)) {
						return;
					}

					var d = new DomainInfo {
						Domain = domain,
						DomainName = domain.Name,
						DomainNetBiosName = netbiosDomainName
					};
					lock (domains) {
						domains.Add(d);
					}
				});
				
				string domainsAsString = "Found forest domains:" + Environment.NewLine +
										 string.Join(Environment.NewLine,
											 domains.Select(d => d.ToFullString()).OrderBy(d => d));
				_logger.Info(domainsAsString);
			} catch (ActiveDirectoryOperationException ex) {
				_logger.Error(ex.Message, ex);
			} catch (Exception ex) {
				_logger.Error(ex.Message, ex);
			}
			return domains;
		}


		/// <summary>
		/// Reads configurationNamingContext from the domain's RootDSE, then searches one level
		/// under the Partitions container for the crossRef whose dnsRoot matches and which has a
		/// NetBIOS name. Returns that name, or an empty string when nothing matches or any step
		/// throws.
		/// </summary>
		public static string GetNetbiosDomainName(string dnsDomainName) {
			try {
				var de = new DirectoryEntry(string.Format("LDAP://{0}/RootDSE", dnsDomainName));
				string configurationContexStringValue = de.Properties["configurationNamingContext"][0].ToString();
				var de2 = new DirectoryEntry("LDAP://cn=Partitions," + configurationContexStringValue);
				var searcher = new DirectorySearcher(de2)
					{
						SearchScope = SearchScope.OneLevel,
						Filter = string.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", dnsDomainName),
						PropertiesToLoad = {"netbiosname"}
					};
				var result = searcher.FindOne();
				if (result != null) {
					return result.Properties["netbiosname"][0].ToString();
				}
				return string.Empty;
			} catch (Exception ex) {
				string message = string.Format("Could not retrieve the netbiosname for domain '{0}'. "
					+ "This could mean the domain controller is down.", dnsDomainName);
				_logger.Error(message, ex);
				return String.Empty;
			}
		}
		

		public static bool HasValidDomainControllers(Domain domain) {
			try {
				// Any exception from the controller lookup counts as having no valid controllers.
				return domain.FindAllDiscoverableDomainControllers().Count > 0;
			} catch {
				return false;
			}
		}
		
		#endregion Methods 

		#region static fields and constants 

		private static readonly ILog _logger = LogManager.GetLogger(typeof (DomainService));

		#endregion static fields and constants 
	}
}
