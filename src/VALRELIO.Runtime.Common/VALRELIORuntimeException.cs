/*
 * Runtime exception that stores an error code and its parameters and builds its message from them
 * as prefix-code [parameters]. Subclasses change only the prefix.
 */
using System;

namespace VALRELIO.Runtime.Common
{
    /// <summary>
    /// 运行期异常基类：携带错误码及其参数
    /// </summary>
    public class VALRELIORuntimeException : Exception
    {
        const string PREFIX = "RUNTIME";

        private readonly string _errorCode;
        private readonly object[] _parameters;

        public VALRELIORuntimeException(string errorCode, params object[] parameters)
            : this(null, errorCode, parameters)
        {
        }

        public VALRELIORuntimeException(Exception innerException, string errorCode, params object[] parameters)
            : base(errorCode, innerException)
        {
            _errorCode = errorCode;
            // An explicit null parameter array becomes an empty one, so string.Join in Message
            // always has an array to join.
            _parameters = parameters ?? new object[0];
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode
        {
            get { return _errorCode; }
        }

        public override string Message
        {
            // Replaces the base message, which is just the code. Code "E01" with parameters 3 and
            // "x" gives "RUNTIME-E01 [3, x]"; with no parameters it gives "RUNTIME-E01 []".
            get { return ErrorCodePrefix + "-" + _errorCode + " [" + string.Join(", ", _parameters) + "]"; }
        }

        /// <summary>
        /// Subclasses override this to change the first segment of Message.
        /// </summary>
        protected virtual string ErrorCodePrefix
        {
            get { return PREFIX; }
        }
    }
}
