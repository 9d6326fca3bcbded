using System.Text;
using UnityEngine;

namespace Host
{
    public static class EditorScene
    {
        public static void Build()
        {
        }

        public static void Show(StringBuilder screen)
        {
        }
    }
}
