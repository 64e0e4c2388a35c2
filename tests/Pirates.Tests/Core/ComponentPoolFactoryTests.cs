/*
 * Checks the pool's refill cycle. PutInstancesToPool starts a pass, each Get hands back the next
 * pooled child in order, and HideUnusedInstances deactivates the children the pass did not take.
 * The child count stays at three across both passes, so rows are reused rather than added.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

namespace Pirates.Tests.Core
{
    [Collection("Engine")]
    public class ComponentPoolFactoryTests
    {
        [Fact]
        public void ARefillReusesRowsInOrderAndHidesTheRest()
        {
            var pool = new GameObject("list").AddComponent<ComponentPoolFactory>();

            pool.PutInstancesToPool();
            Text first = pool.Get<Text>();
            Text second = pool.Get<Text>();
            Text third = pool.Get<Text>();
            pool.HideUnusedInstances();
            Assert.Equal(3, pool.transform.childCount);

            pool.PutInstancesToPool();
            Assert.Same(first, pool.Get<Text>());
            // Get with an index also moves the reused row to that sibling position, as the sibling
            // index check below shows.
            Assert.Same(second, pool.Get<Text>(0));
            pool.HideUnusedInstances();

            Assert.True(first.gameObject.activeSelf);
            Assert.Equal(0, second.transform.GetSiblingIndex());
            // The second pass took only two rows, so the third is hidden but kept as a child.
            Assert.False(third.gameObject.activeSelf);
            Assert.Equal(3, pool.transform.childCount);

            // ReleaseAllInstances hides even the rows taken in the current pass.
            pool.ReleaseAllInstances();
            Assert.False(first.gameObject.activeSelf);
        }
    }
}
