/*
 * Static helpers that each build one framework exception from their arguments and throw it; the
 * private constructor keeps the class from being instantiated.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Compression.Utils.Exceptions
{
	/// <summary>
	/// This class provides the mechanism to throw specific exceptions.
	/// </summary>
	internal class ThrowException
	{
		private ThrowException(){}

		public static void ThrowArgumentException(string message,string paramName,Exception innerExcept)
		{
			throw new ArgumentException(message,paramName,innerExcept);
		}
		
		/// <summary>
		/// This never returns normally, so callers' range checks can go straight on to array access
		/// after calling it.
		/// </summary>
		public static void ThrowArgumentOutOfRangeException(string paramName,object value,string message)
		{
			throw new ArgumentOutOfRangeException(paramName,value,message);
		}
		
		public static void ThrowLicenseException(Type type,object instance,string message)
		{
			throw new LicenseException(type,instance,message);
		}
		
	}
}
