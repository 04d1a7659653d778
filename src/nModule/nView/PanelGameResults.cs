namespace nModule.nView
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Shows player and banker points as text. OnEnable resets both to "0", so points set while the
	/// panel is inactive are overwritten when Show enables it.
	/// </summary>
	public class PanelGameResults : MonoBehaviour
	{
		[SerializeField] private Text _playerPointsTxt;
		[SerializeField] private Text _bankerPointsTxt;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		private void OnEnable()
		{
			ResetPoints();
		}

		public void SetBankerPoints(int points)
		{
			_bankerPointsTxt.text = points.ToString();
		}

		public void SetPlayerPoints(int points)
		{
			_playerPointsTxt.text = points.ToString();
		}

		public void SetPoints(int playerPoints, int bankerPoints)
		{
			SetPlayerPoints(playerPoints);
			SetBankerPoints(bankerPoints);
		}

		public void ResetPoints()
		{
			_playerPointsTxt.text = "0";
			_bankerPointsTxt.text = "0";
		}
	}
}
