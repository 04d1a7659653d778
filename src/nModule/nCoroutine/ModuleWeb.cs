/*
 * Binds the web state and gives it a support action. The action opens the device mail client with
 * a prefilled message carrying the session ID and current time, plus the backend profile ID and
 * current dealer when they are known.
 */
using nState;
using nCore;
using System;
using UnityEngine;

namespace nModule.nCoroutine
{
    public class ModuleWeb : ModuleWithState<State.Web>
    {
        protected override void OnRegister()
        {
            base.BindState(STATE.web);
            
            state.actionSendToSupport = SendToSupport;
            
            // Ready is signalled only after the action is assigned.
            base.Ready(true);
        }

        private void SendToSupport()
        {                       
            string eMail = "support@casino-app.example";
            string subject = "qualaRex support";
            string body = "Please do not delete:\n";
            body += "User ID: "+ STATE.storage.sessionID.val+"\n";
            body += "Time: " + STATE.app.pTimeNow.val + "\n";

            
            if (!string.IsNullOrEmpty(Game.STATE.connection.profileId))
            {
                // One random alphanumeric character is prepended to the profile ID.
                body += "Backend ID: "+RandomChar() + Game.STATE.connection.profileId + "\n";
            }
            
            if (Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.RoomData != null)
            {
                body += "Dealer: "+ Game.Stats.RoomBaccarat.RoomData.dealer.dealerId+"\n";
            }
                        
            body += "-------------------------------------\n";
            body += "Type your messages here:\n";
            Application.OpenURL(
                "mailto:"+ eMail+"?subject="+ EscapeURL(subject)+ "&body="+ EscapeURL(body)
                );                             
            
        }

        private string EscapeURL(string url)
        {

            return WWW.EscapeURL(url).Replace("+","%20");
        }
        
        private string RandomChar()
        {
            string valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";             
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to 61 over
            // the 62 characters.
            return valid[UnityEngine.Random.Range(0, valid.Length)].ToString();
        }
        

        
        
        
    }
}
