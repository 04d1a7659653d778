/*
 * A selectable gift entry: it shows the gift's diamond price, keeps its icon hidden until
 * CrutchGifts delivers the normal texture, and raises onSelect whenever its Toggle turns on.
 */
using System;
using nModule.nBackend;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Toggle))]
public class ModulePanelGiftsItem : MonoBehaviour
{
    public event Action onSelect = delegate { };

    [HideInInspector]
    public Toggle tog;

    public Text txtPrice;
    public RawImage rawIcon;

    private void Awake()
    {
        this.tog = GetComponent<Toggle>();
        this.tog.onValueChanged.AddListener((isOn) =>
        {
            // A selected entry can't be clicked again; it becomes clickable once another toggle in
            // its group takes over and turns it off.
            this.tog.interactable = !isOn;
            if (isOn == true)
            {
                this.onSelect();
            }
        });
    }

    public void SetData(nModule.nBackend.Payload.GiftDescription data)
    {
        this.txtPrice.text = data.diamonds.ToString();
        rawIcon.gameObject.SetActive(false);
        
        CrutchGifts.GetNormalView(data.id, (id, tex) =>
        {
            if (this.rawIcon != null)
            {
                this.rawIcon.gameObject.SetActive(true);
                this.rawIcon.texture = tex;
                this.rawIcon.SetNativeSize();
            }
        });
    }
}
