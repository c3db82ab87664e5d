using System;

namespace AskMyAvatar
{
    /// <summary>
    /// Random numbers for the game.  Safe to call from the loading thread.
    /// </summary>
    public static class RNG
    {
        /// <summary>
        /// min to max, max included (callers index lists with Count - 1).
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            // An inverted range returns min instead of letting Random throw.
            if (max < min)
                return min;

            // Next excludes its upper bound, so (0, 2) yields 0, 1 or 2.
            return Random.Shared.Next(min, max + 1);
        }

        public static float GetRandomFloat(float min, float max)
        {
            return min + (float)Random.Shared.NextDouble() * (max - min);
        }
    }
}
