using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Store
{
    public class ListItemAsk : Request
    {
        public global::Server.Generated.Payload.ListItemType type;

        public class onSuccess : ListItem
        {
        }

        public class onError : ListItemError
        {
        }


        new public string cmd = "Store.listItemAsk";
    }

    public class ListItem : Response
    {
        public global::Server.Generated.Payload.ListItemType type;
        public long availableTo;
        public global::Server.Generated.Payload.StoreItem[] items;
        public global::Server.Generated.Payload.PKeyStoreItem PKeyItem;



        new public string cmd = "Store.listItem";
    }

    public class ListItemError : Response
    {
        public global::Server.Generated.Payload.ListItemType type;
        public string text;
        public ListItemErrorType code;



        new public string cmd = "Store.listItemError";
    }

    public class PurchaseAsk : Request
    {
        public string itemId;
        public string purchaseToken;

        public class onSuccess : PurchaseOk
        {
        }

        public class onError : PurchaseError
        {
        }


        new public string cmd = "Store.purchaseAsk";
    }

    public class PurchaseOk : Response
    {
        public string itemId;
        public string purchaseToken;
        public global::Server.Generated.Payload.Purse purse;



        new public string cmd = "Store.purchaseOk";
    }

    public class PurchaseError : Response
    {
        public string itemId;
        public string purchaseToken;
        public string text;
        public global::Server.Generated.Payload.Purse purse;
        public PurchaseErrorType code;



        new public string cmd = "Store.purchaseError";
    }

    public class PurchasePKeyAsk : Request
    {
        public string itemId;
        public string purchaseToken;

        public class onSuccess : PurchasePKeyOk
        {
        }

        public class onError : PurchasePKeyError
        {
        }


        new public string cmd = "Store.purchasePKeyAsk";
    }

    public class PurchasePKeyOk : Response
    {
        public string itemId;
        public string purchaseToken;
        public long PKeyValidTill;



        new public string cmd = "Store.purchasePKeyOk";
    }

    public class PurchasePKeyError : Response
    {
        public string itemId;
        public string purchaseToken;
        public long PKeyValidTill;
        public string text;
        public PurchasePKeyErrorType code;



        new public string cmd = "Store.purchasePKeyError";
    }

    public class HugePurchase : Event
    {
        public global::Server.Generated.Payload.Profile player;
        public long diamonds;
        public long chips;



        new public string cmd = "Store.hugePurchase";
    }

    public class PurchaseOccurred : Event
    {
        public global::Server.Generated.Payload.PurchaseSize purchaseSize;
        public global::Server.Generated.Payload.Profile player;
        public long diamonds;
        public long chips;



        new public string cmd = "Store.purchaseOccurred";
    }

}
