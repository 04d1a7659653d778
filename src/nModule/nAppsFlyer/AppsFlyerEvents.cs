/*
 * Reports player events to AppsFlyer. Most Send methods start from CreateEventValue, which holds
 * the client version and, once known, the backend profile id. They add fields read from the shared
 * State or from Game.Stats and hand the dictionary to Send, which calls AppsFlyer.trackRichEvent.
 * SendPurchaseEvent does not use Send: it unpacks the product's Android receipt and calls
 * AppsFlyer.validateReceipt with the local price and currency. The trace flag, fixed at
 * construction, turns on the console logging for both paths.
 */
using nState;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System.Text;
using nModule.nStore;
using static nModule.nBackend.Payload;

namespace nModule.nAppsFlyer {
	public class AppsFlyerEvents {
		private readonly State STATE;

		private readonly bool trace;

		public AppsFlyerEvents(State STATE, bool trace) {
			this.STATE = STATE;
			this.trace = trace;
		}

		public void SendOnConversionData() {

			// The event name depends on the stored first-session flag: on a first session this
			// sends af_login_first, otherwise af_login, each with the common values.
			this.Send( STATE.storage.isFirstSession ? "af_login_first" : "af_login", CreateEventValue());
		}

		public void SendPurchaseEvent(StoreItem item, Product product) {
            Dictionary<string, string> dict = new Dictionary<string, string>() {
            };
            dict.ToString();

            {

                string googlePK = "GOOGLE_PLAY_PUBLIC_KEY";

                // The receipt is parsed twice because its Payload field is itself a JSON string.
                // The outer Receipt gives that string, and ReceiptAndroidPayload then yields the
                // json and signature. Only this Android layout is handled.
                Receipt receipt_android = JsonUtility.FromJson<Receipt>(product.receipt);
                ReceiptAndroidPayload payload_android = JsonUtility.FromJson<ReceiptAndroidPayload>(receipt_android.Payload);
                AppsFlyer.validateReceipt(
                    googlePK,
                    payload_android.json,
                    payload_android.signature,
                    product.metadata.localizedPrice.ToString(),
                    product.metadata.isoCurrencyCode,
                    dict);

                // The log cuts the key to 20 characters, the payload json to 50 and the signature
                // to 100, so a long receipt stays readable in the console.
                if (trace) {
                    string log = "AF: <color=yellow>validateReceipt(Android)</color> - {";
                    log += "googlePublicKey: " + Utilz.Truncate(googlePK, 20) + ", ";
                    log += "payload.json: " + Utilz.Truncate(payload_android.json, 50) + ", ";
                    log += "payload.signature: " + Utilz.Truncate(payload_android.signature, 100) + ", ";
                    log += "price: " + product.metadata.localizedPrice.ToString() + ", ";
                    log += "currency: " + product.metadata.isoCurrencyCode + "}";
                    Debug.Log(log);

                }
            }

        }

        private Dictionary<string, string> CreateEventValue(){
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so callers that extend this dictionary
            // must use keys other than af_client_version and backendUserId.
            values.Add("af_client_version", STATE.app.version);

            // backendUserId is left out while the profile id is null or empty, so events sent
            // before the backend assigns a profile carry only the client version.
            if (!string.IsNullOrEmpty(STATE.connection.profileId)) 
            {
                values.Add("backendUserId", STATE.connection.profileId);
            }

            return values;
        }
		public void SendSendGift() {

            Dictionary<string, string> values = CreateEventValue();
            // All three gift fields come from the last gift-send request kept in Game.Stats for
            // the baccarat room.
            values.Add("af_count",  Game.Stats.RoomBaccarat.LastGiftSendAsk.GiftCount.ToString());
            values.Add("af_gift_id",  Game.Stats.RoomBaccarat.LastGiftSendAsk.Id);
            values.Add("af_gift_total_cost",  Game.Stats.RoomBaccarat.LastGiftSendAsk.DiamondAmount.ToString() );
            this.Send("af_send_gift", values);
        }

		public void SendDailyBonusReceived() {
            // no event yet
        }

		public void SendFbLogin() {
            Dictionary<string, string> values = CreateEventValue();
            // af_fb_id is added only while logged in to Facebook. LogParams masks its value in the
            // trace output.
            if (STATE.facebook.module.isLoggedIn) {
                values.Add("af_fb_id", STATE.facebook.module.accessToken);
            }
            this.Send("af_fb_login", values);
        }

		public void SendFbInviteFriend() {
            Dictionary<string, string> values = CreateEventValue();
            values.Add("af_invited_friends", Game.Stats.Facebook.GuiPanel.InvitationFriendCount.ToString());
            if (STATE.facebook.module.isLoggedIn) {
                values.Add("af_fb_id", STATE.facebook.module.accessToken);
            }
            this.Send("af_invite_friend", values);
        }

		public void SendLevelAchived(string league) {
            Dictionary<string, string> values = CreateEventValue();
			// An empty league id is reported as "NO". A null id does not equal string.Empty and is
			// passed on unchanged.
			values.Add("af_level", league == string.Empty ? "NO" : league);
            this.Send("af_level_achieved", values);
        }

        private void Send(string eventName, Dictionary<string, string> eventValue = null) {

            // A null value set becomes an empty dictionary, so both trackRichEvent and LogParams
            // always receive one.
            if (eventValue == null) {
                eventValue = new Dictionary<string, string>();
            }

            AppsFlyer.trackRichEvent(eventName, eventValue);

            if (trace) {
                LogParams(eventName, eventValue);
            }
        }

        /// <summary>
        /// Builds a JSON-like line for the console. For example, {a:1, b:2} prints as { "a":"1",
        /// "b":"2" }, and an empty set prints as { }.
        /// </summary>
        private void LogParams( string eventName, Dictionary<string, string> eventValue) {

            int pos = 0;

            StringBuilder builder = new StringBuilder();
            builder.Append("{ ");

            foreach (KeyValuePair<string, string> kvp in eventValue) {

                // af_fb_id is printed as *** whatever it holds. Every other value is cut to 100
                // characters.
                string value = kvp.Key == "af_fb_id" ? "***" : Utilz.Truncate(kvp.Value.ToString(), 100);

                builder.Append("\"").Append(kvp.Key).Append("\"").Append(":");
                builder.Append("\"").Append(value).Append("\"");
                builder.Append(", ");
                pos++;

            }

            // pos counts the written pairs. When there is at least one, the trailing ", " is
            // removed by shortening the builder twice before the closing brace.
            if (pos > 0) {
                builder.Length--;
                builder.Length--;
                builder.Append(" }");
            } else {
                builder.Append( "}");
            }

            Debug.Log("AF: <color=yellow>" + eventName + "</color> - " + builder.ToString());
        }
   }
}
