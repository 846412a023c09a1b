// Stand-in for UnityEngine.SortingLayer: gives each layer name a stable id ("Default" is 0, others
// numbered in the order they are first asked for); StandIn.Engine.Reset forgets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        static SortingLayer()
        {
            StandIn.Engine.OnReset += () => s_Ids.Clear();
        }

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default")
            {
                return 0;
            }
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }
    }
}
