/*
 * Adds predicate-based RemoveAll and Contains extensions to List<T>. RemoveAll walks from the end,
 * so each removal never shifts an index still to be checked, and it returns the number of items
 * removed.
 */
using System;
using System.Collections.Generic;

namespace Dalderel
{
    public static class Generics
    {
        public static int RemoveAll<T>(this List<T> list, Func<T, bool> match)
        {
            int result = 0;
            for (int i = list.Count - 1; i >= 0; i--)
                if(match(list[i]))
                {
                    list.RemoveAt(i);
                    result++;
                }

            return result;
        }

        public static bool Contains<T>(this List<T> list, Func<T, bool> match)
        {
            for (int i = 0; i < list.Count;i++ )
                if(match(list[i]))
                    return true;

            return false;
        }
    }
}
