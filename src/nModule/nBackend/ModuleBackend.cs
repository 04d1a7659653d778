/*
 * Keeps one WebSocket to the game server and drives it through a phase state machine from Unity's
 * Update. The connect and disconnect triggers, and socket errors, only change state.phase. Update
 * then opens or closes the socket and moves to CONNECTING or DISCONECTING. The socket's open and
 * close events only store a connectionCallback, which the next Update runs to set CONNECTED or
 * DISCONNECTED and fire the connection triggers. Incoming messages are queued under a lock and
 * parsed in Update. While connected, KeepAlive sends a ping after quiet periods and forces a
 * disconnect when no pong comes back.
 */
using nCore;
using nModule.nConnection;
using Server;
using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

namespace nModule.nBackend {

    public class ModuleBackend : ModuleWithState<nState.State.Backend> {

        /// <summary>
        /// Value set in the Inspector. It is copied into state.endpoint at registration, and later
        /// changes go through state.endpoint.
        /// </summary>
        public nState.State.Endpoint endpoint;

        public string endpointProd = "game-server.example";
        public string endpointStage = "staging.game-server.example";
        public string endpointDev = "dev.game-server.example";

        [Space]

        public bool debug = true;
        /// <summary>
        /// When set, every sent request except ping is logged, and the same flag is passed to
        /// BackendParser.
        /// </summary>
        public bool trace = true;

        // consts

        private const float pingAwaitSeconds = 10f;
        /// <summary>
        /// Seconds KeepAlive waits after a ping before it checks whether a pong arrived.
        /// pingAwaitSeconds is the silence that must pass before a ping is sent.
        /// </summary>
        private const float pongAwaitSeconds = 10f;

        // consts

        JsonRequest reqPing = new JsonRequest() { cmd = "ping" };

        // vars

        WebSocket ws;

        /// <summary>
        /// Turns each received JSON string into handler calls. Its onPong event is the only source
        /// of the pong flag.
        /// </summary>
        BackendParser parser;

        /// <summary>
        /// Filled by OnMessage on the socket's thread and drained by CheckMessages on the frame
        /// loop. The queue object itself is the lock both sides use.
        /// </summary>
        Queue<string> messages;

        /// <summary>
        /// A single slot: OnOpen and OnClose overwrite it, so if both fire before one Update, only
        /// the later one runs. Connect, Disconnect and ChangeEndpoint clear it so an earlier socket
        /// event is not applied.
        /// </summary>
        Action connectionCallback;

        /// <summary>
        /// realtimeSinceStartup at the last frame that parsed at least one message. Any message
        /// counts as traffic, not only pongs.
        /// </summary>
        float lastRecvTime;

        /// <summary>
        /// Set to true by the parser's onPong and reset to false just before each ping.
        /// </summary>
        bool pong;

        /// <summary>
        /// True from sending a ping until pongAwaitSeconds have passed, or until a new connection
        /// opens.
        /// </summary>
        bool waitingForPong;

        /// <summary>
        /// Time the current ping was sent; only meaningful while waitingForPong is true.
        /// </summary>
        float waitingForPongTime;

        // INIT
        // ==============================================

        protected override void OnRegister() {

            BindState(STATE.backend);

            // Other code reaches the backend helpers through state.api. Building
            // BackendApiLeaderboard here also subscribes it to getMyPositionAsk.
            state.api = new ModuleBackendApi();

            state.api.announcement = new BackendApiAnnouncement(state.announcement);
            state.api.leaderboard = new BackendApiLeaderboard(state.leaderboard);
            state.api.report = new BackendApiReport();

            // Requests sent through state.actionSend go through Send, so they reach the server
            // only while CONNECTED.
            state.actionSend = Send;

            state.endpoint = endpoint;

            // Every later endpoint change tears down the socket and builds a new one for the new
            // host.
            state.endpoint.Watch((nState.State.Endpoint ep) => ChangeEndpoint());

            state.connect.Watch(Connect);
            state.disconnect.Watch(Disconnect);

            state.reportChat.Watch(state.api.report.SendChatReport);
            state.reportDealer.Watch(state.api.report.SendDealerReport);

            messages = new Queue<string>();

            parser = new BackendParser(trace);
            // The parser only raises a flag here; KeepAlive reads the flag when its wait ends.
            parser.onPong += () => pong = true;

            // Starts the silence timer at registration, so the first ping cannot come earlier than
            // pingAwaitSeconds after that.
            lastRecvTime = Time.realtimeSinceStartup;

            // Only builds the socket. Nothing connects until the connect trigger sets CONNECT and
            // the next Update calls ConnectAsync.
            CreateSocket();

            Ready(true);
        }

        // INIT
        // ==============================================

        // FUNC
        // ==============================================

