/*
 * Holds one attachment string per instance; the empty constructor leaves it null until a caller
 * assigns it.
 */
using System.Runtime.CompilerServices;

namespace PrinoVex.Archiving.Engine
{
    public class ThreadData
    {
        public string strAttachment;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreadData()
        {
        }
    }
}
