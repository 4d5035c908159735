using System.Collections.Generic;
using UnityEngine;

namespace Prototype
{
    public static class ListExtensions
    {
        /// <summary>
        /// The element stays in the list.
        /// </summary>
        public static T GetRandomElement<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
