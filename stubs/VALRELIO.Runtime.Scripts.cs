// Stand-in for the platform's script engine (VALRELIO.Runtime.Scripts), which is not part of this library.
// Only VALRELIOEntity.Initialize() names it, and nothing calls that method; no engine exists here, and asking for one says so.
using System;

namespace VALRELIO.Runtime.Scripts
{
    public interface IScriptContext
    {
    }

    public interface IScriptEngine
    {
        void Run(IScriptContext context, string script);
    }

    public class ScriptEngineManager
    {
        private static readonly ScriptEngineManager _manager = new ScriptEngineManager();

        public static ScriptEngineManager Manager
        {
            get { return _manager; }
        }

        public IScriptEngine GetScriptEngine(string name, bool throwIfNotFound)
        {
            if (throwIfNotFound)
            {
                throw new NotSupportedException("替身中没有可用的脚本引擎：" + name);
            }
            return null;
        }
    }
}

namespace VALRELIO.Runtime.Scripts.Expression
{
    public static class ScriptExpressionContextManager
    {
        public static IScriptContext CreateScriptContext()
        {
            return new ScriptContext();
        }

        private class ScriptContext : IScriptContext
        {
        }
    }
}
