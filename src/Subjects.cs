/*
 * Holds one shared name-to-id map that MainForm's login fills. getSubjectid returns the id for a
 * name, or an empty string when the name is absent.
 */
using System.Collections.Generic;

namespace PelriRia
{
    /// <summary>
    /// 服務器發來的欄目列表：欄目名稱對應欄目編號。
    /// </summary>
    class Subjects : Dictionary<string, string>
    {
        public static readonly Subjects Instance = new Subjects();

        public string getSubjectid(string name)
        {
            string id;
            if (TryGetValue(name, out id))
                return id;
            else
                return "";
        }
    }
}
