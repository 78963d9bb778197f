/*
 * Thin wrappers over UnityEngine.Random that make integer ranges include both ends and build
 * arrays and strings from repeated calls. The array and string builders call the single-value
 * methods, so they share their range rules.
 */
using UnityEngine;

namespace ixdetix.RandomGenerator
{
    public static class RandomGenerator
    {
        #region Range (limited) generators
        public static float GenerateFloat(float min, float max)
        {
            // Float Range includes both min and max.
            return Random.Range(min, max);
        }

        public static int GenerateInt(int min, int max)
        {
            // Int Range excludes its upper bound, so +1 makes max inclusive: GenerateInt(1, 6)
            // returns 1 to 6.
            return Random.Range(min, max + 1);
        }
        #endregion

        #region Limited to zero generators
        public static float GenerateFloat(float max)
        {
            // Returns a value from 0 to max, both included.
            return Random.Range(0, max);
        }

        public static int GenerateInt(int max)
        {
            // Returns 0 to max inclusive, so GenerateInt(255) gives 0 to 255.
            return Random.Range(0, max + 1);
        }
        #endregion

        #region Array generators
        public static float[] GenerateFloatArray(float min, float max, int length)
        {
            // length must not be negative.
            float[] arr = new float[length];
            for(int i = 0; i < length; ++i)
            {
                arr[i] = GenerateFloat(min, max);
            }
            return arr;
        }

        public static int[] GenerateIntArray(int min, int max, int length)
        {
            int[] arr = new int[length];
            for (int i = 0; i < length; ++i)
            {
                arr[i] = GenerateInt(min, max);
            }
            return arr;
        }
        #endregion

        #region String generators
        public static string GenerateString(int length)
        {
            string text = string.Empty;
            for (int i = 0; i < length; ++i)
            {
                // Each character has a code from 0 to 255, control characters included; a length
                // of 0 gives an empty string.
                text += (char)GenerateInt(255);
            }
            return text;
        }

        public static string[] GenerateStringArray(int stringLength, int arrayLength)
        {
            string[] arr = new string[arrayLength];
            for(int i = 0; i < arrayLength; ++i)
            {
                arr[i] = GenerateString(stringLength);
            }
            return arr;
        }
        #endregion
    }
}
