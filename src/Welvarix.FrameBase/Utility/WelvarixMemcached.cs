using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Welvarix.FrameBase.Utility
{
    /// <summary>
    /// Objects shared by the parts of a run, by key (in this process).
    /// </summary>
    public static class WelvarixMemcached
    {
        private static readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

        public static object GetValue(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Null when the key is missing or holds another type.
        /// </summary>
        public static T GetValue<T>(string key) where T : class
        {
            return GetValue(key) as T;
        }

        public static bool SetValue(string key, object value)
        {
            values[key] = value;
            return true;
        }

        public static bool Remove(string key)
        {
            object value;
            return values.TryRemove(key, out value);
        }
    }

    /// <summary>
    /// Which optimization (MDO) steps of each workflow instance are running.
    /// </summary>
    public static class StateManager
    {
        private static readonly ConcurrentDictionary<Tuple<Guid, Guid>, bool> states = new ConcurrentDictionary<Tuple<Guid, Guid>, bool>();

        public static void SetMdoState(Guid workflowId, Guid activityId, bool running)
        {
            states[Tuple.Create(workflowId, activityId)] = running;
        }

        public static bool IsAnyMdoInRun(Guid workflowId)
        {
            return states.Any(s => s.Key.Item1 == workflowId && s.Value);
        }
    }
}
