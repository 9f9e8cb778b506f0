/*
 * Checks that the view-item collection applies each add and remove to the model's list named by
 * property name and raises an action for each change. Inside IgnoreChangesScope the model's list
 * still changes, but no event is raised. The test needs none of the shared program services.
 */
using System.Collections.Generic;
using Else.Model.Items;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Xunit;

namespace Else.Tests.ViewModel
{
    public class ViewModelItemCollectionTests
    {
        [Fact]
        public void ListItemsAddedAndRemovedOnThePageChangeTheModelsList()
        {
            var model = new WohnsitzDeutschlandModel();
            var actions = new List<NotifyVMICollectionChangedAction>();
            // The property name tells the collection which model list to keep in step.
            var residences = new ViewModelItemCollection<WohnsitzDeutschlandViewItem, WohnsitzDeutschlandItem, List<WohnsitzDeutschlandItem>>(model, nameof(model.Wohnsitze));
            residences.VMICollectionChanged += (s, e) => actions.Add(e.Action);

            var first = new WohnsitzDeutschlandViewItem();
            residences.Add(first);
            residences.Add(new WohnsitzDeutschlandViewItem());
            residences.Remove(first);

            // After removing the first item, the second sits at index 0 in both lists and wraps
            // the same model item.
            Assert.Same(residences[0].ModelItem, model.Wohnsitze[0]);
            Assert.Single(model.Wohnsitze);
            // The Clear inside the scope empties the model's list but adds nothing to actions, so
            // only three actions are recorded.
            using (residences.IgnoreChangesScope())
            {
                residences.Clear();
            }

            Assert.Empty(model.Wohnsitze);
            Assert.Equal(new[] { NotifyVMICollectionChangedAction.Add, NotifyVMICollectionChangedAction.Add, NotifyVMICollectionChangedAction.Remove }, actions.ToArray());
        }
    }
}
