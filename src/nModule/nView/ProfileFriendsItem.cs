/*
 * One friend row: SetData keeps the person, whose PhotoUrl ProfileFriends reads when loading
 * photos, and shows the person's name.
 */
using nModule.nCont;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ProfileFriendsItem : MonoBehaviour
    {
        public Text txtName;
        public RawImage rawAvatar;

        public PlayerPerson data { get; private set; }

        public void SetData(PlayerPerson data)
        {
            this.data = data;
            txtName.text = data.Name;
        }
    }
}
