using nState;
using UnityEngine;
using Server;
using nModule.nBackend;
using nModule.nConnection;
using System;

namespace nModule.nBackend {

    public class BackendApiReport {

        public BackendApiReport() {
            
        }

        /// <summary>
        /// JsonUtility writes only the public fields of a Serializable class. data starts as an
        /// empty string and is never filled here.
        /// </summary>
        [Serializable]
        class ReportPayload {
            public string user_id;
            public string type;
            public string device_id;
            public Server.Generated.Payload.DeviceData device_info;
            public string data = string.Empty;
        }

        public void SendDealerReport() {
            SendReport(false);
        }

        public void SendChatReport() {
            SendReport(true);
        }

        private void SendReport(bool toChat) {

            string reportUrl = "https://";

            // The dev and stage endpoints add a subdomain in front of the host. Prod, and any
            // other value, uses the bare host.
            switch (Game.STATE.backend.endpoint.val) {
                case nState.State.Endpoint.dev:
                    reportUrl += "dev.";
                    break;
                case nState.State.Endpoint.stage:
                    reportUrl += "staging.";
                    break;
                default:
                    break;
            }

            reportUrl += "cms.example/user-abuse-reports/report-new";

            Debug.Log("REPORT URL: " + reportUrl);

            // user_id falls back to a fixed string when the profile id is null or empty. type is
            // "chat" only when toChat is true.
            ReportPayload reportObj = new ReportPayload() {
                user_id = (!string.IsNullOrEmpty(Game.STATE.CONT.profile.person.Id)) ? Game.STATE.CONT.profile.person.Id : "XUI",
                type = (toChat) ? "chat" : "dealer",
                device_id = UniqueID.generateDeviceUniqueIdentifier(),
                device_info = ModuleConnection.CreateDeviceData()
            };

            string json = JsonUtility.ToJson(reportObj);

            var headers = new System.Collections.Generic.Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            // Giving WWW a body makes it a POST. The object is not kept, so the server's answer
            // and any error are never read.
            new WWW(reportUrl, System.Text.Encoding.UTF8.GetBytes(json), headers);

        }

    }

}
