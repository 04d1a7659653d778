/*
 * Drives the client's connect, authentication and login flow with a state machine whose states are
 * ConnectionState values and whose edges are Transition values. OnRegister links watched state
 * signals (reset, connected, disconnected, login window clicks, in-game login dialog) to TryJump
 * calls, declares the transitions each state accepts, and starts the machine once the app reports
 * ready. Each OnEnter handler does its work and then requests the next transition, either at once
 * or from a server or SDK callback. Fields shared across states carry the reconnect count, a
 * pending WeChat code and the flags that in-game login sets before a deliberate disconnect.
 */
using UnityEngine;
using Tools;
using nCore;
using nState;
using static nState.State;
using Server.Generated.Payload;
using Server;
using Server.Generated.Commands.Auth;
using Server.Generated.Commands.System;
using nModule.nWeChat.nPlugin;
using System;
using Facebook.Unity;
using System.Collections;

namespace nModule.nConnection {
  public class ModuleConnection : ModuleWithState<nState.State.Connection> {
    private enum ConnectionState {
      Start,
      Connect,
      Connected,
      StartWC,
      StartFB,
      StartGuest,
      Reconnect,
      WaitForReconnect,
      TryAgain,
      ConnectionError,
      Auth,
      ForceAuth,
      AuthOk,
      NeedLogin,
      SyncTime,
      TokenObtained,
      Login,
      Block
    };

    private Tools.StateMachine<ConnectionState> mSM = new Tools.StateMachine<ConnectionState>();

    private enum Transition {
      connect,
      connected,
      disconnected,
      auth,
      moreSessions,
      authOk,
      authError,
      authForceLogout,
      needLogin,
      loginOk,
      loginError,
      restoreAfterWechat,
      syncTime,
      startFB,
      startWC,
      startGuest,
      loginGuest,
      getFBTokenOk,
      getWCTokenOk,
      getTokenError,
      connectConfirmed,
      reconnect,
      tryAgain
    };

    /// <summary>
    /// Number of reconnect attempts before the retry prompt. ReconnectState compares
    /// connectionAttempts against it, and WaitForReconnectState increments the count. Trace:
    /// connect fails, then Reconnect runs at 0, 1 and 2, with a 2 s wait between tries. After the
    /// third failure the count is 3, so tryAgain is fired.
    /// </summary>
    int reconnectTimes = 3;
    /// <summary>
    /// Reset to 0 on a successful connection, when the limit is hit, and on entering TryAgain.
    /// </summary>
    int connectionAttempts = 0;

    /// <summary>
    /// Set by the WeChat login callback. LoginState consumes it and clears it. ConnectedState also
    /// checks it, so a reconnect that happens before Login runs still goes on to Login.
    /// </summary>
    string wcAuthCode;
    /// <summary>
    /// Set by the in-game login actions before they force a disconnect. ConnectedState clears them
    /// after the reconnect and routes to StartFB or StartWC.
    /// </summary>
    bool facebookFlag = false;
    bool wechatFlag = false;
    /// <summary>
    /// Makes the disconnect after logout or a network switch go to a fresh connect rather than the
    /// retry loop. Cleared in ConnectionErrorState, so a failed fresh connect goes to the retry loop.
    /// </summary>
    bool loggedOut = false;

    public ModuleConnection() {
      
    }

