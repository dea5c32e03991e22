using UnityEngine;

namespace GlobalFunctions
{
    public static class Sortfunktions
    {
        /// <summary>
        /// Name of the scene object that gathers spawned effects and decals.
        /// </summary>
        public const string sortingObjName = "SortingObj";

        /// <summary>
        /// Moves obj under the scene's sorting object, keeping its world position. Without one in
        /// the scene obj stays where it is.
        /// </summary>
        public static void MakeObjParentToSortingObj(GameObject obj)
        {
            GameObject sortingObj = GameObject.Find(sortingObjName);
            if (sortingObj != null)
            {
                obj.transform.SetParent(sortingObj.transform, true);
            }
        }
    }
}
