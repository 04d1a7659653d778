/*
 * Holds AppsFlyer attribution as State.appsFlyer: the conversion data as an observable Prop, an
 * events helper and a callback for setting the user ID.
 */
using nModule.nAppsFlyer;
using System;

namespace nState
{
    public partial class State
    {
        public class ConversionData
        {
            public string af_message;
            /// <summary>
            /// The snake_case field names keep the attribution key spelling; af_status reads
            /// "Organic" until other conversion data replaces it.
            /// </summary>
            public string af_status = "Organic";
            public string media_source;
            public string campaign;
            public string agency;
            public string adset;
            public string adset_id;
            public string install_time;
        }

        public class AppsFlyer : MODULE
        {
            public Prop<ConversionData> conversionData = new ConversionData();
            public AppsFlyerEvents events;
            public Action<string> actionSetUserID;
        }
    }
}
