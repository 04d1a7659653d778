/*
 * Runs a scripted tutorial dialog as a chain of numbered steps, each built from DOTween animations
 * of a dealer image, a sliding ribbon and ribbon texts. A step starts its animations and, in the
 * last completion callback, attaches a listener to btnNext or a scene button that calls the next
 * step, so control passes from callback to callback rather than through a loop. Steps 1 and 4 are
 * entered through the showStep state value; Step3 writes 4 into it to move into the tutorial room.
 * Most steps begin with ResetButtonNext so that btnNext holds one handler at a time. The chain
 * ends in a reward popup, rename popups and a final popup, and HideTutorial stores the tutorial
 * state and hides the dialog, while ResetTutorial returns every panel to its starting look on
 * disable or disconnect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using nModule.nView;
using nModule.nView.nPopups;
using nState;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

/// <summary>
/// Bound to the tutorial dialog state in OnRegister; the public fields are scene references and are
/// read without null checks.
/// </summary>
public class ModuleDialogTutorial : ModuleVisible<State.View.Dialog.Tutorial>
{
	public InputField inpChat;
	public GameObject panelBaccarat;
	public GameObject panelGifts;
	public GameObject panelChat;
	public GameObject panelDealer;
	public GameObject popupReward;
	public GameObject animGift;
	public GameObject popupFinal;

	public Animator animWin;
	public Animator animBaccarat;

	public TweenCardsController cards;

	public Image imgFade;
	public Image imgDealer;

	public CanvasGroup cgRibbon;
	public RectTransform transRibbon;
	public RectTransform[] transArrows;

	public Button btnBaccaratPlayer;
	public Button btnSkip;
	public Button btnNext;
	public Button btnTutorialRoom;
	public Button btnGiftSend;
	public Button btnRewardCollect;
	public Button btnPopupFinalClose;

	public Text txtRibbonLeft;
	public Text txtRibbonRight;
	public Text txtTapContinue;
	public Text txtPlayerScore;
	public Text txtBankerScore;
	public Text txtChatInput;
	public Text txtRoomLabelReward;
	public Text txtReward;

	public Sprite[] sprColleens;

	/// <summary>
	/// Durations in seconds; steps often pass halves or quarters of them, for example
	/// durationDealer - durationDealer / 4 = 0.75.
	/// </summary>
	float durationFade = 1f;
	float durationRibbon = .5f;
	float durationArrow = .5f;
	float durationDealer = 1f;
	float durationText = .5f;

	/// <summary>
	/// Assigned from the localization state at the end of OnRegister and used to turn text keys
	/// into shown strings, so every step and IsNameValid depend on OnRegister having run.
	/// </summary>
	Func<string, string> SetLocal;
	TouchScreenKeyboard keyboard;

	/// <summary>
	/// One slot per pulsing arrow coroutine, indexed like transArrows, so HideArrows can stop
	/// whichever are running.
	/// </summary>
	Coroutine[] coArrows = new Coroutine[5];

	/// <summary>
	/// Written by IsNameValid and read by ShowPopupWrongName to build the error text.
	/// </summary>
	string errorMsg = string.Empty;
	List<string> errorChars = new List<string>();
	/// <summary>
	/// Nickname shown in the rename popup; empty until ShowPopupRename first fills it from the
	/// profile.
	/// </summary>
	string lastNickname;
	/// <summary>
	/// Set the first time OnAccept sends a profile update, so that request goes out at most once
	/// per instance.
	/// </summary>
	bool didRename;

	/// <summary>
	/// Member names are sent as strings to the sound state, so they must match the sound names it
	/// knows; ResetTutorial stops every member.
	/// </summary>
	enum Sounds
	{
		girl_respawn,
		tap_arrow,
		fireworks,
		doing_great,
		tutorial_completed,
		you_win,
	}

	protected override void OnRegister()
	{
		BindState (STATE.VIEW.DIALOG.tutorial);

		state.diamonds.Watch (SetRewardText);

		// Any new step value makes the dialog visible before running it, which is how Step3
		// reopens the dialog for Step4.
		state.showStep.Watch (step =>
		{
			state.visible.val = true;
			SetStep (step);
		});

		Ready(false);

		// A dropped connection puts all panels, listeners and sounds back to the starting state.
		STATE.backend.phase.Watch(phase =>
		{
			if (phase == State.SocketPhase.DISCONNECTED) {
				ResetTutorial();
			}
		});

		// After each successful auth a prize request is sent, unless storage already marks the
		// tutorial as finished.
		STATE.connection.authOk.Watch(() =>
		{
			if (STATE.storage.tutorial.val != (int)nModule.Game.TutorialState.Finished)
			{
				new SocketRequestTutorialGetPrize().Send();
			}
		});
		SetLocal = STATE.localization.actionGetText;
	}

	void Awake ()
	{
		btnSkip.onClick.AddListener (() =>
		{
			// Disabled at once so a second tap cannot run HideTutorial again.
			btnSkip.interactable = false;
			STATE.deltaDna.tutorial.Skipped();
			HideTutorial ();
		});

		inpChat.interactable = false;
	}

	void OnEnable()
	{
		// Clears coroutines started on this behaviour before a new run; the keyboard polling in
		// GetInput runs on another host and is not affected.
		StopAllCoroutines();
	}

	void OnDisable()
	{
		ResetTutorial();
	}

	/// <summary>
	/// Brings the dialog back to its initial layout: interactive controls off, step-bound listeners
	/// removed, panels hidden, dealer transparent, cards reset, sounds stopped, texts and arrows
	/// hidden.
	/// </summary>
	void ResetTutorial()
	{
		btnSkip.interactable = true;
		btnGiftSend.interactable = false;
		inpChat.interactable = false;
		btnBaccaratPlayer.interactable = false;
		btnBaccaratPlayer.onClick.RemoveAllListeners();
		btnGiftSend.onClick.RemoveAllListeners();
		btnTutorialRoom.onClick.RemoveAllListeners();

		txtChatInput.text = string.Empty;
		// The bet animation is only rewound while its object is active.
		if (animBaccarat.gameObject.activeSelf)		animBaccarat.Play("DefaultState", 0, 0f);
		panelBaccarat.SetActive(false);
		animGift.SetActive(false);
		animWin.gameObject.SetActive(false);
		panelChat.SetActive(false);
		panelDealer.SetActive(false);
		panelGifts.SetActive(false);
		popupFinal.SetActive(false);

		btnTutorialRoom.gameObject.SetActive(false);

		// Puts the dark fade back above the other children; later steps lift single panels above
		// it to highlight them.
		imgFade.rectTransform.SetAsLastSibling();
		imgDealer.color = new Color(1f, 1f, 1f, 0f);

		foreach (var c in cards.cards)
			c.Reset();

		foreach (var sound in Enum.GetValues(typeof(Sounds)))
			STATE.sound.stop.val = sound.ToString();

		HideText();
		HideArrows();
	}

	/// <summary>
	/// Arrows are left at zero scale, so ScaleArrow grows them from nothing the next time.
	/// </summary>
	void HideArrows()
	{
		for (var i = 0; i < coArrows.Length; i++)
			if (coArrows[i] != null)
				StopCoroutine(coArrows[i]);

		for (var i = 0; i < transArrows.Length; i++)
		{
			transArrows[i].localScale = new Vector3(0f, 0f, 1f);
			transArrows[i].gameObject.SetActive(false);
		}
	}

	void PlaySound(Sounds sound)
	{
		STATE.sound.playBreak.SetByForce (sound.ToString ());
	}

	/// Steps
	void SetStep(int step)
	{
		switch (step)
		{
			case 1:
				{ Step1 (); break; }
			case 4:
				{ Step4 (); break; }
			default:
				Debug.LogWarning ("Tutorial: Wrong step value");
				break;
		}
	}

	/// <summary>
	/// Intro sequence: darken the screen, slide the dealer from x -300 to -450 while fading her in,
	/// raise the ribbon, fade in the first text on the left, then wait for btnNext to go to Step2.
	/// </summary>
	void Step1()
	{
		STATE.deltaDna.tutorial.Started();

		ResetButtonNext(false);
		btnSkip.gameObject.SetActive(false);

		txtTapContinue.color = new Color (1, 1, 1, 0);
		txtRibbonLeft.color = txtRibbonRight.color = new Color (1, 1, 1, 0);

		// Parks the ribbon one height below its anchor so ToggleRibbon(false) can slide it up to
		// zero.
		transRibbon.anchoredPosition = new Vector2(0f, -transRibbon.sizeDelta.y);
		SetSpriteToImage(imgDealer, sprColleens[0], new Vector2(-500f, 0f));
		imgDealer.rectTransform.localScale = new Vector3(1.19f, 1.19f, 1f);
		imgFade.DOColor(new Color(0f, 0f, 0f, .5f), durationFade).OnComplete(delegate
		{
			ToggleDealer(false, durationDealer - durationDealer / 4, -300f, -450f).OnComplete(delegate
			{
				ToggleRibbon(false, durationRibbon - durationRibbon / 4).OnComplete(delegate
				{
					FadeText(SetLocal("TxtTutorial1"), true).OnComplete(delegate
					{
						btnSkip.gameObject.SetActive(true);
						txtTapContinue.DOColor(Color.white, durationRibbon);
						btnNext.interactable = true;
						btnNext.onClick.AddListener(delegate
						{
							txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText);
							HideText().OnComplete(Step2);
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// The text change and the dealer swap run in parallel; btnNext only becomes usable after the
	/// swap finishes.
	/// </summary>
	void Step2()
	{
		ResetButtonNext(false);
		FadeText(SetLocal("TxtTutorial2"), true).OnComplete(delegate
		{
			txtTapContinue.DOColor(Color.white, durationText / 2f);
		});

		ChangeImageWithFade(imgDealer, sprColleens[1], durationFade, new Vector2(-645f, 0f)).OnComplete(delegate
		{
			btnNext.interactable = true;
			btnNext.onClick.AddListener (Step3);
		});
	}

	/// <summary>
	/// Lowers the ribbon and shows the room button with arrow 0 pulsing; tapping it writes 4 to
	/// showStep, whose watcher in OnRegister calls Step4.
	/// </summary>
	void Step3()
	{
		ResetButtonNext(false);
		txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText);
		HideText().OnComplete(delegate
		{
			ToggleRibbon(true, durationRibbon).OnComplete(delegate
			{
				btnTutorialRoom.gameObject.SetActive(true);
				ScaleArrow(0).OnComplete(delegate
				{
					coArrows[0] = StartCoroutine(CR_LoopScaleArrow(transArrows[0]));

					btnTutorialRoom.onClick.AddListener(delegate
					{
						HideArrows();
						btnTutorialRoom.gameObject.SetActive(false);
						txtRibbonLeft.color = new Color(1, 1, 1, 0);
						HideText();

						state.showStep.val = 4;
					});
				});
			});
		});
	}

	/// <summary>
	/// Registers a local room and dealer, both with the id "tutorial", with the game stats, shows
	/// the tutorial room and records the entry, then rebuilds the dialog over the room.
	/// </summary>
	void Step4()
	{
		var tutorialRoom = new BaccaratRoom();
		tutorialRoom.dealer = new BaccaratDealer();
		tutorialRoom.dealer.dealerId = "tutorial";
		tutorialRoom.roomId = "tutorial";
		nModule.Game.Stats.BaccaratRoomAskForEnter(tutorialRoom);
		nModule.Game.Stats.BaccaratRoomEnter();
		nModule.Game.STATE.VIEW.showRoom.SetByForce(State.Room.Tutorial);
		STATE.deltaDna.tutorial.RoomEntered();
		nModule.Game.STATE.deltaDna.Room.Enter();

		ResetButtonNext(false);
		state.visible.val = true;

		cgRibbon.alpha = 1f;
		transRibbon.anchoredPosition = new Vector2(0f, -transRibbon.sizeDelta.y);

		txtTapContinue.color = new Color(1, 1, 1, 0);

		panelGifts.SetActive(true);
		panelDealer.SetActive(true);
		panelChat.SetActive(true);
		panelBaccarat.SetActive(true);
		btnBaccaratPlayer.interactable = false;


		// Darkens only if the fade is still transparent, so arriving from Step3 keeps the existing
		// half-black tint.
		if (imgFade.color.a == 0f)
			imgFade.DOColor(new Color(0f, 0f, 0f, .5f), durationFade);

		// Sprite and native size change only when needed, so an unchanged sprite keeps its size.
		if (imgDealer.sprite != sprColleens[1])
		{
			imgDealer.sprite = sprColleens[1];
			imgDealer.SetNativeSize();
		}

		// Together with the next check this makes the x scale negative whatever its sign was: 1.19
		// becomes -1.19, and -1.19 flips to 1.19 and back to -1.19, mirroring the dealer.
		imgDealer.rectTransform.localScale = new Vector3(-imgDealer.rectTransform.localScale.x, imgDealer.rectTransform.localScale.y, 1f);
		if (imgDealer.rectTransform.localScale.x > 0)
			imgDealer.rectTransform.localScale = new Vector3(-imgDealer.rectTransform.localScale.x, imgDealer.rectTransform.localScale.y, 1f);

		// Slides the mirrored dealer from x -1650 to -1500 over one second while fading her in.
		ToggleDealer(false, durationDealer, -1650f, -1500f).OnComplete(delegate
		{
			ToggleRibbon(false, durationRibbon).OnComplete(delegate
			{
				FadeText(SetLocal("TxtTutorial3"), false).OnComplete(delegate
				{
					btnSkip.gameObject.SetActive(true);
					txtTapContinue.DOColor(Color.white, durationRibbon);
					btnNext.interactable = true;
					btnNext.onClick.AddListener(delegate
					{
						Step5();
					});
				});
			});
		});
	}

	/// <summary>
	/// Lifts the baccarat panel above the fade, shows arrow 1 and waits for a bet on the player
	/// button.
	/// </summary>
	void Step5()
	{
		ResetButtonNext(false);
		HideText();
		btnBaccaratPlayer.interactable = false;

		panelBaccarat.transform.SetAsLastSibling();
		ToggleRibbon(true, durationRibbon).OnComplete(delegate
		{
			ScaleArrow(1).OnComplete(delegate
			{
				// The button is enabled a quarter second after the arrow finishes growing.
				StartCoroutine(CR_EnableButtonDelayed(btnBaccaratPlayer, 0.25f));
				// StartCoroutine cannot run on an inactive object, so the pulse is only started
				// while active.
				if (gameObject.activeSelf)
				{
					coArrows[1] = StartCoroutine(CR_LoopScaleArrow(transArrows[1]));
				}
				btnBaccaratPlayer.onClick.AddListener(delegate
				{
					STATE.deltaDna.tutorial.BetMade();
					HideArrows();
					btnBaccaratPlayer.interactable = false;

					animBaccarat.Play("DefaultState", 0, 0f);
					animBaccarat.SetTrigger ("setBet");

					cards.gameObject.SetActive(true);
					cards.DealFourCards();

					Step6();
				});
			});
		});
	}

	IEnumerator CR_EnableButtonDelayed(Button btn, float delay)
	{
		yield return new WaitForSeconds(delay);
		btn.interactable = true;
	}

	/// <summary>
	/// Swaps to sprite 4 with a mirror flip, shows the right-hand text and starts the card reveal
	/// if still active.
	/// </summary>
	void Step6()
	{
		ChangeImageWithFade(imgDealer, sprColleens[4], durationDealer, new Vector2(-1650f, 0f), true).OnComplete (delegate
		{
			ToggleRibbon(false, durationRibbon);
			FadeText(SetLocal("TxtTutorial4"), false);
			txtTapContinue.color = new Color (1, 1, 1, 0);

			if (gameObject.activeSelf)
			{
				StartCoroutine(CR_OpenCards());
			}
		});
	}

	/// <summary>
	/// Reveals cards 0, 3, 1 and 4 at 1 s, 2.5 s, 4 s and 5.5 s, setting the banker score to 8 and
	/// the player score to 9 as their flips end, collects the cards at 7 s, then plays the win
	/// animation and sound.
	/// </summary>
	IEnumerator CR_OpenCards ()
	{
		cards.gameObject.SetActive (true);

		yield return new WaitForSeconds (1f);

		cards.cards [0].Reveal ();

		yield return new WaitForSeconds (1.5f);

		cards.cards [3].Reveal ().OnComplete (delegate
		{
			txtBankerScore.text = "8";
		});

		yield return new WaitForSeconds (1.5f);

		cards.cards [1].Reveal ().OnComplete (delegate
		{
			txtPlayerScore.text = "9";
		});

		yield return new WaitForSeconds (1.5f);

		cards.cards [4].Reveal ();

		yield return new WaitForSeconds (1.5f);

		cards.CollectCardsToDeck(cards.cards);

		ToggleRibbon(true, durationRibbon).OnComplete(delegate
		{
			txtTapContinue.DOColor(new Color (1, 1, 1, 0), durationRibbon);
			HideText();

			imgDealer.DOColor (new Color(1f, 1f, 1f, 0f), durationFade).OnComplete (delegate 
			{
				cards.gameObject.SetActive (false);
				animWin.gameObject.SetActive (true);
				animWin.Play ("Win", 0, 0f);
				PlaySound (Sounds.you_win);
				animBaccarat.SetTrigger ("win");

				StartCoroutine (CR_HideWinAnim (4.5f));
			});
		});
	}

	/// <summary>
	/// Waits out the win animation, then restores the fade above the panels before Step7.
	/// </summary>
	IEnumerator CR_HideWinAnim (float delay)
	{
		yield return new WaitForSeconds (delay);

		animWin.gameObject.SetActive (false);

		imgFade.rectTransform.SetAsLastSibling();

		Step7();
	}

	/// <summary>
	/// Swaps to sprite 3, flipping the mirror again, over half a second, shows the next text and
	/// waits for btnNext.
	/// </summary>
	void Step7()
	{
		ResetButtonNext(false);

		animBaccarat.SetTrigger ("win");

		ChangeImageWithFade(imgDealer, sprColleens[3], durationDealer / 2, new Vector2(-1650f, 0f), true).OnComplete(delegate
		{
			ToggleRibbon(false, durationRibbon).OnComplete(delegate
			{
				FadeText(SetLocal("TxtTutorial5"), false).OnComplete(delegate
				{
					txtTapContinue.DOColor(Color.white, durationText / 2f);
					btnNext.interactable = true;
					btnNext.onClick.AddListener(delegate
					{
						btnNext.interactable = false;
						txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText);
						HideText();
						Step8();
					});
				});
			});
		});
	}

	/// <summary>
	/// Fades the dealer out in place, moves her to x -1500 with sprite 1, lowers the ribbon, fades
	/// her back in, then highlights the gifts panel with arrow 2.
	/// </summary>
	void Step8()
	{
		ResetButtonNext(false);
		ToggleDealer(true, durationDealer / 2).OnComplete(delegate
		{
			SetSpriteToImage(imgDealer, sprColleens[1], new Vector2(-1500f, 0f));
			ToggleRibbon(true, durationRibbon).OnComplete(delegate
			{
				ToggleDealer(false, durationDealer / 2).OnComplete(delegate
				{
					panelGifts.transform.SetAsLastSibling();
					ScaleArrow(2).OnComplete(delegate
					{
						btnGiftSend.interactable = true;
						coArrows[2] = StartCoroutine(CR_LoopScaleArrow(transArrows[2]));
						btnGiftSend.onClick.AddListener(delegate
						{
							STATE.deltaDna.tutorial.GiftSent();
							HideArrows();
							ChangeImageWithFade(imgDealer, sprColleens[2], durationDealer, new Vector2(-1650f, 0f));
							btnGiftSend.interactable = false;
							animGift.SetActive(true);
							PlaySound(Sounds.fireworks);
							HideText();
							txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText / 2f);
							Step9();
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// The fade goes back on top so the gifts panel drops under it again.
	/// </summary>
	void Step9()
	{

		ResetButtonNext(false);
		imgFade.transform.SetAsLastSibling();
		ToggleRibbon(false, durationRibbon).OnComplete(delegate
		{
			FadeText(SetLocal("TxtTutorial6"), false).OnComplete(delegate
			{
				txtTapContinue.DOColor(Color.white, durationText / 2f).OnComplete (delegate
				{
					btnNext.interactable = true;
					btnNext.onClick.AddListener(delegate
					{
						btnNext.interactable = false;
						Step10();
					});
				});
			});
		});
	}

	/// <summary>
	/// Fades the dealer out over half a second, resets her scale to an unmirrored 1.19, then fades
	/// in sprite 1 at x -650; the text swap runs in parallel.
	/// </summary>
	void Step10()
	{
		HideArrows();
		ResetButtonNext(false);

		DOTween.Sequence().Append(imgDealer.DOColor(new Color(1, 1, 1, 0), durationFade / 2).OnComplete(delegate
		{
			imgDealer.rectTransform.localScale = new Vector3(1.19f, 1.19f, 1f);
		}))
			.Append(ChangeImageWithFade(imgDealer, sprColleens[1], durationFade, new Vector2(-650f, 0f)));

		txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText / 2f);
		HideText().OnComplete(delegate
		{
			FadeText(SetLocal("TxtTutorial7"), true).OnComplete(delegate
			{
				txtTapContinue.DOColor(Color.white, durationText / 2f).OnComplete(delegate
				{
					btnNext.interactable = true;
					btnNext.onClick.AddListener(delegate
					{
						txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText / 2f);
						HideText();
						Step11();
					});
				});
			});
		});
	}

	/// <summary>
	/// Chat prompt; also re-entered from Step12 after empty input.
	/// </summary>
	void Step11()
	{
		ResetButtonNext(false);
		panelChat.transform.SetAsLastSibling();

		// Step12 leaves sprite 4 showing, so the swap back runs only in that case.
		if (imgDealer.sprite != sprColleens[1])
		{
			ChangeImageWithFade(imgDealer, sprColleens[1], durationFade, new Vector2(-650f, 0f));
		}
		ToggleRibbon(true, durationRibbon).OnComplete(delegate
		{
			HideArrows();
			ScaleArrow(3).OnComplete(delegate
			{
				coArrows[3] = StartCoroutine(CR_LoopScaleArrow(transArrows[3]));
				// Listeners are replaced rather than added, so revisiting this step leaves a
				// single CheckChatInput handler.
				inpChat.onEndEdit.RemoveAllListeners();
				inpChat.onEndEdit.AddListener(CheckChatInput);
				inpChat.interactable = true;
			});
		});
	}

	/// <summary>
	/// Whitespace-only input loops through Step12 back here; otherwise, for example "  hi ", the
	/// chat line becomes " &lt;b&gt;Name: &lt;/b&gt; hi", the field is cleared and Step13 follows.
	/// </summary>
	void CheckChatInput(string inp)
	{
		HideArrows();
		StopCoroutine(coArrows[3]);
		if (string.IsNullOrEmpty(inp.Trim()))
		{
			Step12();
		}
		else
		{
			STATE.deltaDna.tutorial.ChatSent();
			txtChatInput.text = " <b>" + STATE.CONT.profile.person.Name + ": </b> " + inp.Trim();
			txtChatInput.enabled = true;
			inpChat.text = string.Empty;
			inpChat.onEndEdit.RemoveAllListeners();
			Step13();
		}
	}

	/// <summary>
	/// Prompts again with the left text and dealer sprite 4, then returns to Step11 on btnNext.
	/// </summary>
	void Step12()
	{
		ResetButtonNext(false);
		HideArrows();
		ToggleRibbon(false, durationRibbon);

		ChangeImageWithFade(imgDealer, sprColleens[4], durationFade, new Vector2(-490f, 0f));
		FadeText(SetLocal("TxtTutorial8"), true).OnComplete(delegate
		{
			txtTapContinue.DOColor(Color.white, durationText / 2f).OnComplete(delegate
			{
				btnNext.interactable = true;
				btnNext.onClick.AddListener(delegate
				{
					txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText / 2f);
					HideText();
					Step11();
				});
			});
		});
	}

	/// <summary>
	/// On btnNext, a tutorial already finished by either flag skips the reward and goes straight to
	/// the final popup; otherwise the reward popup opens.
	/// </summary>
	void Step13()
	{
		ResetButtonNext(false);
		imgFade.transform.SetAsLastSibling();

		ChangeImageWithFade(imgDealer, sprColleens[3], durationFade, new Vector2(-440f, 0f)).OnComplete(delegate
		{
			ToggleRibbon(false, durationRibbon).OnComplete(delegate
			{
				FadeText(SetLocal("TxtTutorial9"), true).OnComplete(delegate
				{
					PlaySound(Sounds.doing_great);
					txtTapContinue.DOColor(Color.white, durationText / 2f).OnComplete(delegate
					{
						btnNext.interactable = true;
						btnNext.onClick.AddListener(delegate
						{
							HideText();
							txtTapContinue.DOColor(new Color(1, 1, 1, 0), durationText / 2f);
							if (state.isTutorialFinished.val || nModule.Game.STATE.storage.tutorial.val == (int)nModule.Game.TutorialState.Finished)
							{
								STATE.storage.tutorial.val = (int)nModule.Game.TutorialState.Finished;
								ToggleRibbon(true, durationRibbon).OnComplete(ShowPopupFinal);
							}
							else
							{
								ShowPopupReward();
							}
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// Plays the arrow sound and grows the chosen arrow from its current scale to 1 over half a
	/// second; callers start the pulse when it completes.
	/// </summary>
	Tweener ScaleArrow(int index)
	{
		PlaySound(Sounds.tap_arrow);

		transArrows[0].localScale = new Vector3(0f, 0f, 1f);
		transArrows[index].gameObject.SetActive(true);
		return transArrows[index].DOScale(Vector3.one, durationArrow).SetEase(Ease.InOutCubic);
	}

	/// <summary>
	/// Pulses the scale between 0.975 and 1.025; t advances 1.5 per second, so one cycle takes
	/// about 2π / 1.5 ≈ 4.2 s. It runs until stopped.
	/// </summary>
	IEnumerator CR_LoopScaleArrow(RectTransform rectTransform, float speedModifer = 1.5f)
	{
		var t = 0f;
		while (true)
		{
			var sin = .025f * Mathf.Sin(t) + 1f;
			rectTransform.localScale = new Vector3(sin, sin);
			t += t >= float.MaxValue ? 0f : Time.deltaTime * speedModifer;

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Hides skip, pops the reward panel in from zero scale over 0.2 s, and on collect reports the
	/// diamonds, sends the finish request, stores Finished and opens the rename popup.
	/// </summary>
	void ShowPopupReward()
	{
		PlaySound(Sounds.tutorial_completed);
		btnSkip.interactable = false;
		btnSkip.gameObject.SetActive(false);
		ToggleRibbon(true, durationRibbon);
		ChangeImageWithFade(imgDealer, sprColleens[4], durationFade, new Vector2(-480f, 0f));
		ResetButtonNext(false);
		popupReward.SetActive(true);
		var rectPopupReward = popupReward.transform as RectTransform;
		rectPopupReward.localScale = new Vector3(0f, 0f, 1f);
		rectPopupReward.DOScale(1f, 0.2f).SetEase(Ease.OutCubic);
		popupReward.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);

		btnRewardCollect.onClick.AddListener(delegate
		{
			STATE.deltaDna.tutorial.DiamondsReceived();
			STATE.deltaDna.tutorial.RewardReceived(state.diamonds.val);
			new SocketRequestTutorialFinishTutorialAsk().Send();
			STATE.storage.tutorial.val = (int)nModule.Game.TutorialState.Finished;

			popupReward.SetActive(false);
			ShowPopupRename();
		});
	}

	/// <summary>
	/// Shows the profile name the first time and the last accepted choice after that; OnRename
	/// edits it and OnAccept confirms it.
	/// </summary>
	void ShowPopupRename()
	{
		if (string.IsNullOrEmpty(lastNickname))
			lastNickname = STATE.CONT.profile.person.Name;

		PopupApi.ShowTutorCheckName(lastNickname, OnRename, OnAccept);
	}

	void ShowPopupWrongName()
	{
		// Joins the message and any rejected characters, for example errorChars ["space", "!"]
		// gives the message plus " space,!", then returns to the rename popup.
		PopupApi.ShowWrongName(errorMsg + (errorChars.Count > 0 ? " " + string.Join(",", errorChars.ToArray()) : string.Empty), ShowPopupRename);
	}

	/// <summary>
	/// The close handler removes its own listeners, so the next showing adds exactly one.
	/// </summary>
	void ShowPopupFinal()
	{
		ResetButtonNext(false);
		popupFinal.SetActive(true);
		btnPopupFinalClose.onClick.AddListener(delegate
		{
			STATE.deltaDna.tutorial.OnFinished();
			HideTutorial();

			btnPopupFinalClose.onClick.RemoveAllListeners();
			popupFinal.SetActive(false);
		});
	}

	/// <summary>
	/// Leaves the tutorial: arranges for the welcome offer to be tried on reaching the lobby, logs
	/// out of a room if one is open, and hides the dialog.
	/// </summary>
	void HideTutorial()
	{
		STATE.VIEW.showLobby.WatchOneTime(delegate
		{
			STATE.VIEW.DIALOG.welcomeOffer.tryShow.Trigger();
		});

		if (nModule.Game.STATE.VIEW.scene.val == State.Scene.room)
		{
			new SocketRequestRoomLogoutAsk().Send ();
			nModule.Game.STATE.deltaDna.Room.Exit();
		}

		// The stored state is recomputed here from isTutorialFinished, replacing whatever an
		// earlier step wrote.
		STATE.storage.tutorial.val = state.isTutorialFinished.val ? (int)nModule.Game.TutorialState.Finished : (int)nModule.Game.TutorialState.InProgress;

		if (STATE.storage.tutorial.val == (int)nModule.Game.TutorialState.Finished)
		{
			STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val = true;
		}

		nModule.Game.STATE.VIEW.scene.WatchOneTime(delegate(State.Scene s) 
		{
			if (s == State.Scene.lobby)
			{
				STATE.VIEW.DIALOG.welcomeOffer.tryShow.Trigger();
			}
		});

		// Already in the lobby, no scene change will come, so the offer is tried at once when the
		// tutorial has been started.
		if(nModule.Game.STATE.VIEW.scene.val == State.Scene.lobby && STATE.storage.tutorial.val > (int)nModule.Game.TutorialState.NotStarted)
		{
			STATE.VIEW.DIALOG.welcomeOffer.tryShow.Trigger();
		}

		state.visible.val = false;
	}

	/// <summary>
	/// In the editor, a valid name that differs becomes lastNickname and an invalid one resets it
	/// to the profile name and shows the error; on a device one keyboard is opened at a time and
	/// polled by GetInput.
	/// </summary>
	void OnRename()
	{
		if(Application.isEditor)
		{
			Utilz.EditorInput(new Vector2(0f, -20f), inpResult => 
			{
				if (IsNameValid(inpResult))
				{
					if (STATE.CONT.profile.person.Name != inpResult)
					{
						lastNickname = inpResult;
						ShowPopupRename();
					}
					else
						ShowPopupRename();
				}
				else
				{
					lastNickname = STATE.CONT.profile.person.Name;
					ShowPopupWrongName();
				}
			});
		}
		else if(keyboard == null)
		{
			keyboard = TouchScreenKeyboard.Open(STATE.CONT.profile.person.Name, TouchScreenKeyboardType.NamePhonePad);
			// Runs on a shared coroutine host, so it keeps polling independently of this
			// behaviour's own coroutines.
			STATE.coroutinator.mono.StartCoroutine(GetInput());
		}
	}

	/// <summary>
	/// Sends the rename only the first time and only if the chosen name differs from the profile,
	/// and then shows the final popup.
	/// </summary>
	void OnAccept()
	{
		STATE.deltaDna.tutorial.OnNameChanged();
		if(!didRename && lastNickname != STATE.CONT.profile.person.Name)
		{
			didRename = true;
			if(lastNickname != STATE.CONT.profile.person.Name)
				new SocketRequestPlayerUpdateProfileAsk(lastNickname).Send();
		}

		ShowPopupFinal();
	}

	/// <summary>
	/// Polls the keyboard once per frame: when done it validates and reopens a popup, and when
	/// cancelled it stops without reopening one; in both cases the field is cleared so OnRename can
	/// open a new keyboard.
	/// </summary>
	IEnumerator GetInput()
	{
		while (true)
		{
			if (keyboard.done)
			{
				if (keyboard.text != STATE.CONT.profile.person.Name)
				{
					var name = keyboard.text;
					if (IsNameValid(name))
					{
						lastNickname = name;
						ShowPopupRename();
					}
					else
						ShowPopupWrongName();
				}
				else
				{
					ShowPopupRename();
				}

				keyboard = null;
				break;
			}

			if (keyboard.wasCanceled)
			{
				keyboard = null;
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Characters are checked before trimming, so edge spaces count as rejected, and repeats are
	/// all recorded: "  abc" passes the length check of 3 after trimming but fails with
	/// "space,space". Length rules come first, and the accepted range is 3 to 15 characters.
	/// </summary>
	public bool IsNameValid(string name)
	{
		var isValid = false;

		var avoidedChars = new List<string>(0);
		foreach (var c in name)
		{ 
			if (Char.IsLetterOrDigit(c) || c == '_')
				continue;

			if (c == ' ')
				avoidedChars.Add("space");
			else
				avoidedChars.Add(c.ToString());
		}

		name = name.Trim ();
		if (name.Length < 3)
		{
			errorMsg = SetLocal("TxtRenameErrorShort") + "\n" + SetLocal("TxtRenameLimit");
			errorChars.Clear();
		}
		else if (name.Length > 15)
		{
			errorMsg = SetLocal("TxtRenameErrorLong") + "\n" + SetLocal("TxtRenameLimit");
			errorChars.Clear();
		}
		else if (avoidedChars.Count > 0)
		{
			errorMsg = SetLocal("TxtRenameErrorChars");
			// The list is taken over, not copied, and ShowPopupWrongName reads it later.
			errorChars = avoidedChars;
		}
		else
		{
			errorMsg = string.Empty;
			errorChars.Clear();

			isValid = true;
		}

		return isValid;
	}

	/// <summary>
	/// For 50 diamonds the room label reads "+50" and the reward text puts 50 between the two
	/// localized halves.
	/// </summary>
	void SetRewardText (int diamonds)
	{
		txtRoomLabelReward.text = "+" + diamonds;
		txtReward.text = SetLocal("TxtTutorialEndP1") + " " + diamonds + " " + SetLocal("TxtTutorialEndP2");
	}

	/// <summary>
	/// Removing all listeners keeps handlers from earlier steps from firing on the same tap.
	/// </summary>
	void ResetButtonNext (bool interactable)
	{
		btnNext.interactable = interactable;
		btnNext.onClick.RemoveAllListeners();
	}


	/// <summary>
	/// Moves the tap-continue hint under the chosen text 95 units lower, fades the text out, swaps
	/// the string at the invisible midpoint, then fades back to full alpha in its original colour,
	/// taking 1 s in total.
	/// </summary>
	Sequence FadeText(string text, bool left)
	{
		Text txtRibbon = left ? txtRibbonLeft : txtRibbonRight;

		var txtColor = txtRibbon.color;
		var fadeColor = new Color(txtColor.r, txtColor.g, txtColor.b, 1f);
		txtTapContinue.rectTransform.SetParent(txtRibbon.rectTransform, false);
		txtTapContinue.rectTransform.anchoredPosition = new Vector2(0, -95f);

		return DOTween.Sequence()
			.Append(txtRibbon.DOColor(new Color(1, 1, 1, 0), durationText).OnComplete(delegate
			{
				txtRibbon.text = text;
			}))
			.Append(txtRibbon.DOColor(fadeColor, durationText));
	}

	/// <summary>
	/// Both fades share one duration, so the returned right-hand tween completes together with the
	/// left one.
	/// </summary>
	Tweener HideText ()
	{
		txtRibbonLeft.DOColor(new Color(1, 1, 1, 0), durationText);
		return txtRibbonRight.DOColor(new Color(1, 1, 1, 0), durationText);
	}

	/// <summary>
	/// Hiding slides the ribbon down by its own height, with a y-scale bump to 1.1 in the first
	/// third, and deactivates it at the end. Showing slides it up to zero, bumps during the last
	/// third and settles afterwards: with 0.5 s it moves 0–0.5, bumps 0.33–0.5 and settles
	/// 0.5–0.625.
	/// </summary>
	Sequence ToggleRibbon (bool hide, float duration)
	{
		var sequence = DOTween.Sequence();

		if (hide)
		{
			transRibbon.gameObject.SetActive(true);

			sequence.Append(transRibbon.DOScaleY(1.1f, duration / 3));
			sequence.Insert(duration / 3,
				transRibbon.DOScaleY(1f, duration / 4));
			sequence.Insert(0, transRibbon.DOAnchorPos(new Vector2(0f, -transRibbon.sizeDelta.y), duration)
				.SetEase(Ease.InOutQuart));
			sequence.OnComplete(() => transRibbon.gameObject.SetActive(false));
		}
		else
		{
			PlaySound(Sounds.girl_respawn);

			transRibbon.gameObject.SetActive(true);
			sequence.Append(transRibbon.DOAnchorPos(Vector2.zero, duration)
				.SetEase(Ease.InOutQuart));
			sequence.Insert(duration - duration / 3, transRibbon.DOScaleY(1.1f, duration / 3));
			sequence.Append(transRibbon.DOScaleY(1f, duration / 4));
		}

		return sequence;
	}

	/// <summary>
	/// Fades out over half the duration, swaps the sprite and position at the invisible point,
	/// optionally mirroring x, then fades in over the other half.
	/// </summary>
	Sequence ChangeImageWithFade (Image img, Sprite spr, float duration, Vector2 pos, bool invertX = false)
	{
		return DOTween.Sequence()
			.Append(img.DOColor(new Color(1f, 1f, 1f, 0f), duration / 2).OnComplete (delegate
			{
				if (invertX)
					img.rectTransform.localScale = new Vector3(-img.rectTransform.localScale.x, img.rectTransform.localScale.y, img.rectTransform.localScale.z);

				SetSpriteToImage(img, spr, pos);
			}))
			.Append(img.DOColor(Color.white, duration / 2));
	}

	/// <summary>
	/// The native size is applied before positioning, so the position is set on the new sprite's
	/// size.
	/// </summary>
	void SetSpriteToImage (Image img, Sprite spr, Vector2 pos)
	{
		img.sprite = spr;
		img.SetNativeSize ();
		img.rectTransform.anchoredPosition = pos;
	}

	/// Toggle dealer
	Sequence ToggleDealer(bool hide, float duration, float posA, float posB)
	{
		if(!hide)
			PlaySound(Sounds.girl_respawn);

		var startColor = hide ? Color.white : new Color(1f, 1f, 1f, 0f);
		var endColor = hide ? new  Color(1f, 1f, 1f, 0f) : Color.white;

		imgDealer.color = startColor;
		imgDealer.rectTransform.anchoredPosition = new Vector2(posA, imgDealer.rectTransform.anchoredPosition.y);

		var sequence = DOTween.Sequence();
		sequence.Append(imgDealer.rectTransform.DOAnchorPosX(posB, duration));
		sequence.Insert(0f, imgDealer.DOColor(endColor, duration).SetEase(Ease.OutQuint));
		
		return sequence;
	}

	/// <summary>
	/// With posA and posB both the current x, the dealer only fades without moving.
	/// </summary>
	Sequence ToggleDealer(bool hide, float duration)
	{
		return ToggleDealer(hide, duration, imgDealer.rectTransform.anchoredPosition.x, imgDealer.rectTransform.anchoredPosition.x);
	}
}
