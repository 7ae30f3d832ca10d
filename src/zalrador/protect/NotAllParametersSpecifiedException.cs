using System;

namespace zalrador.protect
{
	/// <summary>
	/// A specific exception object to serve when not all the required parameters are specified when creating a new thread.
	/// </summary>
	public class NotAllParametersSpecifiedException : Exception
	{
		/// <summary>
		/// Carries no message; the type alone signals the missing parameters.
		/// </summary>
		public NotAllParametersSpecifiedException()
		{	// create new object
		}
	}
}
