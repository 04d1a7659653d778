/*
 * A road of beat-plate cells showing recent round winners from RoomBaccarat.WinersStats. Awake
 * clears the cells, tells the room how many cells exist, and requests stats. UpdateBeatPlateStats
 * copies the stats onto the cells from the first one, using the last entries when there are more
 * stats than cells.
 */
using nModule.nBackend;
using nModule.nStats;
using UnityEngine;

namespace nModule.nView
{
    public class PanelBeatPlate : MonoBehaviour
    {
        public BeatPlateItem[] items;

        private void Awake()
        {
            ClearData();

            // The room is told the cell count so its stats can be sized to this road.
            Game.Stats.RoomBaccarat.SetBeatPlateItemsCount(items.Length);

            new SocketRequestBaccaratStatsAsk(15).Send();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void UpdateBeatPlateStats()
        {
            var statArray = Game.Stats.RoomBaccarat.WinersStats;

            var itemStep = 0;
            var itemEnd = items.Length;

            // With 20 stats and 15 cells, itemStep is 5 and the cells show stats 5 to 19. With 10
            // stats and 15 cells, cells 0 to 9 are filled and the other 5 keep their previous
            // content.
            if (statArray.Length > items.Length)
            {
                Debug.LogWarning("STATS bigger then BeatPlate items: "+statArray.Length + " > "+items.Length);
                itemStep = statArray.Length - items.Length;
            }
            else if(items.Length > statArray.Length)
            {
                itemEnd = statArray.Length;
            }
            
            for (var i = 0; i < itemEnd; i++)
            {
                items[i].SetPlateItem(statArray[i+itemStep]);
            }
        }
        
        public void ClearData()
        {
            for (var i = 0; i < items.Length; i++)
            {
                items[i].ClearData();
            }
        }
    }
}
