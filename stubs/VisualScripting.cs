// Stand-in for Unity's Visual Scripting package, not available here: its null check only.
namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>True for null and for a destroyed engine object.</summary>
        public static bool IsUnityNull(this object obj) => obj == null || (obj is UnityEngine.Object o && o == null);
    }
}
