/*
 * Draws values at random from a set of finite pools, each holding one value, a remaining count and
 * a minimum number of draws. Before every draw, GetValue rebuilds cumulative weights from the
 * remaining counts, so a pool's chance is proportional to how many items it has left. While any
 * pool still owes its minimum, only those pools get a weight and can be picked. A pool is dropped
 * once its count reaches zero, and with no pools left the default value is returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolValues<T> 
{
    public static int MAX_AMOUNT = 10000;
    public static int MAX_POOLS = 10000;

    bool minsCompleted;
    int maxWeight;
    List<PoolValue<T>> pools;
    T defValue;
    
    public bool HasMoreValues { get; private set; }

    public PoolValues(T defValue)
    {
        this.defValue = defValue;
        this.pools = new List<PoolValue<T>>();
        minsCompleted = true;
        HasMoreValues = false;
    }

    public T GetValue()
    {
        T value = defValue;
        int numP = pools.Count;
        if(numP > 0)
        {
            UpdatePools(numP);
            // Random.Range with ints excludes the top, so rand runs from 0 to maxWeight-1. With
            // amounts 3 and 5 the weights are 3 and 8, and a rand of 4 fails the first test and
            // picks the second pool.
            int rand = Random.Range(0, maxWeight);
            PoolValue<T> chosenPool = null;

            for(int i = 0; i < numP; i++)
            {
                chosenPool = pools[i];
                if(rand < chosenPool.Weight)
                    break;
            }

            value = chosenPool.GetValue();

            if (!chosenPool.HasMoreValues) {
                pools.Remove(chosenPool);
                HasMoreValues = pools.Count > 0;
            }
        }
        return value;
    }

    void UpdatePools(int numP)
    {
        maxWeight = 0;
        // Once every minimum has been met this flag stays true and the scan is skipped, until
        // AddValue adds a pool with a positive minimum.
        if (minsCompleted) {
            UpdateWeights(numP);
            return;
        }

        minsCompleted = true;
        for(int i = 0; i < numP; i++) {
            if (!pools[i].HasDispensedMin) {
                minsCompleted = false;
                break;
            }
        }
        if (!minsCompleted) {
            UpdateMinWeights(numP);
            return;
        }
        UpdateWeights(numP);
    }

    void UpdateWeights(int numP)
    {
        for (int i = 0; i < numP; i++) {
            PoolValue<T> pool = pools[i];
            maxWeight += pool.Amount;
            pool.Weight = maxWeight;
        }
    }

    void UpdateMinWeights(int numP)
    {
        for (int i = 0; i < numP; i++) {
            PoolValue<T> pool = pools[i];
            if (!pool.HasDispensedMin) {
                maxWeight += pool.Amount;
                pool.Weight = maxWeight;
            } else {
                // A weight of -1 can never exceed rand, which is at least zero, so the selection
                // loop passes over these pools.
                pool.Weight = -1;
            }
        }
    }

    public bool AddValue(T value, int minDispensed, int amount)
    {
        // Amount must lie from 1 to MAX_AMOUNT-1; otherwise the pool is rejected, an error is
        // logged and false is returned.
        if(pools.Count < MAX_POOLS && amount < MAX_AMOUNT && amount > 0)
        {
            PoolValue<T> pool = new PoolValue<T>(value, minDispensed, amount);
            pools.Add(pool);
            if (minsCompleted && minDispensed > 0)
            {
                minsCompleted = false;
            }
            if (!HasMoreValues)
            {
                HasMoreValues = true;
            }
            return true;
        }
        Debug.LogError("POOL EXCEEDS MAX VALUES OR AMOUNT < 1, NOT ADDED");
        return false;
    }

    class PoolValue<T1>
    {
        int minDispensed;
        T1 value;

        public bool HasDispensedMin { get; private set; }
        public bool HasMoreValues { get; private set; }
        public int Amount { get; private set; }
        public int Weight { get; set; }

        public PoolValue(T1 value, int minDispensed, int amount)
        {
            this.value = value;
            Amount = amount;
            this.minDispensed = minDispensed;
            HasDispensedMin = minDispensed < 1;
            HasMoreValues = true;
        }

        public T1 GetValue()
        {
            Amount -= 1;
            minDispensed -= 1;
            HasDispensedMin = minDispensed < 1;
            HasMoreValues = Amount > 0;
            return value;
        }
    }
}
