namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert
{
	/// <summary>
	/// Reject class that provides methods to assert pre-/post-conditions.
	/// This class will not catch any conditions but ignores all assertions.
	/// </summary>
	public class RejectIgnore
	{
		/// <summary>
		/// Always rejects the method.
		/// </summary>
		public static void Always()
		{
		}


		/// <summary>
		/// Always rejects the method.
		/// </summary>
		public static void Always(string message)
		{
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		public static void IfTrue(bool condition)
		{
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		public static void IfTrue(bool condition, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		public static void IfFalse(bool condition)
		{
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		public static void IfFalse(bool condition, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		public static void IfNull(object o)
		{
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNull(object o, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		public static void IfNotNull(object o)
		{
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotNull(object o, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		public static void IfZero(int i)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		public static void IfZero(int i, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">A long integer to check for zero.</param>
		public static void IfZero(long l)
		{
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">An long integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		public static void IfZero(long l, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		public static void IfNotPositive(int i)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotPositive(int i, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the super long integer long is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		public static void IfNotPositive(long l)
		{
		}


		/// <summary>
		/// Rejects the method if the super long integer long is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">A  long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotPositive(long l, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		public static void IfNegative(int i)
		{
		}


		/// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(int i, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">A long integer to check for negativeness.</param>
		public static void IfNegative(long l)
		{
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(long l, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		public static void IfNegative(float f)
		{
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(float f, string message)
		{
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		public static void IfNegative(double d)
		{
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(double d, string message)
		{
		}
	}
}
