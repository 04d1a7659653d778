/*
 * Fills one chat row from a ChatMessageData. SetData is called once per row by the chat panel
 * right after the prefab is created. It builds a rich-text string in a StringBuilder for the main
 * Text and destroys the child objects the message kind does not use. The row's flags pick which
 * icon, amount text and second line are kept and filled. A system message keeps only the main
 * text, drawn in the system color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using static nModule.Game;
using nModule.nView;

/// <summary>
/// The main Text component is required on the same object, so adding this component to an object
/// also gives it a Text.
/// </summary>
[RequireComponent(typeof(Text))]
public class ModulePanelChatItem : MonoBehaviour
{
	public Text txt;
	public Image imgVipBg;
	public Image imgVipCrown;
	public RawImage rawIcon;
	public RawImage rawLeague;
	public Text txtIcon;
	public Color colorSystemMsg;
    public Button btnProfile;
    public Texture2D texChips;
    public Texture2D texDiamonds;
    public Text txtSecondLine;

    public void SetData(ChatMessageData data)
	{
		// A system row destroys every decoration, including the profile button, so only the plain
		// message text remains.
		if (data.isSystem)
		{
			Destroy(imgVipBg.gameObject);
			Destroy(imgVipCrown.gameObject);
			Destroy(rawIcon.gameObject);
			Destroy(txtIcon.gameObject);
			Destroy(rawLeague.gameObject);
			Destroy(btnProfile.gameObject);
		    Destroy(txtSecondLine.gameObject);
			txt.text = data.msg;
			txt.color = colorSystemMsg;
		}
		else
		{
			// The delegate captures data, so a click opens the profile dialog for this row's
			// playerID.
			btnProfile.onClick.AddListener (delegate {
				STATE.VIEW.DIALOG.profile.profileID = data.playerID;
				STATE.VIEW.DIALOG.profile.visible.val = true;
			});
			StringBuilder sb = new StringBuilder();

			// The VIP background and crown are destroyed in both branches, so they never show.
			Destroy(imgVipBg.gameObject);
			Destroy(imgVipCrown.gameObject);

			if(data.imgLeague != null)
			{
				// Five leading spaces pad the start of the line, the same padding used at the
				// start of a tip's second line.
				sb.Append("     ");
				rawLeague.texture = data.imgLeague;
			}
			else
				Destroy(rawLeague.gameObject);

			// The opening tags come from the first flag that matches, checked in this order:
			// player, huge, middle, tip. Otherwise only bold is opened. Each branch below closes
			// whatever tags were opened here.
			if (data.isPlayer)
			    sb.Append("<color=#36bafcff><b>");
			else if (data.isHuge)
			    sb.Append("<color=#ffd80aff><b>");
		    else if (data.isMiddle)
                sb.Append("<color=#ffffffff><b>");
		    else if (data.isTip)
		        sb.Append("<color=#ffd80aff><b>");
			else
				sb.Append("<b>");

			sb.Append(data.nickname);
            
		    // Only tip rows keep the second line.
		    if (!data.isTip)
		    {
		        Destroy(txtSecondLine.gameObject);
		    }

			if (data.isIcon)
			{
			    if (data.isGift)
			    {
			        // The icon stays hidden until the gift texture arrives through the callback.
			        // The callback checks rawIcon because the row may have been destroyed before
			        // then, for example after being dropped from the chat history. The count is
			        // shown as, for example, "x3".
			        rawIcon.gameObject.SetActive(false);
			        CrutchGifts.GetSmallView(data.giftID,
			            delegate (string id, Texture2D tex)
			            {
			                if(rawIcon != null)
			                {
		                        rawIcon.gameObject.SetActive(true);
			                    rawIcon.texture = tex;
			                    rawIcon.SetNativeSize();
			                }
			            });

			        var txtSent = STATE.localization.actionGetText("TxtSent");
			        sb.Append(data.isPlayer ? "</b></color> <b>" + txtSent + "</b>" : " " + txtSent + "</b>");

			        txtIcon.text = "<b>x" + data.giftsCount + "</b>";
			    }
			    else if (data.isHuge || data.isMiddle)
			    {
			        rawIcon.gameObject.SetActive(true);
			        // The panel's purchase handler sets giftID to "chips" or "diamonds", and any
			        // value other than "chips" shows the diamond texture.
			        rawIcon.texture = data.giftID == "chips" ? texChips : texDiamonds;
			        rawIcon.transform.localScale = Vector3.one;
			        rawIcon.SetNativeSize();

			        string balanceColor = data.isHuge ? "<color=#ffd80aff>" :
			            data.isMiddle ? "<color=#ffffffff>" : "<color=#ffffffff>";
			        var txtBought = STATE.localization.actionGetText("TxtBought");
			        sb.Append(" " + txtBought + " </b></color>");
			        // SetCommas formats the amount. Huge purchases show it in the same color as
			        // their opening tag.
			        txtIcon.text = balanceColor + "<b>" + data.giftsCount.SetCommas() + "</b></color>";
			        txtIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			    }
			    else if (data.isTip)
			    {
			        rawIcon.gameObject.SetActive(true);
			        rawIcon.texture = texChips;
			        rawIcon.transform.localScale = Vector3.one;
			        rawIcon.SetNativeSize();

			        var txtSent = STATE.localization.actionGetText("TxtSent");
			        // The newline ends the first line after the verb, and the receiver goes on
			        // txtSecondLine.
			        sb.Append(" " + txtSent + " </b></color>\n");
			        txtIcon.text = "<color=#ffd80aff><b>" + data.giftsCount.SetCommas() + "</b></color>";
			        txtIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

			        var txtTo = STATE.localization.actionGetText("TxtTo");
			        txtSecondLine.text = "     <color=#ffd80aff><b>" + txtTo + " " + data.tipReceiver + "</b></color>";
			    }
                else if (data.bet != null)
			    {
			        rawIcon.gameObject.SetActive(true);
			        rawIcon.texture = texChips;
			        rawIcon.transform.localScale = Vector3.one;
			        rawIcon.SetNativeSize();

			        // A winning bet uses the won text, any other bet uses the bet text.
			        var txtBetWin = STATE.localization.actionGetText(data.bet.isWin ? "TxtWonOn" : "TxtBetOn");
			        sb.Append(data.isPlayer ? "</b></color> <b>" + txtBetWin + " " : " " + txtBetWin + " ");

                    var txt = STATE.localization.actionGetText;
                    // The side is the first one with a positive amount, player before banker. If
                    // neither is positive the tie side is shown with chipsTie, even when it is
                    // zero.
                    if (data.bet.chipsPlayer > 0)
					{
						sb.Append("<color=#38BAFDFF> " + txt("BtnRoomBaccaratPlayer") + " </color></b>");
						txtIcon.text = "<b>" + data.bet.chipsPlayer.SetCommas() + "</b>";
                    }
                    else if(data.bet.chipsBanker > 0)
					{
						sb.Append("<color=#F04D4DFF> " + txt("BtnRoomBaccaratеBanker") + " </color></b>");
						txtIcon.text = "<b>" + data.bet.chipsBanker.SetCommas() + "</b>";
                    }
                    else
					{
						sb.Append("<color=#73e534FF> " + txt("BtnRoomBaccaratеTie") + " </color></b>");
						txtIcon.text = "<b>" + data.bet.chipsTie.SetCommas() + "</b>";
                    }
                    txtIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			    }
			    else
			    {
			        // A smiley row shows the smiley texture as the icon and needs no amount text.
			        rawIcon.texture = data.imgIcon;
			        rawIcon.SetNativeSize();
			        sb.Append(data.isPlayer ? ": </b></color>" : ": </b>");
			        Destroy(txtIcon.gameObject);
			    }
			    
			}
			else
			{
				// Plain text: the nickname tags are closed after the colon and the message
				// follows.
				sb.Append(data.isPlayer ? ": </b></color>" : ": </b>");
				Destroy(rawIcon.gameObject);
				Destroy(txtIcon.gameObject);
				sb.Append(data.msg);
			}

			txt.text = sb.ToString();
		}
	}
}
