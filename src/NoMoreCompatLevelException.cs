/*
 * Plain Exception subclass carrying a fixed message about exhausted compatibility levels.
 */
using System;

namespace IxriTix
{

    [Serializable]
    public class NoMoreCompatLevelException : Exception
    {
        public NoMoreCompatLevelException() : base("Exhausted available compatibility levels")
        {
        }
    }
}
