/*
 * Reports app, login and lobby session milestones to DeltaDNA, along with errors, disconnects,
 * language filtering, the starting balance and install attribution. Methods come in first-run and
 * regular pairs such as AppFirstStart and AppStart. End events stamp sessionEndAt from
 * Game.STATE.app.pTimeNow, while start and init events carry no parameters. The attribution event
 * maps the stored conversion data onto acquisition fields.
 */
using DeltaDNA;
using UnityEngine;

namespace nModule.nDeltaDna
{
    public class DnaEventSession : DnaEvent
    {
        public void AppEnd()
        {
            // AppEnd, AppFirstEnd, LobbyEnd and LoginEnd all read pTimeNow at call time, so each
            // end stamp reflects when that method is invoked.
            Send(new GameEvent("sessionAppEnd")
                .AddParam("sessionEndAt", Game.STATE.app.pTimeNow.val));
        }

        public void AppError(string msg, string code)
        {
            // The current scene value is converted with ToString to name the window where the
            // error happened.
            GameEvent gameEvent = new GameEvent("sessionAppError")
                .AddParam("errorMessage", msg)
                .AddParam("errorCode", code)
                .AddNotEmptyString("currentWindow", Game.STATE.VIEW.scene.val.ToString());
            Send(gameEvent);
        }

        public void AppFirstEnd()
        {
            Send(new GameEvent("sessionAppFirstEnd")
                .AddParam("sessionEndAt", Game.STATE.app.pTimeNow.val));
        }

        /// <summary>
        /// AppFirstError carries only an end timestamp, not the message and code that AppError
        /// sends.
        /// </summary>
        public void AppFirstError()
        {
            Send(new GameEvent("sessionAppFirstError")
                .AddParam("sessionEndAt", Game.STATE.app.pTimeNow.val));
        }

        public void AppFirstInit()
        {
            Send(new GameEvent("sessionAppFirstInit"));
        }

        public void AppFirstStart()
        {
            Send(new GameEvent("sessionAppFirstStart"));
        }

        public void AppInit()
        {
            Send(new GameEvent("sessionAppInit"));
        }

        public void AppStart()
        {
            Send(new GameEvent("sessionAppStart"));
        }

        public void LobbyEnd()
        {
            Send(new GameEvent("sessionLobbyEnd")
                .AddParam("sessionEndAt", Game.STATE.app.pTimeNow.val));
        }

        public void LobbyStart()
        {
            Send(new GameEvent("sessionLobbyStart"));
        }

        public void LoginEnd()
        {
            Send(new GameEvent("sessionLoginEnd")
                .AddParam("sessionEndAt", Game.STATE.app.pTimeNow.val));
        }

        public void LoginStart()
        {
            Send(new GameEvent("sessionLoginStart"));
        }

        /// <summary>
        /// Builds the attribution event from Game.STATE.appsFlyer.conversionData. An af_status of
        /// exactly "Organic" is reported as the acquisition channel itself. Any other status
        /// reports the media source as the channel, plus the ad set id and name.
        /// </summary>
        public void GotConversionData()
        {
            GameEvent gameEvent = new GameEvent("appsFlyerAttribution");

            var conversionData = Game.STATE.appsFlyer.conversionData;
            if (conversionData.val.af_status == "Organic")
            {
                gameEvent.AddNotEmptyString("acquisitionChannel", conversionData.val.af_status);
            }
            else
            {
                gameEvent.AddNotEmptyString("acquisitionChannel", conversionData.val.media_source);
                gameEvent.AddNotEmptyString("afAttrAdsetID", conversionData.val.adset_id);
                gameEvent.AddNotEmptyString("afAttrAdsetName", conversionData.val.adset);
            }

            // Install time and advertising id are added in both cases.
            gameEvent.AddNotEmptyString("afAttrInstallTime", conversionData.val.install_time);
            gameEvent.AddNotEmptyString("advertisingID", Game.STATE.app.advertisingID);

            Send(gameEvent);
        }

        public void StartBalanceReceived(long chips, long diamonds)
        {
            Send(new GameEvent("startBalanceReceived")
                .AddParam("startChipAmount", chips)
                .AddParam("startDiamondAmount", diamonds));
        }

        public void Disconnect(string reason, string code)
        {
            Send(new GameEvent("sessionDisconnect")
                .AddParam("disconnectReason", reason)
                .AddParam("disconnectCode", code));
        }

        public void LanguageFiltered(string filterName)
        {
            Send(new GameEvent("languageFiltered")
                .AddParam("filterName", filterName));
        }
    }
}
