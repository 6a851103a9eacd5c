/*
 * Acts as a hidden tap trigger: taps within a second of each other form a streak, and every tenth
 * tap in a streak opens the Heyzap mediation test suite.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Belvevik
{
    public class AdTestSuiteButton : MonoBehaviour, IPointerClickHandler
    {
        private int clickCount;
        private float lastClickTime;

        void OnEnable()
        {
            clickCount = 0;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Time.timeSinceLevelLoad - lastClickTime > 1f)
            {
                clickCount = 0;
            }

            clickCount++;
            lastClickTime = Time.timeSinceLevelLoad;

            // Modulo rather than equality, so a continuing streak reopens the suite at taps 20, 30
            // and so on.
            if (clickCount % 10 == 0)
            {
                Debug.Log ("[AdManager] Showing Mediation Test Suite");
                HeyzapAds.ShowMediationTestSuite();
            }
        }
    }
}
