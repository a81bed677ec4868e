using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class ICodeExtension
	{
		public static INamedCode GetNamedCode(this ICode code, String namedCodeName)
		{
			if (String.IsNullOrEmpty(namedCodeName))
			{
				throw new ArgumentException("namedCodeName must not be null or empty");
			}

			// Name matching ignores case, so "Body" and "body" are the same named code.
			return code.NamedCodes.FirstOrDefault(nc => nc.Name.Equals(namedCodeName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Creates a new named Code.
		/// </summary>
		/// <param name="code">The container's ICode.</param>
		/// <param name="namedCodeName">The name of the new field.</param>
		/// <param name="isHidden">Determines, whether the new field is hidden.</param>
		/// <returns>The newly created named code.</returns>
		/// <exception cref="ArgumentException">
		/// Thrown whenever the namedCodeName is not valid.
		/// </exception>
		/// <exception cref="Exception">
		/// Thrown if the named code already exists.
		/// </exception>
		public static INamedCode CreateNamedCode(this ICode code, String namedCodeName, Boolean isHidden)
		{
			if (String.IsNullOrEmpty(namedCodeName))
			{
				throw new ArgumentException("namedCodeName must not be null or empty when creating new named Code.");
			}

			if (code.GetNamedCode(namedCodeName) != null)
			{
				throw new Exception("Named code already exists.");
			}

			// The new named code is returned already attached through Code. Callers do not need to
			// add it to the collection themselves.
			INamedCode newNamedCode = new INamedCode();

			newNamedCode.Code = code;
			newNamedCode.Name = namedCodeName;
			newNamedCode.String = "";
			newNamedCode.IsHidden = isHidden;

			// Hidden codes all share index -1 and stay out of the visible ordering.
			if (isHidden)
			{
				newNamedCode.Index = -1;
			}
			else
			{
				// Visible codes are appended after the highest index. For example, existing
				// indexes 0 and 2 give 3, and an empty collection gives 0.
				INamedCode namedCodeWithMaxIndex = code.NamedCodes.OrderByDescending(nc => nc.Index).FirstOrDefault();
				newNamedCode.Index = namedCodeWithMaxIndex == null ? 0 : namedCodeWithMaxIndex.Index + 1;
			}
			return newNamedCode;
		}

		/// <summary>
		/// Gets the named code of a certain code.
		/// If it does not exist yet, a new one will be created.
		/// </summary>
		/// <param name="code">The container's ICode.</param>
		/// <param name="namedCodeName">The name of the named code.</param>
		/// <returns>The named code.</returns>
		/// <exception cref="ArgumentException">
		/// Thrown whenever the namedCodeName is not valid.
		/// </exception>
		public static INamedCode GetOrCreateNamedCode(this ICode code, String namedCodeName)
		{
			return code.GetOrCreateNamedCode(namedCodeName, false);
		}

		/// <summary>
		/// Gets the named code of a certain code.
		/// If it does not exist yet, a new one will be created.
		/// </summary>
		/// <param name="code">The container's ICode.</param>
		/// <param name="namedCodeName">The name of the named code.</param>
		/// <param name="isHidden">Determines, whether the new field is hidden.
		/// Please note, that the hidden flag will only be effective, when the field does not exist and needs to be newly created.
		/// </param>
		/// <returns>The named code.</returns>
		/// <exception cref="ArgumentException">
		/// Thrown whenever the namedCodeName is not valid.
		/// </exception>
		public static INamedCode GetOrCreateNamedCode(this ICode code, String namedCodeName, Boolean isHidden)
		{
			// The isHidden flag only applies on creation. An existing code is returned unchanged.
			return code.GetNamedCode(namedCodeName) ?? code.CreateNamedCode(namedCodeName, isHidden);
		}

		/// <summary>
		/// Deletes the named code of a certain code.
		/// </summary>
		/// <param name="code">The container's ICode.</param>
		/// <param name="namedCodeName">The name of the named code to delete.</param>
		/// <exception cref="ArgumentException">
		/// Thrown whenever the namedCodeName is not valid.
		/// </exception>
		public static void DeleteNamedCode(this ICode code, String namedCodeName)
		{
			if (String.IsNullOrEmpty(namedCodeName))
			{
				throw new ArgumentException("namedCodeName must not be null.");
			}
			INamedCode namedCode = code.GetNamedCode(namedCodeName);
			// if existing, delete it.
			if (namedCode != null)
			{
				namedCode.Remove();
			}
		}
	}
}