        private void CreateSocket() {
            
            var phase = state.phase;

            // A socket is built only in DISCONNECTED. Otherwise the current ws stays in place and
            // a warning is logged. Registration relies on the phase starting as DISCONNECTED, or
            // ws stays unset.
            if (phase.val == nState.State.SocketPhase.DISCONNECTED) {

                string url = GetEndpoint();

                ws = new WebSocket(url);

                ws.OnOpen += OnOpen;
                ws.OnClose += OnClose;
                ws.OnError += OnError;
                ws.OnMessage += OnMessage;

                if (debug) {
                    state.phase.Watch((nState.State.SocketPhase p) => Debug.Log("[WebSocket] (pahse): " + p.ToString()));
                }

            } else {
                Debug.LogWarning("[WebSocket] Can't CREATE new socket - not in DISCONNECTED phase : " + phase.val);
            }


        }

        private string GetEndpoint() {

            switch( state.endpoint.val ) {
                case nState.State.Endpoint.dev:
                    return "ws://" + endpointDev;
                case nState.State.Endpoint.stage:
                    return "ws://" + endpointStage;
                case nState.State.Endpoint.prod:
                    return "wss://" + endpointProd;
                default:
                    return string.Empty;
            }
        }

        private void ChangeEndpoint() {

            // Handlers are removed before closing, so the old socket's close, error or late
            // messages cannot reach this module or the new link.
            ws.OnOpen -= OnOpen;
            ws.OnClose -= OnClose;
            ws.OnError -= OnError;
            ws.OnMessage -= OnMessage;

            // The old link is closed quietly: its handlers are gone.
            ws.CloseAsync();
            ws = null;

            // The phase is forced to DISCONNECTED, even mid-connect, so that CreateSocket's phase
            // check passes.
            state.phase.val = nState.State.SocketPhase.DISCONNECTED;
            connectionCallback = null;

            CreateSocket();

            // reset fires after the new socket exists. That socket stays idle until the connect
            // trigger runs again.
            this.STATE.connection.reset.Trigger();
        }

        private void Connect() {

            var phase = state.phase;

            // Allowed only from DISCONNECTED. Update sees CONNECT on its next run and starts
            // ConnectAsync. Calls in any other phase only log a warning.
            if ( phase.val == nState.State.SocketPhase.DISCONNECTED) {
                connectionCallback = null;
                phase.val = nState.State.SocketPhase.CONNECT;
            } else {
                Debug.LogWarning("[WebSocket] Can't CONNECT socket - not in DISCONNECTED phase : " + phase.val);
            }

        }

        private void Disconnect() {

            var phase = state.phase;

            // Allowed only from CONNECTED. A disconnect asked for while CONNECTING is refused with
            // a warning.
            if ( phase.val == nState.State.SocketPhase.CONNECTED) {
                connectionCallback = null;
                phase.val = nState.State.SocketPhase.DISCONNECT;

            } else {
                Debug.LogWarning("[WebSocket] Can't DISCONNECT socket - not in CONNECTED phase : " + phase.val);
            }

        }

        public void Send(JsonRequest request) {

            var phase = state.phase;

            // Outside CONNECTED the request is dropped with a warning, not queued.
            if ( phase.val == nState.State.SocketPhase.CONNECTED ) {

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(request);

                if (trace) {
                    if( request.cmd != "ping" ){
                        Debug.Log("SEND: <color=lime>" + request.cmd + "</color> - " + json);
                    }
                }

                // SendAsync finishes later on the socket's side. A failed send is only logged and
                // never retried.
                ws.SendAsync(json, (bool success) => {
                    if (!success) {
                        Debug.Log("[WebSocket] send failed: " + json);
                    }
                } );

            } else {
                Debug.LogWarning("[WebSocket] Couldn't send request - not in CONNECTED phase : " + phase.val);
            }
                

        }

        /// <summary>
        /// Same flow as the JsonRequest overload, for Server.Request objects.
        /// </summary>
        public void Send(Server.Request request) {

            var phase = state.phase;

            if (phase.val == nState.State.SocketPhase.CONNECTED) {

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(request);

                if (trace) {
                    if (request.cmd != "ping") {
                        Debug.Log("SEND: <color=lime>" + request.cmd + "</color> - " + json);
                    }
                }

                ws.SendAsync(json, (bool success) => {
                    if (!success) {
                        Debug.Log("[WebSocket] send failed: " + json);
                    }
                });

            } else {
                Debug.LogWarning("[WebSocket] Couldn't send request - not in CONNECTED phase : " + phase.val);
            }


        }

        // FUNC
        // ==============================================

        // CALLBACKS
        // ==============================================

        private void OnOpen(object sender, EventArgs e) {
            Debug.Log("ModuleBackend.OnOpen");

            // The phase change and the connected trigger wait for CheckCallbacks, so their
            // watchers run in Update rather than inside the socket's event.
            connectionCallback = () => {

                // A ping left unanswered by the old link is not this link's.
                waitingForPong = false;
                state.phase.val = nState.State.SocketPhase.CONNECTED;
                this.STATE.connection.connected.Trigger();

            };
        }

        private void OnClose(object sender, CloseEventArgs e) {
            Debug.Log("ModuleBackend.OnClose");

            // closeReason is stored at once. The phase change and the disconnected trigger wait
            // for the next Update.
            state.closeReason = e.Reason;
            connectionCallback = () =>{

                // An error raised with the close has nothing left to close.
                state.error = string.Empty;
                state.phase.val = nState.State.SocketPhase.DISCONNECTED;
                this.STATE.connection.disconnected.Trigger();
            };
        }

