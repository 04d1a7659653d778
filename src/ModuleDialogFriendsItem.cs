/*
 * Binds one PlayerPerson to a pooled list cell that has a Toggle and two name labels. Invited
 * people get an off, non-interactive toggle and the bold label. Others get a toggle restored to
 * the given selection, which reports changes through both the OnToggle event and the shared static
 * callback, passing the cell's index.
 */
using UnityEngine;
using UnityEngine.UI;
using nModule.nCont;

[RequireComponent(typeof(Toggle))]
public class ModuleDialogFriendsItem : MonoBehaviour
{
    public Toggle tog { get; private set; }

    public PlayerPerson data { get; private set; }
    [HideInInspector] public int index;

    public Text txtName;
    public Text txtNameBold;
    public RawImage rawAvatar;

    public static System.Action<bool, int> OnToggleAction;
    public event System.Action<bool> OnToggle = delegate (bool an) { };

    public void SetData(PlayerPerson data, int index, bool selected = true)
    {
        this.data = data;
        this.index = index;

        tog = GetComponent<Toggle>();
        // A pooled cell gets new data as the list scrolls, so the previous data's listeners go.
        tog.onValueChanged.RemoveAllListeners();
        if (data.IsInvited)
        {
            tog.interactable = false;
            tog.isOn = false;
        }
        else
        {
            tog.interactable = true;
            // Set before the listeners are added, so restoring the stored selection is not
            // reported back as a change.
            tog.isOn = selected;
            tog.onValueChanged.AddListener(delegate (bool value) { OnToggle(value); });
            tog.onValueChanged.AddListener(delegate (bool value) { OnToggleAction(value, this.index); });
        }

        this.txtName.gameObject.SetActive(!data.IsInvited);
        this.txtNameBold.gameObject.SetActive(data.IsInvited);
        this.txtName.text = data.Name;
        this.txtNameBold.text = data.Name;
    }
}
