using System;

namespace Sydavan.Console.UserControls
{
	/// <summary>
	/// InvalidIPAddress is a specialized FormatException.  
	/// The badIPAddress input parameter is designed to be display to the user
	/// as the offending address in a IPEditBox.
	/// Message should identify then that the problem is an invalid IP address
	/// and will be suffixed by badIPAddress in parenthesis.
	/// INNERException is a traditional exception and can be thrown from here.
	/// </summary>
	public class InvalidIPAddress : FormatException
	{
        /// <summary>
        /// The address is appended to the message in parentheses, so "Bad address" with "10.0.0"
        /// becomes "Bad address (10.0.0)".
        /// </summary>
        public InvalidIPAddress(string badIPAddress, string message, Exception innerException) 
			: base(message + " (" + badIPAddress + ")", innerException)
		{}
		public InvalidIPAddress(string badIPAddress, string message) 
			: base(message + " (" + badIPAddress + ")")
		{}
	}
}
