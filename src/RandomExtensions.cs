/*
 * In-place Fisher–Yates shuffle on System.Random, which BuildPack uses to mix a pack's cards.
 */
using System;

/// <summary>
/// Info at https://stackoverflow.com/questions/108819/best-way-to-randomize-an-array-with-net
/// </summary>
public static class RandomExtensions
{
    public static void Shuffle<T>(this Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            // k falls in 0..n after the decrement, so slot n swaps with an unshuffled slot or
            // itself.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}
