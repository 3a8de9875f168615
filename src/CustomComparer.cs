/*
 * Orders path strings by file name alone, descending by ordinal comparison, by passing y before x.
 */
using System;
using System.Collections;
using System.IO;

namespace PelriRia
{
    /// <summary>
    /// 按文件名倒序排列文件路徑，最新的在前。
    /// </summary>
    class CustomComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return String.CompareOrdinal(Path.GetFileName((string)y), Path.GetFileName((string)x));
        }
    }
}
