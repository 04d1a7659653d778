using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class StoreItemData
    {
        public string sku;
        public string name;
        public string description;
        public StoreItemType type_id;
        public System.Int64 diamonds_total;
        public System.Int64 chips_total;
        public System.Single bonus_percent;
        public System.Boolean best_value;
        public System.Boolean most_popular;
    }

    public class StoreItem
    {
        public string itemId;
        public Purse purse;
        public StoreItemData data;
    }

    public class PKeyStoreItem
    {
        public string itemId;
        public System.Int64 duration;
        public string sku;
    }
}
