/*
 * Checks that a BehaviourWithModel view draws its model as soon as the model is assigned, and
 * again at once on each SetChanged of that model, with the Commit in its handler clearing the
 * change flag. After the view is given a second model, changes to the first no longer reach it,
 * while the second keeps reaching the view even with its game object deactivated.
 */
using Core;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Core
{
    [Collection("Engine")]
    public class BehaviourWithModelTests
    {
        private sealed class CountModel : Observable
        {
            public int Count;
        }

        // Draws like the project's views: the count on every notice, and commits the change.
        private sealed class CountView : BehaviourWithModel<CountModel>
        {
            public string Shown;

            protected override void OnModelChanged(CountModel model)
            {
                Shown = model.Count.ToString();
                model.Commit();
            }
        }

        [Fact]
        public void ModelChangesReachTheViewWhileItShowsThatModel()
        {
            var view = new GameObject("view").AddComponent<CountView>();
            var first = new CountModel { Count = 1 };
            view.Model = first;
            Assert.Equal("1", view.Shown);

            first.Count = 2;
            first.SetChanged();
            Assert.Equal("2", view.Shown);
            Assert.False(first.IsChanged);

            var second = new CountModel { Count = 10 };
            view.Model = second;
            first.Count = 3;
            first.SetChanged();
            Assert.Equal("10", view.Shown);
            // The view would have committed the change, so the flag still being set shows that the
            // first model's notice went unheard.
            Assert.True(first.IsChanged);

            // A tab that is switched away keeps its model and stays up to date.
            view.gameObject.SetActive(false);
            second.Count = 11;
            second.SetChanged();
            Assert.Equal("11", view.Shown);
        }
    }
}
