/*
 * Returns a random float between min and max, unless randomValue has been set, in which case that
 * fixed value is returned whatever range is asked for.
 */
using System;
using UnityEngine;

namespace CalbeTia
{
    public class Math : UnityEngine.Object
    {
        public static float? randomValue = null;
        static public float Random(float min, float max)
        {
            if (randomValue != null)
            {
                return randomValue.Value;
            }
            return UnityEngine.Random.Range(min, max);
        }
    }
}