        private void OnError(object sender, ErrorEventArgs e) {
            // Only the message is kept. CheckError turns it into a disconnect on the next Update
            // unless a close callback clears it first.
            state.error = e.Message;
        }

        private void OnMessage(object sender, MessageEventArgs e) {
            // Runs on the socket's thread; the frame loop dequeues under the same lock.
            lock (messages) {
                messages.Enqueue(e.Data);
            }
        }

        // CALLBACKS
        // ==============================================

        // INTERNAL
        // ==============================================

        private void CheckMessages() {

            // The Count is read outside the lock. The loop keeps going until the queue is empty,
            // so messages added while it runs are parsed in the same frame.
            if (messages.Count > 0) {
                while( messages.Count > 0) {
                    string json;
                    lock (messages) {
                        json = messages.Dequeue();
                    }
                    // Parsing happens outside the lock, so the socket thread can keep queueing
                    // while handlers run.
                    parser.Parse(json);
                }
                lastRecvTime = Time.realtimeSinceStartup;
            }

        }

        private void CheckCallbacks() {

            if (connectionCallback == null) {
                return;
            }

            // An exception from the callback is logged rather than thrown out of Update, and the
            // slot is cleared either way.
            try {
                connectionCallback();
            } catch (System.Exception e) {
                Debug.LogException(e);
            }

            connectionCallback = null;
        }

        private void CheckError() {

            if (!string.IsNullOrEmpty(state.error)) {
                // An error recorded in any phase moves to DISCONNECT, and the switch below acts on
                // it in this same Update.
                state.phase.val = nState.State.SocketPhase.DISCONNECT;
                Debug.LogWarning("[WebSocket] Error: " + state.error);
                state.error = string.Empty;
            }

        }

        // INTERNAL
        // ==============================================

        // UPDATE
        // ==============================================

        private void Update() {

            // The order matters. Messages are parsed first so lastRecvTime is fresh before
            // KeepAlive runs. Callbacks run before CheckError so a close clears the error raised
            // with it.
            CheckMessages();
            CheckCallbacks();
            CheckError();

            //switch phase

            var phase = state.phase;

            // CONNECT and DISCONNECT each start one async call and then move to a waiting phase.
            // CONNECTING and DISCONECTING stay put until OnOpen's or OnClose's callback sets the
            // final phase.
            switch (phase.val) {

                case nState.State.SocketPhase.CONNECT:
                    ws.ConnectAsync();
                    phase.val = nState.State.SocketPhase.CONNECTING;
                    break;

                case nState.State.SocketPhase.CONNECTING:
                    break;

                case nState.State.SocketPhase.CONNECTED:

                    // Pings run only while CONNECTED, so an open socket in any other phase is not
                    // kept alive.
                    KeepAlive();

                    break;

                case nState.State.SocketPhase.DISCONNECT:
                    ws.CloseAsync();
                    phase.val = nState.State.SocketPhase.DISCONECTING;
                    break;

                case nState.State.SocketPhase.DISCONECTING:
                    break;

                case nState.State.SocketPhase.DISCONNECTED:
                    //nothing
                    break;
            }

        }

        // UPDATE
        // ==============================================


        // KEEP ALIVE
        // ==============================================

        void KeepAlive() {

            // Worked example: the last message is parsed at 100 s, so at about 110.1 s a ping goes
            // out. The pong resets the silence timer but is judged only once more than 10 s have
            // passed, at about 120.1 s. If no pong arrived, the session is reported and the phase
            // moves to DISCONNECT. If it did, the next ping waits for another 10 s without
            // messages.
            if (waitingForPong) {

                float waitingForPongElapsed = Time.realtimeSinceStartup - waitingForPongTime;

                if ( waitingForPongElapsed > pongAwaitSeconds) {

                    waitingForPong = false;

                    if (!pong) {

                        Debug.LogWarning("[WebSocket] No PONG received");

                        // Records the dropped session on the DeltaDNA side before the socket is
                        // closed.
                        STATE.deltaDna.Session.Disconnect("No PONG received", "0");

                        state.phase.val = nState.State.SocketPhase.DISCONNECT;
                    }
                }

            } else {

                float elapsed = Time.realtimeSinceStartup - lastRecvTime;

                if (elapsed > pingAwaitSeconds) {
                    // The flag is cleared first so a pong from an earlier ping cannot count for
                    // this one.
                    pong = false;
                    waitingForPong = true;
                    waitingForPongTime = Time.realtimeSinceStartup;
                    Send(reqPing);
                }
            }

        }

        // KEEP ALIVE
        // ==============================================

        // EXIT
        // ==============================================

        void OnApplicationQuit() {
            // Unity calls this on quit. The close is not awaited and the phase is left as it is.
            ws.CloseAsync();
        }

        // EXIT
        // ==============================================
    }

}
