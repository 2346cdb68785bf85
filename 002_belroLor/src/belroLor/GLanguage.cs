/*
 * Exposes a virtual key-to-text dictionary; this base version returns null instead of entries.
 */
using System.Collections.Generic;

namespace belroLor
{
    public class GLanguage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual Dictionary<string, string> GetLanguage()
        {
            return null;
        }
    }
}