    protected override void OnRegister() {
      BindState(STATE.connection);
      // Reset calls the same mSM.Start() that the ready watcher below uses.
      state.reset.Watch(() => {
        mSM.Start();
      });
      state.connected.Watch(() => {
        mSM.TryJump(Transition.connected);
      });
      state.disconnected.Watch(() => {
        mSM.TryJump(Transition.disconnected);
      });
      STATE.VIEW.WINDOW.login.clickFacebook.Watch(() => {
        mSM.TryJump(Transition.startFB);
      });
      STATE.VIEW.WINDOW.login.clickWeChat.Watch(() => {
        mSM.TryJump(Transition.startWC);
      });
      STATE.VIEW.WINDOW.login.clickGuest.Watch(() => {
        mSM.TryJump(Transition.startGuest);
      });
      STATE.VIEW.WINDOW.login.clickRetry.Watch(() => {
        mSM.TryJump(Transition.connect);
      });
      // These dialog actions bypass the machine. They set flags and trigger a disconnect, and the
      // flags decide the route once the connection is back.
      STATE.VIEW.DIALOG.loginLogout.clickLoginFB.Watch(LoginFacebookFromGame);
      STATE.VIEW.DIALOG.loginLogout.clickLoginWC.Watch(LoginWeChatFromGame);
      STATE.VIEW.DIALOG.loginLogout.clickLogout.Watch(LogOutFromGame);
      mSM.State(ConnectionState.Start)
        .OnEnter(StartState)
        .Jump(Transition.connect, ConnectionState.Connect);
      mSM.State(ConnectionState.Connect)
        .OnEnter(ConnectState)
        .Jump(Transition.connected, ConnectionState.Connected)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError);
      mSM.State(ConnectionState.Connected)
        .OnEnter(ConnectedState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.auth, ConnectionState.Auth)
        .Jump(Transition.syncTime, ConnectionState.SyncTime)
        .Jump(Transition.startWC, ConnectionState.StartWC)
        .Jump(Transition.startFB, ConnectionState.StartFB)
        .Jump(Transition.restoreAfterWechat, ConnectionState.Login)
        .Jump(Transition.needLogin, ConnectionState.NeedLogin);
       // ConnectionError accepts only connect and reconnect. Its OnEnter chooses between them.
       mSM.State(ConnectionState.ConnectionError)
         .OnEnter(ConnectionErrorState)
         .Jump(Transition.connect, ConnectionState.Connect)
         .Jump(Transition.reconnect, ConnectionState.Reconnect);
      mSM.State(ConnectionState.NeedLogin)
        .OnEnter(NeedLoginState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.startFB, ConnectionState.StartFB)
        .Jump(Transition.startWC, ConnectionState.StartWC)
        .Jump(Transition.startGuest, ConnectionState.Login);
      mSM.State(ConnectionState.SyncTime)
        .OnEnter(SyncTimeState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.auth, ConnectionState.Auth);
      // Auth and ForceAuth share AuthState. A moreSessions reply in Auth retries with force set to
      // true. ForceAuth declares no moreSessions edge.
      mSM.State(ConnectionState.Auth)
        .OnEnter(() => AuthState(false))
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.moreSessions, ConnectionState.ForceAuth)
        .Jump(Transition.authOk, ConnectionState.AuthOk)
        .Jump(Transition.authError, ConnectionState.Block)
        .Jump(Transition.authForceLogout, ConnectionState.Block)
        .Jump(Transition.needLogin, ConnectionState.NeedLogin);
      mSM.State(ConnectionState.ForceAuth)
        .OnEnter(()=> AuthState(true))
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.authOk, ConnectionState.AuthOk)
        .Jump(Transition.authError, ConnectionState.Block)
        .Jump(Transition.authForceLogout, ConnectionState.Block)
        .Jump(Transition.needLogin, ConnectionState.NeedLogin);
      mSM.State(ConnectionState.AuthOk)
        .OnEnter(AuthOkState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError);
      // A reconnect that succeeds goes back through Connected. A failed one waits and tries again.
      mSM.State(ConnectionState.Reconnect)
        .OnEnter(ReconnectState)
        .Jump(Transition.connected, ConnectionState.Connected)
        .Jump(Transition.disconnected, ConnectionState.WaitForReconnect)
        .Jump(Transition.tryAgain, ConnectionState.TryAgain);
      mSM.State(ConnectionState.WaitForReconnect)
        .OnEnter(WaitForReconnectState)
        .Jump(Transition.reconnect, ConnectionState.Reconnect);
      mSM.State(ConnectionState.TryAgain)
        .OnEnter(TryAgainState)
        .Jump(Transition.connect, ConnectionState.Connect);
      mSM.State(ConnectionState.StartWC)
        .OnEnter(StartWCState)
        .Jump(Transition.getWCTokenOk, ConnectionState.TokenObtained)
        .Jump(Transition.getTokenError, ConnectionState.NeedLogin)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError);
      mSM.State(ConnectionState.StartFB)
        .OnEnter(StartFBState)
        .Jump(Transition.getFBTokenOk, ConnectionState.TokenObtained)
        .Jump(Transition.getTokenError, ConnectionState.NeedLogin)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError);
      mSM.State(ConnectionState.StartGuest)
        .OnEnter(StartGuestState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.loginGuest, ConnectionState.Login);
      mSM.State(ConnectionState.TokenObtained)
        .OnEnter(TokenObtainedState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.connectConfirmed, ConnectionState.Login);
      // A successful login goes to Auth, so the new session id is validated the same way as a
      // stored one.
      mSM.State(ConnectionState.Login)
        .OnEnter(LoginState)
        .Jump(Transition.disconnected, ConnectionState.ConnectionError)
        .Jump(Transition.loginOk, ConnectionState.Auth)
        .Jump(Transition.loginError, ConnectionState.Block);
      // Block declares no outgoing transitions.
      mSM.State(ConnectionState.Block)
        .OnEnter(BlockState);
      // The callback returns ready, so the machine starts on the first true value.
      STATE._meta.isReady.WatchUntil(ready => {
        if(ready){
          mSM.Start();
        }
        return ready;
      });

      Ready();
    }

    /// <summary>
    /// Resets the auth type, then connects. If the terms must be shown first, it waits until the
    /// terms window is hidden. It then clears the stored flag so the terms show only once, and
    /// connects.
    /// </summary>
    private void StartState () {
      Debug.Log("ModuleConnection.StartState");

      Game.Stats.Login();

      state.type.val = AuthType.NONE;

      if (STATE.storage.showTerms.val == true) {
        STATE.VIEW.showTerms.Trigger();
        STATE.VIEW.WINDOW.terms.visible.WatchUntil(visible => {
          if(visible == false){
            STATE.storage.showTerms.val = false;
            mSM.TryJump(Transition.connect);
          }
          return visible == false;
        });
      } else {
        mSM.TryJump(Transition.connect);
      }
    }

    /// <summary>
    /// Shows the login window in its loading phase and asks the backend to connect. The result
    /// comes back through the connected and disconnected watchers in OnRegister.
    /// </summary>
    private void ConnectState () {
      Debug.Log("ModuleConnection.ConnectState");
      STATE.deltaDna.Session.LoginStart();
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOADING;
      STATE.VIEW.showLogin.Trigger();
      STATE.backend.connect.Trigger();
    }

    /// <summary>
    /// Records the room exit in stats when the player is in a room, and returns to the login scene
    /// if it is not already showing. It then uses loggedOut to choose a fresh connect or the retry
    /// loop.
    /// </summary>
    private void ConnectionErrorState () {
      Debug.Log("ModuleConnection.ConnectionErrorState");
      
      state.type.val = AuthType.NONE;
      
      if(STATE.VIEW.scene.val == Scene.room){
        Debug.Log("Exiting Room...");
        Game.Stats.RoomBaccarat.BeforeRoomExit();
        Game.Stats.BaccaratRoomExit();
      }

      if (STATE.VIEW.scene.val != Scene.login){
        Debug.Log("Going to Login...");
        STATE.VIEW.showLogin.Trigger();
      }


      if(loggedOut){
        loggedOut = false;
        mSM.TryJump(Transition.connect);
      } else{
        mSM.TryJump(Transition.reconnect);  
      }
    }

    /// <summary>
    /// The checks run in priority order. Pending in-game login flags come first, then a stored
    /// session, then a pending WeChat code, and otherwise the login screen. Example: after
    /// LogOutFromGame the session is empty, both flags are false and wcAuthCode is empty, so
    /// needLogin fires.
    /// </summary>
    private void ConnectedState () {
      Debug.Log("ModuleConnection.ConnectedState");
      connectionAttempts = 0;
      
      if(facebookFlag){
        facebookFlag = false;
        mSM.TryJump(Transition.startFB);
      } else if(wechatFlag){
        wechatFlag = false;
        mSM.TryJump(Transition.startWC);
      } else if (!string.IsNullOrEmpty(STATE.storage.sessionID.val)) {
        STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOADING;
        // A server time of 0 means it has not been fetched yet, so SyncTime fetches it before
        // Auth.
        if(STATE.app.serverUnixTime.val != 0){
          mSM.TryJump(Transition.auth);  
        } else{
          mSM.TryJump(Transition.syncTime);
        }
      } else if (!string.IsNullOrEmpty(wcAuthCode)){
        state.type = AuthType.WECHAT;
        mSM.TryJump(Transition.restoreAfterWechat);
      } else {
        mSM.TryJump(Transition.needLogin);
      }
    }

    private void SyncTimeState () {
      Debug.Log("ModuleConnection.SyncTimeState");
      ServerApi.System.GetTimeAsk(resp => {
        STATE.app.serverUnixTime.val = resp.time;
        mSM.TryJump(Transition.auth);
      });
    }

    /// <summary>
    /// Sends the stored session id and, when Facebook is logged in, its access token. force is true
    /// only from ForceAuth. On success it maps the server auth type to AuthType, stores the
    /// returned session id and profile data, and syncs the tutorial state. Each error callback maps
    /// to its own transition.
    /// </summary>
    private void AuthState (bool force) {
      Debug.Log("ModuleConnection.AuthState");
      var sessionId = STATE.storage.sessionID.val;
      var facebookId = STATE.facebook.module.isLoggedIn ? STATE.facebook.module.accessToken : string.Empty;
      Debug.Log("AUTH - sessionId: " + (string.IsNullOrEmpty(sessionId) ? "none" : "set") + "  facebookId: " + (string.IsNullOrEmpty(facebookId) ? "none" : "set"));
      ServerApi.Auth.AuthAsk(Game.STATE.app.version, 2.0f, Game.STATE.app.deviceID, sessionId, force, facebookId, CreateDeviceData(),
        (success) => {
          switch (success.authType) {
            case "facebook":
              state.type = AuthType.FACEBOOK;
              break;
            case "we_chat":
              state.type = AuthType.WECHAT;
              break;
            // Any authType other than the two strings above, including an empty one, is treated as
            // a guest.
            default:
              state.type = AuthType.GUEST;
              break;
          }
          state.profileId = success.profileId;
          state.profileCreatedAt = Utilz.TimestampFormat(Utilz.UnixTimeStampToDateTime(success.profileCreatedAt));
          state.noAnalytic = (success.noAnalytic == true ? "1" : "0");
          Game.STATE.storage.sessionID.val = success.sessionId;

          Game.STATE.appsFlyer.actionSetUserID.Invoke(success.profileId);

          Game.STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val = success.finishTutorial;
          // Server not finished but local Finished moves local back to InProgress. Server finished
          // forces Finished. In any other case the local value is kept.
          if (!success.finishTutorial && (Game.STATE.storage.tutorial.val == (int)Game.TutorialState.Finished)) {
            Game.STATE.storage.tutorial.val = (int)Game.TutorialState.InProgress;
          }
          if (success.finishTutorial) {
            Game.STATE.storage.tutorial.val = (int)Game.TutorialState.Finished;
          }
          mSM.TryJump(Transition.authOk);
        },
        (error) => { mSM.TryJump(Transition.authError);  },
        (needLogin) => { mSM.TryJump(Transition.needLogin); },
        (moreSessions) => { mSM.TryJump(Transition.moreSessions); }
      );
    }

    private void NeedLoginState(){
      Debug.Log("ModuleConnection.NeedLoginState");
      state.type = AuthType.NONE;
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOGIN;
    }

    /// <summary>
    /// Restarts the stats session. The Facebook-specific player setup and events run only for
    /// Facebook auth. It then shows the lobby and signals authOk to listeners.
    /// </summary>
    private void AuthOkState () {
      Debug.Log("ModuleConnection.AuthOkState");
      STATE.deltaDna.Session.LoginEnd();
      Game.Stats.CleanUp(); 
      Game.Stats.Login();
      if(state.type.val == AuthType.FACEBOOK){
        Game.Stats.FacebookLogin();
        STATE.facebook.module.InitPlayer();
        STATE.appsFlyer.events.SendFbLogin();
      }
      STATE.VIEW.showLobby.Trigger();
      state.authOk.Trigger();
    }

    /// <summary>
    /// Connects again while under the limit. At the limit it resets the count and moves to
    /// TryAgain, which waits for the retry button.
    /// </summary>
    private void ReconnectState(){
      Debug.Log("ModuleConnection.ReconnectState");
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOADING;
      if(connectionAttempts >= this.reconnectTimes){
        connectionAttempts = 0;
        mSM.TryJump(Transition.tryAgain);
      } else {
        STATE.backend.connect.Trigger();
      }
    }

    /// <summary>
    /// Shows the retry phase. Only the login window's retry click (connect) leaves this state.
    /// </summary>
    private void TryAgainState(){
      Debug.Log("ModuleConnection.TryAgainState");
      connectionAttempts = 0;
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.CONNECTING_RETRY;
    }

    /// <summary>
    /// Counts the failed attempt, then waits 2 seconds before reconnecting. The wait runs as a
    /// coroutine, so the machine stays in this state in the meantime.
    /// </summary>
    private void WaitForReconnectState(){
      Debug.Log("ModuleConnection.WaitForReconnectState");
      connectionAttempts++;
      StartCoroutine(Wait(2, () => {
        mSM.TryJump(Transition.reconnect);
      }));
    }

    /// <summary>
    /// A success callback with a non-empty code stores the code and moves on to TokenObtained. Any
    /// error or empty code returns to NeedLogin.
    /// </summary>
    private void StartWCState () {
      Debug.Log("ModuleConnection.StartWCState");
      
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOADING;
      state.type = AuthType.WECHAT;
      
      if (STATE.wechat.module.isInstalled) {
        STATE.wechat.module.Login(
        (err, code) => {
          if(err == ErrCode.ERR_OK && string.IsNullOrEmpty(code) == false){
            Debug.Log("Wechat access code received");
            wcAuthCode = code;
            mSM.TryJump(Transition.getWCTokenOk);
          } else{
            Debug.LogWarning("Wechat Login error: " + err.ToString());
            mSM.TryJump(Transition.getTokenError);
          }
        });
      } else {
        // When WeChat is missing, the machine first goes back to NeedLogin and then prompts the
        // install.
        Debug.LogWarning("Wechat app not installed!!! ");
        mSM.TryJump(Transition.getTokenError);
        STATE.wechat.installWeChat.Trigger();
      }
    }

    /// <summary>
    /// If Facebook is already logged in, the dialog is skipped. Otherwise a cancel or an error
    /// returns to NeedLogin.
    /// </summary>
    private void StartFBState () {
      Debug.Log("ModuleConnection.StartFBState");
      
      STATE.VIEW.WINDOW.login.phase.val = LoginPhase.LOADING;
      state.type = AuthType.FACEBOOK;
      
      if (STATE.facebook.module.isLoggedIn) {
        mSM.TryJump(Transition.getFBTokenOk);
      } else {
        STATE.facebook.module.Login((result) => {
          if (result.Cancelled == false){
            if (string.IsNullOrEmpty(result.Error)){
              Debug.Log("Logged IN with AccessToken");
              mSM.TryJump(Transition.getFBTokenOk);
            } else {
              Debug.LogWarning("FB Login error: " + result.Error);
              mSM.TryJump(Transition.getTokenError);
            }
          } else {
            Debug.Log("Fb Login Canceled");
            mSM.TryJump(Transition.getTokenError);
          }
        });
      }
    }

    /// <summary>
    /// Only sets the type. NeedLogin sends a guest click straight to Login, not through this state.
    /// </summary>
    private void StartGuestState () {
      Debug.Log("ModuleConnection.StartGuestState");
      
      state.type = AuthType.GUEST;
    }

    /// <summary>
    /// Fetches server time before logging in. Only this response fires connectConfirmed.
    /// </summary>
    private void TokenObtainedState () {
      Debug.Log("ModuleConnection.TokenObtainedState");

      ServerApi.System.GetTimeAsk(resp => {
        STATE.app.serverUnixTime.val = resp.time;
        mSM.TryJump(Transition.connectConfirmed);
      });
    }

    /// <summary>
    /// Builds the login payload from the current auth type. The default branch covers both GUEST
    /// and NONE. A successful login stores the new session and records signup analytics. A failed
    /// login resets the type and ends in Block.
    /// </summary>
    private void LoginState () {
      Debug.Log("ModuleConnection.LoginState");
      LoginData data = null;
      
      switch (state.type.val) {
        case AuthType.FACEBOOK:
          data = new LoginData() {
            type = LoginType.facebook,
            facebookToken = STATE.facebook.module.accessToken
          };
          break;
        case AuthType.WECHAT:
          data = new LoginData() {
            type = LoginType.wechat,
            weChatToken = wcAuthCode
          };
          // Cleared after copying so that a later ConnectedState does not route to Login again
          // with a used code.
          wcAuthCode = "";
          break;
        default:
          data = new LoginData() {
            type = LoginType.guest
          };
          break;
      }
      ServerApi.Auth.LoginAsk(Game.STATE.app.deviceID, false, false, data,
      (success) => {
        state.isNewUser = success.isNewUser;
        Game.STATE.storage.sessionID.val = success.sessionId;
        if(state.type.val == AuthType.FACEBOOK){
          STATE.deltaDna.Facebook.Login();
          STATE.deltaDna.User.SignupFacebook();
        } else{
          STATE.deltaDna.User.SignupGuest();
        }
        mSM.TryJump(Transition.loginOk);
      },
      error => {
        state.type.val = AuthType.NONE;
        mSM.TryJump(Transition.loginError);
      }, null);
    }

    private void BlockState () {
      Debug.Log("ModuleConnection.BlockState");
    }

    /// <summary>
    /// Builds a snapshot of device, app and store fields for AuthAsk. Several fields are sent as
    /// empty strings.
    /// </summary>
    public static DeviceData CreateDeviceData() {
      return new DeviceData() {
        device_id = Game.STATE.app.deviceID,
        created_at = Game.STATE.app.startTimestamp,
        first_session_at = Game.STATE.storage.firstSessionTime,
        last_synced_at = Game.STATE.app.pTimestampNow.val,
        ip = Game.STATE.app.ipAddress,
        advertising_id = "",
        analytic_uid = Game.STATE.deltaDna.pUserID.val,
        gamecenter_uid = "",
        push_token = "",
        device_tzoffset = Game.STATE.app.timeZone,
        device_model = Game.STATE.app.deviceModel,
        os = Game.STATE.app.os,
        os_version = Game.STATE.app.osVersion,
        store = Game.STATE.app.store,
        store_country = Game.STATE.app.storeCountry,
        store_locale = "",
        language = Game.STATE.localization.lang.val.ToString(),
        app_ver = Game.STATE.app.version,
        connection_type = Game.STATE.app.connectionType
      };
    }
    
    /// <summary>
    /// Runs callback once, after the given number of seconds.
    /// </summary>
    private IEnumerator Wait (float seconds, Action callback) {
      yield return new WaitForSeconds(seconds);
      callback();
    }

    /// <summary>
    /// On a successful Facebook login, forces a disconnect. The route then runs: disconnected,
    /// ConnectionError, then a fresh connect because loggedOut is set, then Connected, StartFB,
    /// TokenObtained and Login, which send the Facebook token. A cancel or an error leaves the
    /// current session alone.
    /// </summary>
    private void LoginFacebookFromGame () {
      STATE.facebook.module.Login((result) => {
        if (result.Cancelled == false){
          if (string.IsNullOrEmpty(result.Error)){
            Debug.Log("Logged IN with AccessToken");
            facebookFlag = true;
            loggedOut = true;
            STATE.backend.disconnect.Trigger();
          } else {
            Debug.LogWarning("FB Login error: " + result.Error);
          }
        } else {
          Debug.Log("Fb Login Canceled");
        }
      });
    }

    /// <summary>
    /// The WeChat SDK is called only after the reconnect, in StartWCState. This method only arms
    /// the flags and disconnects.
    /// </summary>
    private void LoginWeChatFromGame () {
     if (STATE.wechat.module.isInstalled) {
        wechatFlag = true;
        loggedOut = true;
        STATE.backend.disconnect.Trigger();
      } else {
        STATE.wechat.installWeChat.Trigger();
      }
    }

    /// <summary>
    /// Clears the session before disconnecting, so ConnectedState falls through to the login
    /// screen.
    /// </summary>
    private void LogOutFromGame () {
      loggedOut = true;
      STATE.storage.sessionID.val = "";
      STATE.backend.disconnect.Trigger();
    }

    /// <summary>
    /// On resume, waits 0.5 s. If the machine is still in StartWC because the WeChat callback never
    /// advanced it, it returns to NeedLogin.
    /// </summary>
    IEnumerator OnApplicationPause (bool pauseStatus) {
      if(pauseStatus == true){
        yield break;
      }
      yield return new WaitForSeconds(0.5f);
      if(mSM.Current.StateId == ConnectionState.StartWC){
        mSM.TryJump(Transition.getTokenError);
      }
    }
  }
}
