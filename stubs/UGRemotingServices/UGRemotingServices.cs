// Stand-in for the remoting services that run inside NX: the session handles of the stand-in NX session; scripts are not run.
using System.Collections.Generic;
using NXOpen;
using NXOpen.UF;

namespace Welvarix.BizBase.UGRemotingServices
{
    public class UGSession
    {
        private static readonly UGSession m_Instance = new UGSession();

        public static UGSession GetInstance()
        {
            return m_Instance;
        }

        public UFSession TheUFSession
        {
            get { return UFSession.GetUFSession(); }
        }

        public UI TheUI
        {
            get { return UI.GetUI(); }
        }

        public Session TheSession
        {
            get { return Session.GetSession(); }
        }
    }

    public class ScriptExecuter
    {
        private static readonly ScriptExecuter m_Instance = new ScriptExecuter();

        public static ScriptExecuter GetInstance()
        {
            return m_Instance;
        }

        /// <summary>The last script handed in, by function name.</summary>
        public Dictionary<string, string> Scripts { get; } = new Dictionary<string, string>();

        /// <summary>Records the script and returns the parameters (name → code, value, default value) unchanged.</summary>
        public Dictionary<string, object[]> Execute(string functionName, string script, Dictionary<string, object[]> parameters, Session session)
        {
            Scripts[functionName] = script;
            return parameters;
        }
    }
}
