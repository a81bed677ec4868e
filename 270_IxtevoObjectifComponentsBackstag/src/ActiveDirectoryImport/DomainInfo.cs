/*
 * Holds one domain as DomainService builds it: the directory Domain object when one was resolved,
 * its DNS and NetBIOS names, and whether it is the machine's current domain, plus a list of user
 * records.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Collections.Generic;
using log4net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport {
	public class DomainInfo {
		#region Properties (4) 

		public Domain Domain { get; set; }

		public string DomainNetBiosName { get; set; }

		public string DomainName { get; set; }

		public bool IsCurrentDomain { get; set; }

		#endregion Properties 

		#region Methods (2) 

		// Public Methods (2) 

		public string ToFullString() {
			return String.Format("DomainNetBiosName={0} (DomainName={1}, IsCurrentDomain={2})",
				DomainNetBiosName, DomainName, IsCurrentDomain);
		}


		/// <summary>
		/// Returns only the NetBIOS name, which is the machine name for the local entry.
		/// </summary>
		public override string ToString() {
			return DomainNetBiosName;
		}

		#endregion Methods 

		public List<DomainUserInfo> DomainUsers = new List<DomainUserInfo>();
	}
}
