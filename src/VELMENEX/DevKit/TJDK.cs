using System.Collections.Generic;
using UnityEngine;

namespace VELMENEX.DevKit
{
    /// <summary>
    /// The GameObject named "TJDK" holds the SDK components and receives the Java callbacks.
    /// </summary>
    public class TJDK
    {
        private static GameObject go;

        /// <summary>
        /// Found by name, created when missing; the cached object is looked up again once it has
        /// been destroyed.
        /// </summary>
        public static GameObject GO
        {
            get
            {
                if (!go)
                {
                    go = GameObject.Find("TJDK");
                    if (!go)
                    {
                        go = new GameObject("TJDK");
                    }
                }
                return go;
            }
        }

        /// <summary>
        /// The TJDK object's components of type T, each inited (once) before they are returned.
        /// </summary>
        public static T[] GetComponentsWithInit<T>() where T : KBI<T>
        {
            var components = new List<T>(GO.GetComponents<T>());
            foreach (var component in components)
            {
                component.DoInit();
            }
            return components.ToArray();
        }
    }
}
