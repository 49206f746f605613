/*
 * Keeps a per-thread stack of scopes. Each new instance records the previous Current and its own
 * nesting depth, becomes Current, and restores the previous scope when disposed. Scopes must be
 * disposed in reverse order of creation, which Dispose enforces by comparing depths.
 */
using System;
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 实体属性事件上下文，如果在该类的上下文中，将不执行事件。 
    /// 该类存在于GTPEntity中通过原生set、get存取属性值的情况下使用。
    /// </summary>
    public class DisablePropertyEventScope : IDisposable
    {
        private static IGTPLog logger = VALRELIOLogManager.GetLogger<DisablePropertyEventScope>();
        /// <summary>
        /// Both statics are thread-static, so opening or disposing a scope on one thread never
        /// changes Current or the depth on another.
        /// </summary>
        [ThreadStatic]
        private static DisablePropertyEventScope _current = null;
        [ThreadStatic]
        private static int _recursiveLevel = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DisablePropertyEventScope()
        {
            _preScope = _current;
            _currentLevel = ++_recursiveLevel;
            _current = this;
        }

        /// <summary>
        /// 获取当前实体属性事件执行上下文
        /// </summary>
        public static DisablePropertyEventScope Current
        {
            get
            {
                return _current;
            }
        }

        private DisablePropertyEventScope _preScope;
        private int _currentLevel;

        private bool _disposed = false;
        /// <summary>
        /// 销毁本实体属性事件上下文
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                // Example: A opens at level 1 and B at level 2; disposing A first finds level 2
                // and throws, while disposing B then A succeeds. A second Dispose on the same
                // instance does nothing.
                if (_recursiveLevel != this._currentLevel)
                {
                    logger.WriteTraceLog(LogLevel.Error, "上下文作用域没有按照后进先出的方式退出");
                    throw new System.InvalidOperationException("上下文作用域没有按照后进先出的方式退出");
                }
                _recursiveLevel--;
                _current = _preScope;
                _disposed = true;
            }
        }

    }
}
