/*
 * Drives the Parameters, Values and Items screens end to end against a fresh dataset copy from
 * TaskDataset, which each test that touches storage opens in a using block and deletes on dispose.
 * Edits go in through view-model commands, properties and events, then come back out through the
 * task classes' SelectAll, so each assertion checks what was really stored. A MessageBoxAnswer
 * sits beside the dataset, and its Captions list is expected to stay empty except where a save is
 * made to fail. The tests change static ApplicationConfiguration values, so those values carry
 * over into later code in the same process.
 */
namespace Reason.Tests
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Reason.Common;
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Task;
    using Reason.ViewModel;
    using Reason.ViewModel.BaseModel;
    using Reason.ViewModel.Popup;
    using Xunit;

    /// <summary>
    /// The Parameters, Values and Items screens. ParameterViewModel's methods show WPF message
    /// boxes and ItemViewModel cannot load under Mono, so their jobs run through the tasks and
    /// wrappers they use; the Values screen and the item popups run through their view models.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// Saving the same two ParameterInfo objects twice has to update them in place: the IDs
        /// from the first save stay on the objects and mark the second save as an update, not an
        /// insert.
        /// </summary>
        [Fact]
        public void ParametersAreStoredInScreenOrderWithTheirColours()
        {
            using (new TaskDataset())
            {
                var task = new ParameterTask();
                var site = new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric };
                var depth = new ParameterInfo { Name = "Depth", ParameterType_ID = ParameterType.Number };
                task.SaveParameters(new List<ParameterInfo> { site, depth });
                // SaveParameters writes the new IDs back onto the objects it was given, so a value
                // above zero shows each one was inserted.
                Assert.True(site.Parameter_ID > 0 && depth.Parameter_ID > 0);

                // Moved up, renamed, retyped and coloured, then saved again: no row twice.
                depth.Name = "Depth (m)";
                site.ParameterType_ID = ParameterType.Date;
                site.ForeColor = "#FF8000";
                // The list is now depth then site, and the next assertion expects SelectAll to
                // return them in that order.
                task.SaveParameters(new List<ParameterInfo> { depth, site });
                // Depth's ForeColor was never set, so the "#000000" it reads back with is the
                // stored default.
                Assert.Equal(new[] { "Depth (m) Number #000000", "Site Date #FF8000" }, task.SelectAll().Select(p => $"{p.Name} {p.ParameterType_ID} {p.ForeColor}"));

                // ValidateDuplicate returns the first name that repeats. Here the third entry
                // repeats "Site", and a list with no repeat gives the empty string.
                Assert.Equal("Site", task.ValidateDuplicate(new List<ParameterInfo> { site, depth, new ParameterInfo { Name = "Site" } }));
                Assert.Equal("", task.ValidateDuplicate(task.SelectAll()));
            }
        }

        /// <summary>
        /// Values are added under Site, the screen switches to Period and adds there, then leaves.
        /// The assertions expect both parameters' edits to be stored, not only those of the
        /// parameter selected last.
        /// </summary>
        [Fact]
        public void ValuesOfEveryParameterAreSavedAfterSwitchingParameter()
        {
            using (new TaskDataset())
            using (var boxes = new MessageBoxAnswer())
            {
                // With manual saving off, leaving the screen through ParametersCommand is expected
                // to store the edits and show no message box.
                ApplicationConfiguration.ManualSaving = false;
                var site = new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric };
                var period = new ParameterInfo { Name = "Period", ParameterType_ID = ParameterType.Alphanumeric };
                // Depth is a Number parameter, and the assertion that follows expects the Values
                // screen to list only the two Alphanumeric ones.
                new ParameterTask().SaveParameters(new List<ParameterInfo> { site, period, new ParameterInfo { Name = "Depth", ParameterType_ID = ParameterType.Number } });
                // Iron is already stored under Period before the screen loads, so it has to
                // survive the save alongside the new values.
                new ParameterValueTask().InsertData(new ParameterValueInfo { Parameter_ID = period.Parameter_ID, Value = "Iron" });

                var vm = new Reason.ViewModel.ParameterValueViewModel();
                var actions = new List<ChildViewModelAction>();
                // Each ChildViewModelAction raised is collected, and its MenuItem tells which
                // screen the view model asked to show next.
                vm.ChildViewModelEvent += actions.Add;
                vm.LoadControl();
                Assert.Equal(new[] { "Site", "Period" }, vm.Parameters.Select(p => p.Name));

                // The first added value is renamed Troy. The second keeps the name the screen
                // gives it, stored as "New Value2".
                vm.AddCommand.Execute(null);
                vm.selectedParameterValue.Value = "Troy";
                vm.AddCommand.Execute(null);
                // Switching the selected parameter must not drop Site's unsaved values.
                vm.selectedParameter = vm.Parameters[1];
                vm.AddCommand.Execute(null);
                vm.selectedParameterValue.Value = "Bronze";
                // With sorting on, the stored sort orders follow the values alphabetically. Site
                // gets "New Value2" 1 and "Troy" 2, and Period gets "Bronze" 1 and "Iron" 2.
                vm.IsSorting = true;
                vm.ParametersCommand.Execute(null);

                // Single() also checks that the save raised exactly one action.
                Assert.Equal(MenuName.Data_Parameters, actions.Single().MenuItem);
                Assert.Equal(new[] { "Site New Value2 1", "Site Troy 2", "Period Bronze 1", "Period Iron 2" },
                    new ParameterValueTask().SelectAll().OrderBy(v => v.Parameter_ID).ThenBy(v => v.SortOrder)
                        .Select(v => (v.Parameter_ID == site.Parameter_ID ? "Site " : "Period ") + v.Value + " " + v.SortOrder));
                // The value-level ValidateDuplicate returns the repeated value, just as the
                // parameter-level one returns the repeated name.
                Assert.Equal("Troy", new ParameterValueTask().ValidateDuplicate(new List<ParameterValueInfo> { new ParameterValueInfo { Value = "Troy" }, new ParameterValueInfo { Value = "Troy" } }));
                Assert.Empty(boxes.Captions);

                // A save that fails (the dataset out of reach) keeps the changes and the screen.
                vm.AddCommand.Execute(null);
                // Pointing LastDatasetPath at a file that does not exist makes the save inside
                // CloseCommand fail.
                string dataset = ApplicationConfiguration.LastDatasetPath;
                ApplicationConfiguration.LastDatasetPath = dataset + ".gone";
                // On the failed close, the assertions expect ChangesMade to stay true, no new
                // action (the screen stays open) and exactly one message box.
                vm.CloseCommand.Execute(null);
                Assert.True(vm.ChangesMade);
                Assert.Single(actions);
                Assert.Single(boxes.Captions);
                // Once the path is restored, a second close saves and raises an action with
                // MenuName.None.
                ApplicationConfiguration.LastDatasetPath = dataset;
                vm.CloseCommand.Execute(null);
                Assert.Equal(MenuName.None, actions.Last().MenuItem);
                // Five values: the four stored earlier plus the one added under Period before the
                // failed close.
                Assert.Equal(5, new ParameterValueTask().SelectAll().Count);
            }
        }

        /// <summary>
        /// No dataset is needed, because only the wrappers' change flag and change event are
        /// checked.
        /// </summary>
        [Fact]
        public void NewItemsAndEditedValuesMarkTheItemForSaving()
        {
            // Add and Duplicate fill an item before the screen subscribes to it.
            var item = new ItemInfoWrapperViewModel(new ItemInfo()) { ITEM_Name = "New Item" };
            // Setting ITEM_Name in the object initializer, before anything subscribes, already
            // marks the item as changed.
            Assert.True(item.IsChange);

            int raised = 0;
            // Even on a Number parameter, the value is edited through the Alphanumeric property.
            var depth = new ParameterInfoWrapperViewModel(new ParameterInfo { ParameterType_ID = ParameterType.Number });
            depth.ChangeItemValuesEvent += () => raised++;
            depth.Alphanumeric = "4.5";
            // One edit raises ChangeItemValuesEvent exactly once.
            Assert.Equal(1, raised);
        }

        /// <summary>
        /// Both popups edit the same ItemInfo. Saving the note hands the item back through
        /// SavePopupControlValueEvent, while closing the description popup is expected to restore
        /// the old text and hand back nothing.
        /// </summary>
        [Fact]
        public void NoteAndDescriptionPopupsEditTheItemAndUndoOnClose()
        {
            using (new TaskDataset())
            using (var boxes = new MessageBoxAnswer())
            {
                var item = new ItemInfo { Note = "rim", Description = "red" };
                var saved = new List<BaseEntity>();

                // Entity is set before LoadControl, which reads the popup's starting text from it.
                var note = new ItemNoteViewModel { Entity = item };
                note.LoadControl();
                note.SavePopupControlValueEvent += saved.Add;
                note.Note = "rim and base";
                note.SaveNote.Execute(null);

                var description = new ItemDescriptionViewModel { Entity = item };
                description.LoadControl();
                description.SavePopupControlValueEvent += saved.Add;
                description.Description = "lost";
                description.ClosePopupwindow.Execute(null);

                // Only the note's save reached the handlers. The description's close raised no
                // event.
                Assert.Equal(new BaseEntity[] { item }, saved);
                // The saved note is on the item itself, and the description is back to "red" after
                // the close.
                Assert.Equal(new[] { "rim and base", "red" }, new[] { item.Note, item.Description });
                Assert.Empty(boxes.Captions);
            }
        }

        /// <summary>
        /// The link popup stores a link and hands it back, and the add-value popup hands back the
        /// same entity after filling in a default name and sort order.
        /// </summary>
        [Fact]
        public void LinksAndNewValuesFromTheItemScreenAreStored()
        {
            using (new TaskDataset())
            using (var boxes = new MessageBoxAnswer())
            {
                var items = new ItemTask();
                // InsertData returns the new item's ID.
                long pot = items.InsertData(new ItemInfo { ITEM_Name = "Pot" }), coin = items.InsertData(new ItemInfo { ITEM_Name = "Coin" });
                items.InsertData(new ItemInfo { ITEM_Name = "Bead" });

                // Setting Item_Id on an ItemTask limits SelectAll to that item.
                var links = new ItemLinkViewModel { Entity = new ItemTask { Item_Id = pot }.SelectAll().Single() };
                links.LoadControl();
                // The assertion expects the list to leave out Pot itself and give the rest by
                // name: Bead, then Coin.
                Assert.Equal(new[] { "Bead", "Coin" }, links.AllItems.Select(i => i.ITEM_Name));
                var handedBack = new List<BaseEntity>();
                links.SavePopupControlListValueEvent += list => handedBack.AddRange(list);
                links.existingItem = links.AllItems.Single(i => i.ITEM_ID == coin);
                links.AddCommand.Execute(null);
                // OK stores the chosen link and passes the list through
                // SavePopupControlListValueEvent.
                links.OKCommand.Execute(null);

                LinkItemInfo stored = new LinkItemTask { ITEM_ID = pot }.SelectAll().Single();
                LinkItemInfo link = handedBack.Cast<LinkItemInfo>().Single();
                // The link handed back carries the stored LINK_ID, both item IDs and the linked
                // item's name.
                Assert.Equal($"{stored.LINK_ID} {pot} {coin} Coin", $"{link.LINK_ID} {link.ITEM_ID} {link.ITEM_LINK_ID} {link.Item_Name}");

                var site = new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric };
                new ParameterTask().SaveParameters(new List<ParameterInfo> { site });
                // An existing "New Value1" with sort order 4 sets up the defaults checked below.
                new ParameterValueTask().InsertData(new ParameterValueInfo { Parameter_ID = site.Parameter_ID, Value = "New Value1", SortOrder = 4 });
                var value = new ParameterValueInfo { Parameter_ID = site.Parameter_ID };
                var add = new AddParameterValueViewModel { Entity = value };
                add.LoadControl();
                add.SavePopupControlValueEvent += handedBack.Add;
                // OK hands back the very ParameterValueInfo it was given, and the assertions
                // expect it named "New Value2" with sort order 5, one past the 4 already stored.
                add.OKCommand.Execute(null);
                Assert.Same(value, handedBack.Last());
                Assert.Equal("New Value2 5", value.Value + " " + value.SortOrder);
                Assert.Empty(boxes.Captions);
            }
        }
    }
}
