/*
 * Subscribes to the raffle result events on construction and turns each result into popups. For a
 * win or a loss it first loads the raffle's first image, then shows the won or lost popup with
 * that sprite; both callbacks of each popup do the same thing, so either way out of it leads on. A
 * win logs an analytics event and opens a contact form whose details are sent to the server; a
 * loss logs an event and tells the server the result was viewed. A failed contact send shows an
 * error popup and then reopens the form with the same win data, so the loop ends only on success
 * or through the form's second callback, which does nothing.
 */
using BelteNor.Tools;
using Server.Generated.Commands.LuckyStarz;
using Server.Generated.Payload.LuckyStarz;
using static Server.ServerApi;
using UnityEngine;

namespace nModule.nView.nPopups
{
    public class RaffleResultant
    {
        /// <summary>
        /// Both handlers are registered here and nothing in this class removes them.
        /// </summary>
        public RaffleResultant()
        {
            LuckyStarz.OnRaffleResultWin(e => {
                                             // The popup waits until the first raffle image is
                                             // loaded; images must hold at least one entry.
                                             SpriteLoader.Instance.Load(e.raffleDescription.images[0], s => {
                                                                                                           PopupApi.ShowUserWon(e.raffleDescription.name,
                                                                                                                                s,
                                                                                                                                () => {
                                                                                                                                    // Both win callbacks log the show event and then
                                                                                                                                    // open the contact form.
                                                                                                                                    nModule.nDeltaDna.DnaEventRaffle.RaffleWinShow(e.raffleId,
                                                                                                                                     e.raffleDescription.name);
                                                                                                                                    ShowUserInfo(e);
                                                                                                                                },
                                                                                                                                () => {
                                                                                                                                    nModule.nDeltaDna.DnaEventRaffle.RaffleWinShow(e.raffleId,
                                                                                                                                     e.raffleDescription.name);
                                                                                                                                    ShowUserInfo(e);
                                                                                                                                });
                                                                                                       });
                                         });

            LuckyStarz.OnRaffleResultLose(e => {
                                              SpriteLoader.Instance.Load(e.raffleDescription.images[0], s => {
                                                                                                            PopupApi.ShowUserLose(e.raffleDescription.name,
                                                                                                                                 s,
                                                                                                                                 () => {
                                                                                                                                     // Both lose callbacks log the show event before
                                                                                                                                     // telling the server this loss has been seen.
                                                                                                                                     nModule.nDeltaDna.DnaEventRaffle.RaffleLoseShow(e.raffleId,
                                                                                                                                      e.raffleDescription.name);
                                                                                                                                     LuckyStarz.RaffleResultViewedAsk(e.raffleId);
                                                                                                                                 },
                                                                                                                                 () => {
                                                                                                                                     nModule.nDeltaDna.DnaEventRaffle.RaffleLoseShow(e.raffleId,
                                                                                                                                      e.raffleDescription.name);
                                                                                                                                     LuckyStarz.RaffleResultViewedAsk(e.raffleId);
                                                                                                                                 });
                                                                                                        });
                                          });
        }

        /// <summary>
        /// Opens the contact form prefilled from the win's stored contact info; its first callback
        /// gets the edited model m and sends its email, phone and name for this raffle.
        /// </summary>
        private void ShowUserInfo(RaffleResultWin winInfo)
        {
            PopupApi.ShowUserInfo(ToData(winInfo.contactInfo),
                                  m => {
                                      LuckyStarz.SetContactInfoAsk(winInfo.raffleId,
                                                                   m.Email,
                                                                   m.Phone,
                                                                   m.Name,
                                                                   sr => {
                                                                       // On success a confirmation shows, and the analytics
                                                                       // event is logged only when that confirmation calls
                                                                       // back.
                                                                       PopupApi.ShowContactsSent(() => {
                                                                                                     nModule.nDeltaDna.DnaEventRaffle.RaffleInfoSent(winInfo
                                                                                                                                                     .raffleId,
                                                                                                                                                     winInfo.raffleDescription
                                                                                                                                                            .name);
                                                                                                 });
                                                                   },
                                                                   er => {
                                                                       // After the error popup calls back, the form opens
                                                                       // again from the original winInfo, so it is refilled
                                                                       // from the server's contact info rather than from
                                                                       // what was typed.
                                                                       PopupApi.ShowUnknownError(() => {
                                                                                                     ShowUserInfo(winInfo);
                                                                                                 });
                                                                   });
                                  },
                                  m => {
                                  });
        }

        /// <summary>
        /// Copies name, email and phoneNumber into the form's data model.
        /// </summary>
        private ViewButton1Input.Data ToData(ContactInfo info)
        {
            return new ViewButton1Input.Data {Name = info.name, Email = info.email, Phone = info.phoneNumber};
        }
    }
}
