/*
 * Checks pre- and postconditions by throwing AssertionViolation whenever a check fails, so the
 * calling method stops at the first violated condition. Every overload is a static guard of the
 * same shape: it evaluates one comparison and, on failure, builds the exception either without a
 * message or with the caller's message. UMultiplicity uses these guards in its constructors, its
 * bound getters and its parser, so AssertionViolation is what those callers surface for bad input.
 * The derived Reject type declares no members, so calls made through it run this same code.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert
{
	/// <summary>
	/// Reject class that provides methods to assert pre-/post-conditions.
	/// Violations generally result in AssertionViolation exceptions being thrown
	/// that yield a stack trace and an optional error message.
	/// </summary>
	public class RejectWithException
	{
		/// <summary>
		/// Always rejects the method.
		/// </summary>
		/// <exception cref="AssertionViolation">
		/// Thrown always.
		/// </exception>
		public static void Always()
		{
			// Every call throws, so no statement after a call to Always is ever reached.
			throw new AssertionViolation();
		}


		/// <summary>
		/// Always rejects the method.
		/// </summary>
		/// <exception cref="AssertionViolation">
		/// Thrown always.
		/// </exception>
		public static void Always(string message)
		{
			// The message becomes the exception's Message. UMultiplicity.FromString uses this
			// overload to report a specifier it cannot match.
			throw new AssertionViolation(message);
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the condition is satisfied.
		/// </exception>
		public static void IfTrue(bool condition)
		{
			// The caller states the forbidden situation. For example, IfTrue(lower > upper) throws
			// for lower 5 and upper 3 and returns normally for 3 and 5.
			if (condition)
			{
				// A new exception is created per failure, and its stack trace starts at this throw
				// inside the guard, with the caller one frame below.
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the condition is satisfied.
		/// </exception>
		public static void IfTrue(bool condition, string message)
		{
			// UMultiplicity(int, int) calls this with lower > upper, so 3..2 is refused while 2..2
			// passes.
			if (condition)
			{
				// If the message is null, the exception's Message falls back to the framework's
				// default text for the type.
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the condition is not satisfied.
		/// </exception>
		public static void IfFalse(bool condition)
		{
			// The caller states the required situation, and a false value throws. For example,
			// IfFalse(list.Count > 0) throws for an empty list.
			if (!condition)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the condition is not satisfied.
		/// </exception>
		public static void IfFalse(bool condition, string message)
		{
			// UMultiplicity's Upper and Lower getters call this with IsUpperDefined and
			// IsLowerDefined. Reading an absent bound therefore throws instead of returning -1.
			if (!condition)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the object is 'null'.
		/// </exception>
		public static void IfNull(object o)
		{
			// Only a null reference throws; an empty string or an empty collection passes.
			if (o == null)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the object is 'null'.
		/// </exception>
		public static void IfNull(object o, string message)
		{
			if (o == null)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the object is NOT 'null'.
		/// </exception>
		public static void IfNotNull(object o)
		{
			// Throws for any non-null argument, including a boxed value type, because boxing a
			// non-nullable value always yields an instance. Only a null reference or an empty
			// Nullable passes.
			if (o != null)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the object is NOT 'null'.
		/// </exception>
		public static void IfNotNull(object o, string message)
		{
			if (o != null)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is zero.
		/// </exception>
		public static void IfZero(int i)
		{
			// The test is exact equality: only 0 throws, and both -1 and 1 pass.
			if (i == 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is zero.
		/// </exception>
		public static void IfZero(int i, string message)
		{
			if (i == 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">A long integer to check for zero.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is zero.
		/// </exception>
		public static void IfZero(long l)
		{
			// Overload resolution picks this version when the argument is long. The int literal 0
			// is promoted to 0L for the comparison.
			if (l == 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">An long integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is zero.
		/// </exception>
		public static void IfZero(long l, string message)
		{
			if (l == 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is not positive.
		/// </exception>
		public static void IfNotPositive(int i)
		{
			// Zero counts as not positive: 0 and -7 throw, while 1 passes.
			if (i <= 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is not positive.
		/// </exception>
		public static void IfNotPositive(int i, string message)
		{
			if (i <= 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is not positive.
		/// </exception>
		public static void IfNotPositive(long l)
		{
			// Uses the same boundary as the int version, so 0L throws and 1L returns normally.
			if (l <= 0)
			{
				throw new AssertionViolation();
			}
		}

	
		/// <summary>
		/// Rejects the method if the long integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is not positive.
		/// </exception>
		public static void IfNotPositive(long l, string message)
		{
			if (l <= 0)
			{
				throw new AssertionViolation(message);
			}
		}
        
        
        /// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is negative.
		/// </exception>
		public static void IfNegative(int i)
		{
			// The comparison is strict: 0 passes and -1 throws. IfNotPositive is the guard that
			// also refuses zero.
			if (i < 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the integer is negative.
		/// </exception>
		public static void IfNegative(int i, string message)
		{
			// UMultiplicity's constructors call this overload, so a negative lower bound throws
			// before any field is assigned.
			if (i < 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">A long integer to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is negative.
		/// </exception>
		public static void IfNegative(long l)
		{
			// A long argument such as -1L throws here; the int overload is never involved for a
			// long.
			if (l < 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the long integer is negative.
		/// </exception>
		public static void IfNegative(long l, string message)
		{
			if (l < 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the floating point number is negative.
		/// </exception>
		public static void IfNegative(float f)
		{
			// NaN is unordered, so f < 0 is false and NaN passes. Negative zero also passes
			// because -0.0f is not less than 0.
			if (f < 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the floating point number is negative.
		/// </exception>
		public static void IfNegative(float f, string message)
		{
			if (f < 0)
			{
				throw new AssertionViolation(message);
			}
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the double precision floating point number is negative.
		/// </exception>
		public static void IfNegative(double d)
		{
			// Follows the same IEEE rules as the float overload: NaN and -0.0 pass, and any value
			// below zero throws, however small.
			if (d < 0)
			{
				throw new AssertionViolation();
			}
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		/// <exception cref="AssertionViolation">
		/// Thrown if the double precision floating point number is negative.
		/// </exception>
		public static void IfNegative(double d, string message)
		{
			if (d < 0)
			{
				throw new AssertionViolation(message);
			}
		}
	}
}
