/*
 * Small numeric helpers for rounding, random numbers and range remapping.
 */
using UnityEngine;

public static class MathHelpers
{
    /// <summary>
    /// Rounds to the nearest multiple of zeros: 1234 with 100 gives 12.34, then 12, then 1200.
    /// </summary>
    public static int RoundInt(float value, int zeros)
    {
        value = value / zeros;
        return Mathf.RoundToInt(value) * zeros;
    }
    
    /// <summary>
    /// Averages dispersion integer draws from min to max inclusive (Range excludes its upper bound,
    /// hence +1); more draws cluster nearer the middle, and the average is truncated.
    /// </summary>
    public static int RandomNormal(int min, int max, int dispersion)
    {
        int value = 0;
        for (int i = 0; i < dispersion; i++)
        {
            value += UnityEngine.Random.Range(min, max + 1);
        }
		
        return value / dispersion;
    }
    
    /// <summary>
    /// Linear remap without clamping: 5 mapped from 0–10 to 0–100 gives 50; equal input bounds
    /// return outRangeA.
    /// </summary>
    public static float SetRange(this float value, float inRangeA, float inRangeB, float outRangeA, float outRangeB)
    {
        if (inRangeA == inRangeB)
        {
            return outRangeA;
        }
        
        return (value - inRangeA) * ((outRangeB - outRangeA) / (inRangeB - inRangeA)) + outRangeA;
    }
    
    /// <summary>
    /// Picks an index with probability weight / total: weights 1 and 3 draw 0–3, where 0 gives
    /// index 0 and 1–3 give index 1.
    /// </summary>
    public static int WeightedRandom(params int[] weitghs)
    {
        int totalWeight = 0;
        for (int index = 0; index < weitghs.Length; ++index)
        {
            totalWeight += weitghs[index];
        }
			
        int randomWeight = UnityEngine.Random.Range(0, totalWeight);
        for (int index = 0; index < weitghs.Length; ++index)
        {
            randomWeight -= weitghs[index];
            if (randomWeight < 0)
            {
                return index;
            }
        }
			
        return 0;
    }
}
