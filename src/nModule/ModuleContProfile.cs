/*
 * Owns the player's profile state. OnRegister binds that state and stores this module on it. Each
 * update method writes a new value into the state (person, name, purse, league, private room
 * timestamp) and then fires the matching change signal, so listeners read the new value when
 * notified. The chat person setters fire no signal. PlayerLeague and PlayerPerson are the data
 * objects these methods change. PlayerPerson also keeps LastPurse, an earlier purse that stays
 * fixed across updates until it is reset.
 */
using nCore;
using static nModule.nBackend.Payload;
using nState;
using UnityEngine;

namespace nModule
{
    namespace nCont
    {
        public class ModuleContProfile : ModuleWithState<State.Cont.Profile>
        {
            /// <summary>
            /// Set on the first purse update for a new user, so the starting balance goes to the
            /// deltaDna session once per module instance.
            /// </summary>
            bool ddnaSended;

            protected override void OnRegister()
            {
                BindState(STATE.CONT.profile);
                // Stores this module on the profile state, so code that holds the state can reach
                // the update methods below.
                STATE.CONT.profile.module = this;

                Ready(true);
            }

            public void SetPlayerPerson(PlayerPerson value)
            {
                // A repeated person type only logs a warning; the person is still replaced and the
                // signal still fires. state.person and value must both be non-null, because
                // PersonType is read from each.
                if (state.person.PersonType == value.PersonType)
                {
                    Debug.LogWarning("double set of person info: " + value.PersonType);
                }

                state.person = value;
                state.personChanged.Trigger();
            }

            public void UpdatePlayerName(string name)
            {
                state.person.UpdateName(name);
                state.nameChanged.Trigger();
            }

            public void UpdatePurse(Purse purse, bool resetLastPurse = false)
            {
                // Only for a new user, and only on the first call, the purse's chips and diamonds
                // are sent as the starting balance before the purse is stored.
                if (STATE.connection.isNewUser && !ddnaSended)
                {
                    ddnaSended = true;
                    STATE.deltaDna.Session.StartBalanceReceived(purse.chips, purse.diamonds);
                }
                
                // See PlayerPerson.UpdatePurse for how LastPurse is kept or reset.
                state.person.UpdatePurse(purse, resetLastPurse);
                state.purseChanged.Trigger();
            }

            public void UpdatePrivateRoom(int timestamp)
            {
                // Tick difference between the Unix timestamp and the app's current time; a
                // positive value means the timestamp lies in the future.
                long deltaTime = Utilz.UnixTimeStampToDateTime(timestamp).Ticks - STATE.app.pTimeNow.val.Ticks;
                bool higher = deltaTime > 0;

                // A timestamp one hour ahead is kept as is, while one already past becomes 0, so
                // the state holds either 0 or a time that was in the future at the moment of this
                // call.
                state.canCreatePrivateRoomTimestamp = higher ? timestamp : 0;
                state.privateRoomChanged.Trigger();
            }

            public void UpdateLeagueScore(string league, long score)
            {
                state.league.UpdateScore(league, score);
                state.leagueChanged.Trigger();
            }

            public void UpdateLeague(string league, int minBet, int maxBet)
            {
                state.league.UpdateLeague(league, minBet, maxBet);
                state.leagueChanged.Trigger();
            }

            /// <summary>
            /// Unlike the other setters, this method and ResetChatPerson fire no change signal.
            /// </summary>
            public void SetChatPerson(ChatPerson value)
            {
                state.chatPerson = value;
            }

            public void ResetChatPerson()
            {
                state.chatPerson = null;
            }
        }

        /// <summary>
        /// League data for the player. The score and the bet limits are set by separate methods,
        /// and each of those methods also overwrites Id.
        /// </summary>
        public class PlayerLeague
        {
            public PlayerLeague()
            {
                this.Id = string.Empty;
                this.Score = 0;
                this.MinBet = 0;
                this.MaxBet = 0;
            }

            public string Id { get; private set; }
            public long Score { get; private set; }
            public int MinBet { get; private set; }
            public int MaxBet { get; private set; }

            public void UpdateScore(string league, long score)
            {
                // A null or empty league becomes string.Empty, so Id is never null.
                this.Id = string.IsNullOrEmpty(league) ? string.Empty : league;
                this.Score = score;
            }

            public void UpdateLeague(string league, int minBet, int maxBet)
            {
                this.Id = string.IsNullOrEmpty(league) ? string.Empty : league;
                this.MinBet = minBet;
                this.MaxBet = maxBet;
            }
        }

        /// <summary>
        /// Player identity and purse. The parameterless constructor gives PersonType Empty, which
        /// IsEmpty reports. Both constructors start with a new Purse and a null LastPurse.
        /// </summary>
        public class PlayerPerson
        {
            public PlayerPerson()
            {
                Id = string.Empty;
                Name = string.Empty;
                PhotoUrl = string.Empty;
                IsInvited = false;
                Purse = new Purse();
                PersonType = Type.Empty;
            }

            public PlayerPerson(string id, string name, string photoUrl, bool isInvited, Type personType = Type.Guest)
            {
                Id = id;
                Name = name;
                PhotoUrl = photoUrl;
                IsInvited = isInvited;
                Purse = new Purse();
                PersonType = personType;
            }

            public string Id { get; private set; }
            public string Name { get; private set; }
            public string PhotoUrl { get; private set; }
            public bool IsInvited { get; private set; }
            public Purse Purse { get; private set; }
            public Purse LastPurse { get; set; }
            public Type PersonType { get; private set; }

            /// <summary>
            /// Only Facebook and WeChat count as connected; Guest and Empty do not.
            /// </summary>
            public bool IsConnected { get { return PersonType == Type.Facebook || PersonType == Type.WeChat; } }
            public bool IsFacebook { get { return PersonType == Type.Facebook; } }
            public bool IsWeChat { get { return PersonType == Type.WeChat; } }
            public bool IsEmpty { get { return PersonType == Type.Empty; } }

            /// <summary>
            /// LastPurse takes the purse held before the first update after a null LastPurse and
            /// then stays fixed. Example: starting purse P0, then updates A and B leave LastPurse =
            /// P0. Calling with C and resetLastPurse true sets both LastPurse and Purse to C. After
            /// ResetLastPurse, the next update D sets LastPurse = C.
            /// </summary>
            public void UpdatePurse(Purse purse, bool resetLastPurse = false)
            {
                if (Purse != null && LastPurse == null)
                {
                    LastPurse = Purse;
                }

                if (resetLastPurse)
                {
                    LastPurse = purse;
                }

                Purse = purse;
            }

            public void UpdateName(string name)
            {
                Name = name;
            }

            public void ResetLastPurse()
            {
                LastPurse = null;
            }

            public override string ToString()
            {
                // The purse and person type are not part of this text.
                return "[id]:" + Id + " [name]:" + Name + " [url]:" + PhotoUrl;
            }

            public enum Type
            {
                Empty = 0,
                Guest = 1,
                Facebook = 2,
                WeChat = 3
            }
        }
    }
}
