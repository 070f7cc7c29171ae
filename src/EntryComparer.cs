/*
 * Orders file system entries by their Name using the culture-sensitive String.CompareTo.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IxriTix
{
    public class EntryComparer<T> : IComparer<T> where T : FileSystemInfo
    {
        public int Compare(T a, T b)
        {
            return a.Name.CompareTo(b.Name);
        }
    }
}
