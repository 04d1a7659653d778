/*
 * Defines the Baccarat.gameStats event body: dealer data, gifted diamond and player counts, and
 * the top spender as a DiamondSpender pairing a profile with its diamond total.
 */
using nModule.nView;
using UnityEngine;

namespace nModule.nBackend
{
    public class DiamondSpender
    {
        [Newtonsoft.Json.JsonProperty]
        public Payload.Profile player { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int diamonds { get; set; }
    }

    public class JsonEventBaccaratGameStats : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public Payload.BaccaratDealer dealer { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int currentGiftedDiamonds { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int currentPlayersCount { get; set; }

        /// <summary>
        /// Null when the event has no top spender; the handler then clears its gift fields.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public DiamondSpender maxDiamondSpender { get; set; }
    }
}
