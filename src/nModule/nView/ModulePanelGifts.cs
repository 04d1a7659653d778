/*
 * Runs the gift-sending panel. Enabling it clears the list and sends a gift list request; when the
 * catalogue comes back through the bound state's initStorage, InitStorage builds one toggle item
 * per gift and selects the first gift with a count of 1. Picking a gift or a count recomputes the
 * shown total as diamonds times count, and the send button sends the selected gift and count.
 * giftDatas, selectedGiftIndex and selectedGiftCount are the shared state that every handler
 * reads.
 */
using DG.Tweening;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using System.Collections.Generic;
using nState;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModulePanelGifts : ModuleVisible<nState.State.View.Panel.Gifts>
    {
        public GameObject CONT;

        public Button btnSend;
        public GameObject prefabGift;
        public ToggleGroup giftsTogGroup;
        public ScrollRect giftScroll;
        public ScrollSnap giftSnap;
        public Button btnPrev;
        public Button btnNext;
        public ToggleGroup togCount;
        public Toggle btnCount1;
        public Toggle btnCount10;
        public Toggle btnCount66;
        public Toggle btnCount188;
        public Toggle btnCount520;
        public Toggle btnCount1314;
        public RawImage imgSelected;
        public Text txtSelectedPrice;
        
        [Space]
        public GameObject animGift;
        public RawImage animGiftImage;
        public RawImage animGiftGlow;

        private List<GiftDescription> giftDatas;
        private int selectedGiftIndex;
        private int selectedGiftCount;
        private bool disableSound;

        protected override void OnRegister()
        {
            // Variant tutorial binds the tutorial gifts state; any other variant binds the normal
            // one.
            switch (variant)
            {
                case "tutorial":
                    BindState(STATE.VIEW.PANEL.giftsTutorial);
                    break;
                default:
                    BindState(STATE.VIEW.PANEL.gifts);
                    break;
            }
            Ready(false);
            // InitStorage is subscribed to the state's initStorage and builds the list from the
            // catalogue it delivers.
            this.state.initStorage.Watch(this.InitStorage);
        }

        private void Awake()
        {
            giftDatas = new List<GiftDescription>();
            btnSend.onClick.AddListener(this.SendGift);
            btnNext.onClick.AddListener(() => ChangePage(true));
            btnPrev.onClick.AddListener(() => ChangePage(false));
            // Each count toggle passes its fixed amount; switching a toggle off passes false,
            // which SelectGiftCount ignores.
            btnCount1.onValueChanged.AddListener((b) => SelectGiftCount(1, b));
            btnCount10.onValueChanged.AddListener((b) => SelectGiftCount(10, b));
            btnCount66.onValueChanged.AddListener((b) => SelectGiftCount(66, b));
            btnCount188.onValueChanged.AddListener((b) => SelectGiftCount(188, b));
            btnCount520.onValueChanged.AddListener((b) => SelectGiftCount(520, b));
            btnCount1314.onValueChanged.AddListener((b) => SelectGiftCount(1314, b));

            // The state's showHideView decides whether CONT is visible; OnEnable turns CONT on
            // regardless.
            state.showHideView.Watch((bool visible) =>
            {
                CONT.SetActive(visible);
            });
        }

        private ModulePanelGiftsItem[] GiftItems
        {
            get
            {
                return this.giftScroll.content.GetComponentsInChildren<ModulePanelGiftsItem>();
            }
        }

        private void OnEnable()
        {
            CONT.SetActive(true);
            
            // Old items and data are dropped before the request, and the new list arrives through
            // InitStorage.
            Utilz.ClearContainer(this.giftScroll.content);
            this.giftDatas.Clear();
            
            this.imgSelected.gameObject.SetActive(false);
            this.txtSelectedPrice.text = "0";
            
            new SocketRequestGiftListAsk().Send();
        }
        
        private void InitStorage(GiftDescription[] data)
        {
            // Mutes tap sounds while the code itself selects the first gift and count; sounds are
            // re-enabled at the end.
            this.disableSound = true;
            if (this.giftDatas == null)
            {
                this.giftDatas = new List<GiftDescription>();
            }
            giftDatas.Clear();
            for (int i = 0; i < data.Length; i++)
            {
                this.giftDatas.Add(data[i]);
            }

            //Cache gifts normal and small views beforehand for caching.
            CrutchGifts.AddViews(giftDatas);
            
            for (int i = 0; i < giftDatas.Count; i++)
            {
                GameObject item = Instantiate(this.prefabGift);
                item.transform.SetParent(this.giftScroll.content, false);
                item.name = "Gift" + (i + 1);
                ModulePanelGiftsItem itemModule = item.GetComponent<ModulePanelGiftsItem>();
                // Only the first item starts on.
                itemModule.tog.isOn = (i == 0);
                itemModule.tog.group = this.giftsTogGroup;
                // A copy for each iteration, since a for loop's variable is shared by every lambda
                // that captures it.
                int index = i;
                itemModule.onSelect += () =>
                {
                    this.SelectGift(index);
                };
                itemModule.SetData(this.giftDatas[i]);
            }
            this.SelectGift(0);
            this.SelectGiftCount(1);
            // btnCount1 is switched off and back on, so its listener runs SelectGiftCount(1) again
            // while sounds are still muted.
            this.togCount.SetAllTogglesOff();
            this.btnCount1.isOn = true;
            // The snap is set up after the items exist and then jumps to the first page.
            this.giftSnap.Init();
            this.giftSnap.SnapTo(0, false);
            this.disableSound = false;
        }

        private void SetSelectedImage()
        {
            string giftId = this.giftDatas[this.selectedGiftIndex].id;
            
            CrutchGifts.GetSmallView(giftId, (id, tex) =>
            {
                // A texture that arrives after the user has picked another gift is ignored.
                if (imgSelected != null && id == giftDatas[selectedGiftIndex].id)
                {
                    imgSelected.gameObject.SetActive(true);
                    this.imgSelected.texture = tex;
                    this.imgSelected.SetNativeSize();
                }
            });
        }
        
        private void SelectGift(int index, bool value = true)
        {
            if (value)
            {
                if (this.disableSound == false)
                {
                    STATE.sound.playBreak.SetByForce("tap");
                }
                // Stops the user from deselecting the current gift.
                this.giftsTogGroup.allowSwitchOff = false;
                this.selectedGiftIndex = index;
                this.imgSelected.gameObject.SetActive(false);
                this.txtSelectedPrice.text = string.Empty;
                SetSelectedImage();
                // The total price is diamonds times count: a 10-diamond gift with count 66 shows
                // 660, formatted by Utilz.SetCommas.
                this.txtSelectedPrice.text = Utilz.SetCommas(this.giftDatas[this.selectedGiftIndex].diamonds * this.selectedGiftCount);
            }
        }

        private void SelectGiftCount(int count, bool isOn = true)
        {
            if (isOn)
            {
                if (this.disableSound == false)
                {
                    Game.STATE.sound.play.SetByForce("tap");
                }
                this.selectedGiftCount = count;
                var data = this.giftDatas[this.selectedGiftIndex];
                // Uses the gift selected so far, so the total stays in step with both choices.
                this.txtSelectedPrice.text = Utilz.SetCommas(data.diamonds * this.selectedGiftCount);
            }
        }

        private void SendGift()
        {
            var data = this.giftDatas[this.selectedGiftIndex];
            new SocketRequestGiftSendAsk(data.id, this.selectedGiftCount, data.id).Send();
        }

        private void ChangePage(bool right)
        {
            this.giftSnap.ChangePage(3, right);
        }
    }
}
