/*
 * Checks that AddClickListener routes a button click to a OneListener and RemoveClickListener
 * stops it.
 */
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Core
{
    [Collection("Engine")]
    public class UIUtilsTests
    {
        [Fact]
        public void AClickReachesTheViewListenerOnlyWhileItIsWired()
        {
            var button = new GameObject("uiutils_button").AddComponent<Button>();
            var listener = new OneListener();
            int clicks = 0;
            listener.Add(() => clicks++);

            UIUtils.AddClickListener(button, listener);
            EngineLoop.Click("uiutils_button");
            UIUtils.RemoveClickListener(button, listener);
            // This click comes after removal and must not reach the listener, so the count stays
            // at one.
            EngineLoop.Click("uiutils_button");

            Assert.Equal(1, clicks);
        }
    }
}
