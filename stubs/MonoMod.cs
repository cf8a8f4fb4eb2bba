// Stand-in for MonoMod (MonoMod.RuntimeDetour.HookGen), which hooks a compiled method at run time.
// The stand-in cannot rewrite compiled code, so a hookable method of the stand-in game asks
// HookEndpointManager for the chain of hooks added for it and runs through that chain.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();

        /// <summary>
        /// From now on every call of method runs through hookDelegate, whose first argument calls
        /// the original method, or the hook added before this one.
        /// </summary>
        public static void Add(MethodBase method, Delegate hookDelegate)
        {
            if (!hooks.TryGetValue(method, out List<Delegate> added))
            {
                hooks[method] = added = new List<Delegate>();
            }
            added.Add(hookDelegate);
        }

        /// <summary>
        /// The instance method with no arguments, wrapped in the hooks added for it: the last hook
        /// added runs first, and the original runs innermost.
        /// </summary>
        internal static Action<TSelf> Chain<TSelf>(MethodBase method, Action<TSelf> orig)
        {
            Action<TSelf> call = orig;
            if (hooks.TryGetValue(method, out List<Delegate> added))
            {
                foreach (Delegate hook in added)
                {
                    Action<TSelf> next = call;
                    call = self => hook.DynamicInvoke(next, self);
                }
            }
            return call;
        }
    }
}
