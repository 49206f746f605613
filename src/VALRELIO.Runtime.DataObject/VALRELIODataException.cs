using VALRELIO.Runtime.Common;
using System;

namespace VALRELIO.Runtime.DataObject
{
	/// <summary>
	/// The overloads without parameters pass null, which reaches the base as a null array, not as
	/// an array holding one null element.
	/// </summary>
	public class VALRELIODataException : VALRELIORuntimeException
    {
		/// <summary>
		/// Returned as ErrorCodePrefix for every instance, whatever error code it carries.
		/// </summary>
		const string PREFIX = "DATA";

        /// <summary>
        /// initializes exception with specified error code and message
        /// </summary>        
        /// <param name="errorCode">error message</param>
        public VALRELIODataException(string errorCode)
			: this(errorCode, null)
        { }

        /// <summary>
        /// initializes exception with specified error code and message
        /// </summary>
        /// <param name="errorCode">error message</param>
        /// <param name="parameters">parameters</param>
        public VALRELIODataException(string errorCode, params object[] parameters)
            : base(errorCode, parameters)
        { }

        /// <summary>
        /// initializes exception with specified error message, 
        /// inner exception
        /// </summary>
        /// <param name="innerException">inner exception</param>
        /// <param name="errorCode">error message</param>
        public VALRELIODataException(Exception innerException, string errorCode) :
            base(innerException, errorCode, null)
        { }

        /// <summary>
        ///  initializes exception with specified error message, 
		/// inner exception and params
        /// </summary>
        /// <param name="innerException">inner exception</param>
        /// <param name="errorCode">error code</param>
        /// <param name="parameters">parameters</param>
        public VALRELIODataException(Exception innerException, string errorCode, params object[] parameters) :
            base(innerException, errorCode, parameters)
        { }

		protected override string ErrorCodePrefix
		{
			get { return PREFIX; }
		}
	}
}
