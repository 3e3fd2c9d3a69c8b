/*
 * Registers the serialized store catalogue and store settings assets in ScriptableObjectsPool,
 * returns the pooled instance for a given asset, and resets every pooled settings instance. Init
 * should run first so that the pool holds them.
 */
using System;
using DB;
using UnityEngine;

[Serializable]
public class StoreCataloguesManager
{
    [SerializeField] 
    StoreCatalogue[] storeCatalogues;
    [SerializeField] 
    StoreSettings[] storeSettings;


    public void Init()
    {
        // Add scriptable object to ScriptableObjectsPool
        foreach (var s in storeCatalogues)
        {
            // The return value is discarded; the call is made only to register the asset in the
            // pool.
            GetInstance(s);
        }

        foreach (var s in storeSettings)
        {
            GetInstance(s);
        }
    }

    public StoreCatalogue GetInstance(StoreCatalogue desiredInstance)
    {
        StoreCatalogue instance = desiredInstance;

        // A null asset passes through unchanged, without touching the pool.
        if (desiredInstance != null)
        {
            instance = ScriptableObjectsPool.AddScriptableObjectToPool(desiredInstance);
        }

        return instance;
    }
    public StoreSettings GetInstance(StoreSettings desiredInstance)
    {
        StoreSettings instance = desiredInstance;

        if (desiredInstance != null)
        {
            instance = ScriptableObjectsPool.AddScriptableObjectToPool(desiredInstance);
        }

        return instance;
    }

    public void ResetStoreSettings()
    {
        foreach (var s in storeSettings)
        {
            var store = GetInstance(s);

            if (store != null)
            {
                // The reset is applied to the pooled instance, not to the serialized asset, and
                // null entries are skipped.
                store.Reset();
            }
        }
    }
}
