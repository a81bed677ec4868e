/*
 * Carries one directory user's attributes and defines identity by login. Two records are equal
 * when their UserLogin values match ignoring case, and DomainUserInfoComparer applies the same
 * rule for collections and LINQ operators.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport {
	public class DomainUserInfo {
		#region Properties (11) 

		public string DistinguishedName { get; set; }

		public bool Disabled { get; set; }

		public string EMail { get; set; }

		public string FullName { get; set; }

		public string Initials { get; set; }

		public string Mobile { get; set; }

		public string Name { get; set; }

		public string Phone { get; set; }

		public string SamAccountName { get; set; }

		public string SID { get; set; }

		public string UserLogin { get; set; }

		#endregion Properties 

		#region Methods (3) 

		// Public Methods (3) 

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			var info = obj as DomainUserInfo;
			if (info == null) {
				return false;
			}
			// A record whose UserLogin is null equals nothing, not even itself, so such records
			// never collapse into one.
			return UserLogin != null && UserLogin.Equals(info.UserLogin, StringComparison.InvariantCultureIgnoreCase);
		}


		public override int GetHashCode() {
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(UserLogin);
		}


		public override string ToString() {
			return String.Format("Name={0}, SamAccountName={1}, UserLogin={2}", Name, SamAccountName, UserLogin);
		}

		#endregion Methods 
	}

	public class DomainUserInfoComparer : IEqualityComparer<DomainUserInfo> {
		#region Methods (2) 

		// Public Methods (2) 

		public bool Equals(DomainUserInfo x, DomainUserInfo y) {
			// Two null arguments are also reported as unequal. Otherwise the comparison defers to
			// DomainUserInfo.Equals.
			if (x == null || y == null) {
				return false;
			}
			return x.Equals(y);
		}


		public int GetHashCode(DomainUserInfo obj) {
			// Uses the same case-insensitive hash as the class, so records whose logins differ
			// only in case hash alike.
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.UserLogin);
		}

		#endregion Methods 
	}
}
