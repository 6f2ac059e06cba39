/*
 * Serializable item record: id, optional class, bundled currency amounts and item ids, per-store
 * product ids, and store metadata.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

[Serializable]
public class IAPCoreItem
{
    public string ItemId;

    public string ItemClass;

    public Dictionary<string, uint> BundledCurrencies;

    public List<string> BundledItems;

    public IAPStoreIds StoreIds;

    public ProductMetadata StoreMetadata;

    /// <summary>
    /// Only id and class are set; the other fields stay null until assigned.
    /// </summary>
    public IAPCoreItem(string id, string itemClass = null)
    {
        ItemId = id;
        ItemClass = itemClass;
    }
}

[Serializable]
public class IAPStoreIds
{
    public string GooglePlayId;
    public string AppStoreId;
}
