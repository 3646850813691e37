/*
 * Tracks a shared static set of lock owners. Locking stays active while any owner remains,
 * repeated Lock calls by one owner count once, and Unlock with all set clears every owner.
 */
using System.Collections.Generic;

namespace Mosframe
{
    /// <summary> Named locks held by objects: Lock(owner) until Unlock(owner). </summary>
    public static class xLock
    {
        static readonly HashSet<object> owners = new HashSet<object>();

        public static bool IsLocked { get { return owners.Count > 0; } }
        public static bool IsLock(object owner) { return owners.Contains(owner); }
        public static void Lock(object owner) { owners.Add(owner); }
        public static void Unlock(object owner, bool all = false)
        {
            if (all) owners.Clear();
            else owners.Remove(owner);
        }
    }
}
