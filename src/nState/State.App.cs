/*
 * Holds application and device facts as State.app. Device, store and system details are plain
 * strings and ints. Activity, server time and taps are observable Props. Frame rate, current time
 * and the current timestamp are PropProv fields, read when needed rather than stored.
 */
using System;
using nModule.nDeltaDna;
namespace nState
{
    public partial class State
    {
        public class App : MODULE
        {
            public string version;
            public string deviceID;
            public string deviceModel;
            public string ipAddress;
            public string timeZone;
            public string os;
            public string osVersion;
            public string store;
            public string storeCountry;
            public string storeLocale;            
            public string connectionType;
            public int systemMemory;
            public string systemLanguage;
            public string advertisingID;
            public Prop<bool> active = true;
            public PropProv<int> pFpsNow = e;
            /// <summary>
            /// Starts as an empty string, not null; serverUnixTime likewise starts at 0 until a
            /// value is set.
            /// </summary>
            public string startTimestamp = string.Empty;
            public Prop<long> serverUnixTime = 0;
            public PropProv<DateTime> pTimeNow = e;
            public PropProv<string> pTimestampNow = e;

            public Prop<bool> onTap = false;
        }
    }
}
