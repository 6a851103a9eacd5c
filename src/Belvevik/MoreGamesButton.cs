/*
 * Logs the click to analytics, then shows the more-games view.
 */
using UnityEngine;

namespace Belvevik
{
    public class MoreGamesButton : MonoBehaviour
    {
        public void OpenMoreGamesPopup()
        {
            AnalyticsManager.i.MoreGamesClicked();
            BelvevikNewsClient.ShowMoreGames();
        }
    }
}
