/*
 * Models how many items a relationship end allows: a lower bound plus either an upper bound or an
 * unlimited flag, with -1 marking an absent bound. FromString parses text such as "0..1", "2" or
 * "*" and hands it to one of the three constructors. ToString renders the bounds back in the same
 * notation. Invalid bounds and unparsable text raise AssertionViolation through
 * RejectWithException.
 */
using System;
using System.Text.RegularExpressions;

using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;


namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
	/// <summary>
	/// This class encapsulates the semantics of multiplicities of one-to-n relationships.
	/// This abstraction simplifies the management of different multiplicity types 
	/// (i.e. 0..*, 1..*, 0, n, 1, 0..1, ...) and allows to generalize methods that handle such lists of objects.
	/// </summary>
	public class UMultiplicity
	{	
		/// <summary>
		/// Regular expression used to parse multiplicity specifiers.
		/// </summary>
		private static Regex reMultiplicitySpecifier = new Regex("(\\d+|\\*)(\\.\\.(\\d+|\\*))?",  RegexOptions.Compiled | RegexOptions.Singleline);

		#region fields

		/// <summary>
		/// These initial values are always overwritten by every constructor.
		/// </summary>
		private bool unlimited = false;
		private int lower = 1;
		private int upper = 1;

		#endregion

		#region constructors
		
		/// <summary>
		/// Both bounds stay -1, so IsLowerDefined is false and ToString gives "*".
		/// </summary>
		public UMultiplicity()
		{
			// 0..*
			lower = -1;
			upper = -1;
			unlimited = true;
		}

		public UMultiplicity(int lower)
		{
			// lower..* 
			Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfNegative(lower,"Lower bound must not be negative.");
			this.lower = lower;
			upper = -1;
			unlimited = true;
		}

		/// <summary>
		/// Since lower is not negative and not above upper, upper is at least 0 too, so both bounds
		/// are defined. For example, (0, 1) prints "0..1" and (2, 2) prints "2".
		/// </summary>
		public UMultiplicity(int lower, int upper)
		{
			// lower..upper
			Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfNegative(lower,"Lower bound must not be negative.");
			Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfTrue(lower>upper,"Lower bound must not be larger than upper bound.");
			this.lower = lower;
			this.upper = upper;
			unlimited = false;
		}

		#endregion

		#region properties

		public bool IsUpperDefined
		{
			get
			{
				// Only the constructors without an upper argument leave upper at -1.
				return upper>=0;
			}
		} 

		public int Upper
		{
			get
			{
				Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfFalse(IsUpperDefined,"Property 'Upper' may only be queried for Multiplicities with a defined upper bound.");
				return upper;
			}
		} 

		public bool IsLowerDefined
		{
			get
			{
				return lower>=0;
			}
		} 

		public int Lower
		{
			get
			{
				Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfFalse(IsLowerDefined,"Property 'Lower' may only be queried for Multiplicities with a defined lower bound.");
				return lower;
			}
		} 

		public bool IsExactlyOne
		{
			get
			{
				// True only for a 1..1 instance built with two bounds.
				return lower==upper && upper==1 && !unlimited;
			}
		} 

		public bool IsMaximalOne
		{
			get
			{
				// True for both 0..1 and 1..1.
				return upper==1 && !unlimited;
			}
		} 

		public bool IsUnlimited
		{
			get
			{
				return unlimited;
			}
		} 

		public bool AllowsMany
		{
			get
			{
				if(unlimited)
				{
					return true;
				}
				// For example, 0..2 allows many while 0..1 does not.
				if(upper>1)
				{
					return true;
				}
				return false;
			}
		} 

		#endregion

		#region operations

	/// <summary>
	/// Provides the standard string representation for cardinalities.
	/// </summary>
	/// <returns>A string representing the current multiplicity.</returns>
		public override string ToString()
		{
			// For example, lower 0 with no upper gives "0..*", 3..4 gives "3..4", and equal bounds
			// 1..1 collapse to "1".
			System.Text.StringBuilder s = new System.Text.StringBuilder(6);
			if(IsLowerDefined)
			{
				s.Append(lower);
				if(IsUpperDefined && lower==upper)
				{
					return s.ToString();
				}
				s.Append("..");
				if(IsUpperDefined)
				{
					s.Append(upper);
				}
				else
				{
					s.Append("*");
				}
			}
			else
			{
				s.Append("*");
			}
			return s.ToString();
		}

		public static UMultiplicity FromString(string multiplicitySpecifier)
		{
			// store backup variables
			bool upperIsUnlimited = false;
			bool lowerIsUnlimited = false;
			int upper = -1;
			int lower = -1;

			// use RegEx to check overall format of the Multiplicity specifier string first
			Match m = reMultiplicitySpecifier.Match(multiplicitySpecifier);
			// The pattern takes digits or '*', optionally followed by '..' and another
			// digits-or-'*' group.
			if(!m.Success)
			{
				Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.Always("Illegal format of multiplicity specifier.");  
			} 

			// now find out the kind of Multiplicity, including verifying that if 
			// the lower bound was * the upper bound must also be *.
			String lowerString = m.Groups[1].Value;
			String upperString = null;
			// Group 3 is empty when the specifier has no '..' part, as in "2" or "*".
			bool hasUpperBound = m.Groups[3].Length > 0;
			if(hasUpperBound)
			{
				upperString = m.Groups[3].Value;
				// A '*' on the upper side sets lowerIsUnlimited, and a '*' on the lower side sets
				// upperIsUnlimited below. The checks and branches further down read both flags in
				// that sense.
				if(upperString.Equals("*"))
				{
					lowerIsUnlimited = true;
				}
				else
				{
					// Int32.Parse throws OverflowException for a digit run beyond the int range.
					upper = Int32.Parse(upperString);
				}
			}

			if(lowerString.Equals("*"))
			{
				upperIsUnlimited = true;
			}
			else
			{
				lower = Int32.Parse(lowerString);
			}
			// Refuses a '*' lower bound with a numeric upper bound, as in "*..3". "*..*" passes
			// because its upper side is '*' too.
			Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert.RejectWithException.IfTrue(hasUpperBound & upperIsUnlimited & ! lowerIsUnlimited,"If lower bound is '*', upper bound must also be '*'.");
			
			// Both "*" and "*..*" end here in the parameterless form.
			if(upperIsUnlimited)
			{
				return new UMultiplicity();
			}
			else if(lowerIsUnlimited)
			{
				// For example, "0..*" gives lower 0 with no upper bound.
				return new UMultiplicity(lower);
			}
			else
			{
				if(!hasUpperBound)
				{
					// A single number means an exact count, so "2" becomes 2..2.
					upper = lower;
				}
				// The constructor's guards throw for input such as "3..2".
				return new UMultiplicity(lower, upper);
			}
		}
    
		/// <summary>
		/// Parses sample specifiers and discards the results. Each sample is valid, so a run
		/// completes without an exception.
		/// </summary>
		public static void Main()
		{
    
			FromString("0..1");
			FromString("0..*");
			FromString("1..6");
			FromString("*");
			FromString("1");
			FromString("1..1");
			FromString("37..37");
			FromString("2");
			FromString("*..*");
			FromString("3..4");
		}

		#endregion
	}
}
