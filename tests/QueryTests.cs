/*
 * Builds a small dataset through the tasks, then runs the query editor's popups, the result table,
 * saved removals, permutations, cell colours and the stack against it, checking the condition
 * texts and the order of result rows. AddItems stores the parameters, values and items; SaveQuery
 * stores a query, then its conditions with their chosen values, then its sort order, because each
 * child row needs the id of the row it belongs to. Rows reads a result back as the comma-joined
 * item names in row order. Each test runs inside its own TaskDataset, so the ids that AddItems
 * relies on start afresh.
 */
namespace Reason.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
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
    /// The query editor, the result table, permutations and the stack: through the view models that
    /// load under Mono (the popups, the result cells, the stack), otherwise through the tasks that
    /// QueryViewModel and ResultViewModel call as they call them. Items: A (Troy, 9, 1 May 2021),
    /// B (Argos, 10, 1 Jan 2020), C (Troy, 5, 1 May 2019); parameters Site (1), Depth (2), Found (3).
    /// </summary>
    public class QueryTests
    {
        /// <summary>
        /// The argument of the date conditions: B was found on it, C before it and A after it.
        /// </summary>
        static readonly DateTime Jan2020 = new DateTime(2020, 1, 1);

        /// <summary>
        /// Returns each item's id by name. Parameters are saved first so that a fresh dataset gives
        /// them ids 1 to 3, which the loop below uses directly as Parameter_ID. Site's fore colour
        /// #0000FF is what the colour test expects on cells given no colour of their own.
        /// </summary>
        static Dictionary<string, long> AddItems()
        {
            new ParameterTask().SaveParameters(new List<ParameterInfo> { new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric, ForeColor = "#0000FF" }, new ParameterInfo { Name = "Depth", ParameterType_ID = ParameterType.Number }, new ParameterInfo { Name = "Found", ParameterType_ID = ParameterType.Date } });
            // Only Site gets listed values, Troy then Argos, and that is the order the value
            // popup's left panel shows them in.
            new ParameterValueTask().SaveParametersValues(new List<ParameterValueInfo> { new ParameterValueInfo { Value = "Troy", Parameter_ID = 1 }, new ParameterValueInfo { Value = "Argos", Parameter_ID = 1 } }, 1, false);
            var items = new Dictionary<string, long>();
            foreach (var item in new[] { new[] { "A", "Troy", "9", "2021-05-01" }, new[] { "B", "Argos", "10", "2020-01-01" }, new[] { "C", "Troy", "5", "2019-05-01" } })
            {
                items[item[0]] = new ItemTask().InsertData(new ItemInfo { ITEM_Name = item[0] });
                // Every value is stored as text in AlphaNumeric, with Found as the current
                // culture's short date. Ordering Depth as a number and Found as a date therefore
                // falls to the result query.
                for (int parameter = 1; parameter <= 3; parameter++)
                    new ItemValueTask().InsertData(new ItemValueInfo { ITEM_ID = items[item[0]], Parameter_ID = parameter, AlphaNumeric = parameter == 3 ? DateTime.Parse(item[3]).ToShortDateString() : item[parameter] });
            }
            return items;
        }

        /// <summary>A query as QueryViewModel.SaveData stores it: the query, each condition with its values, the sort order.</summary>
        static long SaveQuery(string name, IEnumerable<ConditionInfo> conditions, params long[] sortedParameters)
        {
            // The query goes in first because its new id is the QUERY_ID of every condition and
            // sort row.
            long queryId = new QueryTask().InsertData(new QueryInfo { Name = name });
            foreach (ConditionInfo condition in conditions)
            {
                condition.QUERY_ID = queryId;
                condition.CONDITION_ID = new ConditionTask().InsertData(condition);
                // A condition whose value collection is null stores no value rows.
                foreach (ConditionParameterValueInfo value in condition.ConditionParameterValues ?? new ObservableCollection<ConditionParameterValueInfo>())
                {
                    value.Condition_ID = condition.CONDITION_ID;
                    new ConditionParameterValueTask().InsertData(value);
                }
            }
            // Sort positions count from 1 in argument order. For example, SaveQuery(name,
            // conditions, 2, 1, 3) sorts by Depth, then Site, then Found.
            for (int i = 0; i < sortedParameters.Length; i++)
                new SortOrderTask().InsertData(new SortOrderInfo { QUERY_ID = queryId, PARAMETER_ID = sortedParameters[i], SORT_ORDER = i + 1 });
            return queryId;
        }

        /// <summary>The item names of the result rows, in their order, as ResultViewModel asks for them.</summary>
        internal static string Rows(long queryId, List<int> columns = null) =>
            string.Join(",", new ResultViewTask { Query_ID = queryId }.GetQueryResult(columns ?? new List<int>()).Rows.Cast<DataRow>().Select(r => ((ParameterValueInfo)r["Item_Id"]).Value));

        /// <summary>
        /// Builds a new query the way the editor does: default conditions, each parameter type's
        /// value popup with OK and Cancel, then save and run.
        /// </summary>
        [Fact]
        public void NewQueryTakesItsConditionsFromTheValuePopupsAndSelectsTheirItems()
        {
            using (new TaskDataset())
            {
                AddItems();
                // QueryViewModel.NewQuery: one "All" condition per parameter, sorted in parameter order.
                var conditions = new ConditionTask().GetConditionForNewQuery();
                Assert.Equal("All All All", string.Join(" ", conditions.Select(c => c.setValueNameStringWithValue)));
                // Each condition starts on the NONE operation of its parameter's type:
                // Alphanumeric for Site, Number for Depth, Date for Found.
                Assert.Equal(new long[] { (long)OperationType.Alphanumeric_NONE, (long)OperationType.Number_NONE, (long)OperationType.Date_NONE }, conditions.Select(c => c.OPERATION_ID));

                // MultipleValuePopup opens the popup of each parameter type; MainView puts the chosen
                // values on the condition.
                var values = new Reason.ViewModel.Popup.ParameterValueViewModel { Entity = conditions[0] };
                // OfType keeps only the condition values from the list the popup hands back.
                values.SavePopupControlListValueEvent += list => conditions[0].ConditionParameterValues = new ObservableCollection<ConditionParameterValueInfo>(list.OfType<ConditionParameterValueInfo>());
                values.LoadControl();
                Assert.Equal("Troy Argos", string.Join(" ", values.LeftPanel.Select(v => v.ParameterValue_Name)));
                // Troy, the first listed value, moves to the chosen side, and OK hands the chosen
                // list to the handler above.
                values.existingItem = values.LeftPanel[0];
                values.AddCommand.Execute(null);
                values.OKCommand.Execute(null);
                // Cancel leaves the chosen values as they were.
                var cancelled = new Reason.ViewModel.Popup.ParameterValueViewModel { Entity = conditions[0] };
                cancelled.LoadControl();
                // AddAll would choose Argos as well, but after Cancel the condition still holds
                // Troy alone.
                cancelled.AddAllCommand.Execute(null);
                cancelled.CancelCommand.Execute(null);
                Assert.Equal("Troy", string.Join(" ", conditions[0].ConditionParameterValues.Select(v => v.ParameterValue_Name)));
                // A condition with no values yet takes those chosen, with no one to hand them to;
                // an operation not listed for the type reads as All.
                var site = new ConditionInfo { PARAMETER_ID = 1 };
                // Date_ON on a Number condition and Number_EQUAL on a Date condition are the
                // operations that do not fit their type; site has only its parameter id set.
                var depth = new ConditionInfo { ParameterType = ParameterType.Number, OPERATION_ID = (long)OperationType.Date_ON };
                var found = new ConditionInfo { ParameterType = ParameterType.Date, OPERATION_ID = (long)OperationType.Number_EQUAL };
                // Any message box shown during these popups is answered OK and its caption
                // recorded; the empty list shows that none appeared.
                using (var boxes = new MessageBoxAnswer())
                {
                    var chosen = new Reason.ViewModel.Popup.ParameterValueViewModel { Entity = site };
                    chosen.LoadControl();
                    // LeftPanel[1] is Argos, the second value listed for Site.
                    chosen.existingItem = chosen.LeftPanel[1];
                    chosen.AddCommand.Execute(null);
                    chosen.OKCommand.Execute(null);
                    var depthPopup = new NumbersValuesForQueryViewModel { Entity = depth };
                    depthPopup.LoadControl();
                    depthPopup.OKCommand.Execute(null);
                    var foundPopup = new DateValuesForQueryViewModel { Entity = found };
                    foundPopup.LoadControl();
                    foundPopup.OKCommand.Execute(null);
                    Assert.Empty(boxes.Captions);
                }
                // With no handler attached, OK still writes the chosen value onto site, and its
                // text reads EQUAL followed by that value.
                Assert.Equal("Argos EQUAL Argos", site.ConditionParameterValues.Single().ParameterValue_Name + " " + site.setValueNameStringWithValue);
                Assert.Equal("All All", depth.setValueNameStringWithValue + " " + found.setValueNameStringWithValue);

                var numbers = new NumbersValuesForQueryViewModel { Entity = conditions[1] };
                numbers.LoadControl();
                // The popup lists the number operations in this order, with BETWEEN last; choosing
                // BETWEEN enables the second argument.
                Assert.Equal("NONE GREATER LOWER EQUAL GREATER OR EQUAL LOWER OR EQUAL BETWEEN", string.Join(" ", numbers.Operations.Select(o => o.Name)));
                numbers.SelectedOperation = numbers.Operations.Last();
                Assert.True(numbers.IsEnableSecondNo);
                numbers.ArgumentNumber1 = 5;
                numbers.ArgumentNumber2 = 9;
                // On OK each popup reports its edited condition through
                // SavePopupControlValueEvent, and saved collects them in call order.
                var saved = new List<BaseEntity>();
                numbers.SavePopupControlValueEvent += saved.Add;
                numbers.OKCommand.Execute(null);

                var dates = new DateValuesForQueryViewModel { Entity = conditions[2] };
                dates.LoadControl();
                dates.SelectedOperation = dates.Operations.Single(o => o.Name == "AFTER");
                dates.ArgumentDate1 = Jan2020;
                dates.SavePopupControlValueEvent += saved.Add;
                dates.OKCommand.Execute(null);
                // Cancel puts back the operation and arguments edited.
                var cancelNumbers = new NumbersValuesForQueryViewModel { Entity = conditions[1] };
                cancelNumbers.LoadControl();
                // First() is NONE. This choice and the new argument are undone by Cancel, as the
                // assertion after the date popup shows.
                cancelNumbers.SelectedOperation = cancelNumbers.Operations.First();
                cancelNumbers.ArgumentNumber1 = 1;
                cancelNumbers.CancelCommand.Execute(null);
                var cancelDates = new DateValuesForQueryViewModel { Entity = conditions[2] };
                cancelDates.LoadControl();
                cancelDates.SelectedOperation = cancelDates.Operations.First();
                cancelDates.ArgumentDate1 = new DateTime(2000, 1, 1);
                cancelDates.CancelCommand.Execute(null);
                // Argument_Number1 is a float, so the expected 5 must be 5f; a boxed int would not
                // equal the boxed float.
                Assert.Equal(new object[] { OperationType.Number_BETWEEN, 5f, OperationType.Date_AFTER, Jan2020 }, new object[] { conditions[1].OperationType, conditions[1].Argument_Number1, conditions[2].OperationType, conditions[2].Argument_Date1 });

                // Only the two OK calls reported anything; the Cancel calls reported nothing.
                Assert.Equal(new BaseEntity[] { conditions[1], conditions[2] }, saved);
                // Troy is the value chosen for Site at the start, and BETWEEN joins its two
                // arguments with AND.
                Assert.Equal(new[] { "EQUAL Troy", "BETWEEN 5 AND 9", "AFTER 01/01/2020" }, conditions.Select(c => c.setValueNameStringWithValue));
                // Site EQUAL Troy keeps A and C, Depth between 5 and 9 keeps both, and Found after
                // 1 Jan 2020 drops C, leaving only A.
                Assert.Equal("A", Rows(SaveQuery("New Query", conditions, 2, 1, 3)));
            }
        }

        /// <summary>
        /// Shows how the parameter chooser numbers new sort positions, and that Cancel puts back a
        /// changed position.
        /// </summary>
        [Fact]
        public void ChosenParametersToViewTakeTheNextSortPositions()
        {
            using (new TaskDataset())
            {
                AddItems();
                // Depth already sits at position 1, so the left panel offers only Site and Found,
                // in parameter order.
                var choose = new ChooseParameterForQueryViewModel { EntityList = new ObservableCollection<BaseEntity> { new SortOrderInfo { QUERY_ID = 1, PARAMETER_ID = 2, PARAMETER_Name = "Depth", SORT_ORDER = 1 } } };
                var chosen = new List<BaseEntity>();
                choose.SavePopupControlListValueEvent += chosen.AddRange;
                choose.LoadControl();
                Assert.Equal("Site Found", string.Join(" ", choose.LeftPanel.Select(p => p.PARAMETER_Name)));

                // LeftPanel[1] is Found, so adding it first gives it position 2; AddAll then adds
                // the remaining Site at 3.
                choose.existingItem = choose.LeftPanel[1];
                choose.AddCommand.Execute(null);
                choose.AddAllCommand.Execute(null);
                choose.OKCommand.Execute(null);

                // The handed-back list keeps the existing Depth entry first, and the new entries
                // continue its numbering in the order they were added.
                Assert.Equal("Depth 1, Found 2, Site 3", string.Join(", ", chosen.Cast<SortOrderInfo>().Select(s => s.PARAMETER_Name + " " + s.SORT_ORDER)));

                // Cancel puts back the position of a chosen entry removed and chosen again.
                var depth = new SortOrderInfo { QUERY_ID = 1, PARAMETER_ID = 2, PARAMETER_Name = "Depth", SORT_ORDER = 1 };
                var again = new ChooseParameterForQueryViewModel { EntityList = new ObservableCollection<BaseEntity> { depth, new SortOrderInfo { QUERY_ID = 1, PARAMETER_ID = 1, PARAMETER_Name = "Site", SORT_ORDER = 2 } } };
                again.LoadControl();
                // Remove then Add on the same SortOrderInfo object may change its SORT_ORDER in
                // place; after Cancel it must read 1 again.
                again.RightPanelParameterName = depth;
                again.RemoveCommand.Execute(null);
                again.existingItem = depth;
                again.AddCommand.Execute(null);
                again.CancelCommand.Execute(null);
                Assert.Equal(1, depth.SORT_ORDER);
            }
        }

        /// <summary>
        /// Each stored operation (ResultViewTask reads OPERATION_ID as OperationType) with the text
        /// the condition reads as and the rows it selects, sorted by Depth as a number.
        /// </summary>
        [Fact]
        public void EachOperationSelectsItsRowsAndReadsAsItsText()
        {
            using (new TaskDataset())
            {
                AddItems();
                // Saves one query with a single condition, sorted by Depth then Found, and returns
                // the condition's text as read back from storage plus the rows it selects.
                Func<long, OperationType, float, float, DateTime?, DateTime?, string> run = (parameter, operation, n1, n2, d1, d2) =>
                {
                    long queryId = SaveQuery(operation.ToString(), new[] { new ConditionInfo { PARAMETER_ID = parameter, OPERATION_ID = (long)operation, Argument_Number1 = n1, Argument_Number2 = n2, Argument_Date1 = d1, Argument_Date2 = d2 } }, 2, 3);
                    return new ConditionTask { QUERY_ID = queryId }.SelectAll().Single().setValueNameStringWithValue + ": " + Rows(queryId);
                };
                // Sorted as numbers, all rows come out C (5), A (9), B (10); sorted as text, 10
                // would come first. Against 9, GREATER keeps B and LOWER keeps C. Against 1 Jan
                // 2020, ON keeps B, BEFORE keeps C and AFTER keeps A. The BETWEEN range from 1 Jun
                // 2019 to 1 May 2021 excludes C and includes A, which lies on its upper bound.
                // Date_NONE reads All even though a date is set.
                Assert.Equal(new[]
                {
                    "All: C,A,B", "GREATER 9: B", "LOWER 9: C", "EQUAL 9: A", "GREATER OR EQUAL 9: A,B", "LOWER OR EQUAL 9: C,A", "BETWEEN 5 AND 9: C,A",
                    "All: C,A,B", "ON 01/01/2020: B", "BEFORE 01/01/2020: C", "AFTER 01/01/2020: A", "ON AND BEFORE 01/01/2020: C,B", "ON AND AFTER 01/01/2020: A,B",
                    "BETWEEN 06/01/2019 AND 05/01/2021: A,B",
                }, new[]
                {
                    run(2, OperationType.Number_NONE, 9, 0, null, null), run(2, OperationType.Number_GREATER, 9, 0, null, null), run(2, OperationType.Number_LOWER, 9, 0, null, null),
                    run(2, OperationType.Number_EQUAL, 9, 0, null, null), run(2, OperationType.Number_GREATER_OR_EQUAL, 9, 0, null, null), run(2, OperationType.Number_LOWER_OR_EQUAL, 9, 0, null, null),
                    run(2, OperationType.Number_BETWEEN, 5, 9, null, null),
                    run(3, OperationType.Date_NONE, 0, 0, Jan2020, null), run(3, OperationType.Date_ON, 0, 0, Jan2020, null), run(3, OperationType.Date_BEFORE, 0, 0, Jan2020, null),
                    run(3, OperationType.Date_AFTER, 0, 0, Jan2020, null), run(3, OperationType.Date_ON_AND_BEFORE, 0, 0, Jan2020, null), run(3, OperationType.Date_ON_AND_AFTER, 0, 0, Jan2020, null),
                    run(3, OperationType.Date_BETWEEN, 0, 0, new DateTime(2019, 6, 1), new DateTime(2021, 5, 1)),
                });
            }
        }

        /// <summary>
        /// Checks what the saved-query list reports when it opens, when a new query is opened from
        /// it, and when a query is deleted.
        /// </summary>
        [Fact]
        public void SavedQueryListReportsTheQueryPickedAfterItsFirstItem()
        {
            using (new TaskDataset())
            {
                var items = AddItems();
                // No query saved yet: the list opens on a blank query.
                using (var boxes = new MessageBoxAnswer())
                {
                    // With nothing listed, the selected query is a new one with id 0 and no
                    // message box appears.
                    var none = new QueryListViewModel { EntityList = new ObservableCollection<BaseEntity>() };
                    none.LoadControl();
                    Assert.Equal(0, none.SelectedQuery.QUERY_ID);
                    Assert.Empty(boxes.Captions);
                }
                // Deep is saved first, so it is queries[0]; its condition, Depth greater than 9,
                // selects only B.
                SaveQuery("Deep", new[] { new ConditionInfo { PARAMETER_ID = 2, OPERATION_ID = (long)OperationType.Number_GREATER, Argument_Number1 = 9 } }, 2);
                SaveQuery("All", new ConditionInfo[0], 2);
                var queries = new QueryTask().SelectAll();
                var list = new QueryListViewModel { EntityList = new ObservableCollection<BaseEntity>(queries), Entity = new QueryInfo() };
                // Collects what the list hands on, in order: the first item of the chosen query,
                // then the query itself.
                var reported = new List<BaseEntity>();
                list.SavePopupControlValueEvent += reported.Add;
                // The result screen hands on a blank query when none is picked: the first one opens.
                using (var boxes = new MessageBoxAnswer())
                {
                    list.LoadControl();
                    Assert.Empty(boxes.Captions);
                }
                Assert.Equal("Deep", queries[0].Name);
                // B is the only item deeper than 9, so it is the first item Deep reports.
                Assert.Equal(items["B"], ((ItemInfo)reported[0]).ITEM_ID);
                Assert.Same(queries[0], reported[1]);
                reported.Clear();

                list.SelectedQuery = queries[0];
                // Opening a new query reports the same item and query again, then a third entry
                // named #Open New Query#.
                list.OpenNewQuery();

                Assert.Equal(items["B"], ((ItemInfo)reported[0]).ITEM_ID);
                Assert.Same(queries[0], reported[1]);
                Assert.Equal("#Open New Query#", ((QueryInfo)reported[2]).Name);

                // A query equal to the listed one, handed in by the caller, is deleted from the list too.
                list.SelectedQuery = new QueryInfo { QUERY_ID = queries[0].QUERY_ID, Name = "Deep" };
                // Any message box shown during the delete is answered Yes.
                using (new MessageBoxAnswer("Yes"))
                    list.DeleteQueryCommand.Execute(null);
                Assert.Equal("All", string.Join(",", list.Queries.Select(q => q.Name)));
                // Assert.Same shows that the selection moves to the listed object for All, not to
                // a copy of it.
                Assert.Same(queries[1], list.SelectedQuery);
            }
        }

        /// <summary>The result cells as ResultViewModel builds them: only the Select column's check boxes report a mark.</summary>
        [Fact]
        public void MarkingTheSelectCellsReportsTheirItems()
        {
            // Checks which result cells raise IsCheckedEvent, and that the display view follows
            // the display column list.
            using (new TaskDataset())
            {
                var items = AddItems();
                // With no conditions and a sort by Depth, the rows come out C, A, B.
                DataTable result = new ResultViewTask { Query_ID = SaveQuery("All", new ConditionInfo[0], 2) }.GetQueryResult(new List<int>());
                // Every display column is retyped to ResultParameterViewModel, so each cell of the
                // view carries IsChecked.
                var display = new ResultDisplayViewModel { MainDataSource = result, DisplayColumns = result.Columns.Cast<DataColumn>().Select(c => new DataColumn(c.Caption, typeof(ResultParameterViewModel))).ToList() };
                var marks = new List<string>();
                display.IsCheckedEvent += (id, isChecked) => marks.Add(items.Single(i => i.Value == id).Key + isChecked);
                // GetDisplayDataView is private, so it is called through reflection; if the method
                // is renamed, GetMethod returns null and Invoke throws.
                DataView view = (DataView)typeof(ResultDisplayViewModel).GetMethod("GetDisplayDataView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(display, null);

                // Checking every cell raises the event only for the Select cells, once per row in
                // the order C, A, B. Unchecking the Select cell of row 1, which is A, then adds
                // AFalse.
                foreach (DataRowView row in view)
                    foreach (DataColumn column in view.Table.Columns)
                        ((ResultParameterViewModel)row[column.ColumnName]).IsChecked = true;
                ((ResultParameterViewModel)view[1]["Select"]).IsChecked = false;

                Assert.Equal(new[] { "CTrue", "ATrue", "BTrue", "AFalse" }, marks);

                // A display list that leaves a parameter column out shows the others.
                display.DisplayColumns.RemoveAt(2);
                // After the third display column is removed, the rebuilt view has exactly as many
                // columns as the display list.
                view = (DataView)typeof(ResultDisplayViewModel).GetMethod("GetDisplayDataView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(display, null);
                Assert.Equal(display.DisplayColumns.Count, view.Table.Columns.Count);
            }
        }

        [Fact]
        public void SavedRemovalsHideTheirItemsOnlyForTheirQueryAndSaveAsCopiesTheQuery()
        {
            using (new TaskDataset())
            {
                var items = AddItems();
                // Dig selects every item, since all depths exceed 1; Other has no conditions.
                long dig = SaveQuery("Dig", new[] { new ConditionInfo { PARAMETER_ID = 2, OPERATION_ID = (long)OperationType.Number_GREATER, Argument_Number1 = 1 } }, 2);
                long other = SaveQuery("Other", new ConditionInfo[0], 2);
                // ResultViewModel.RemoveItem lists the checked items removed from the query shown.
                var removed = new ObservableCollection<BaseEntity> { new DeletedItemsInfo { ITEM_ID = items["A"], QUERY_ID = dig }, new DeletedItemsInfo { ITEM_ID = items["C"], QUERY_ID = dig } };

                // Save As reports a QueryInfo whose id matches the QUERY_ID of the removed
                // entries, together with the AddQueryForResultView popup name.
                var saveAs = new SaveChangestoDeletedItemsModel { EntityList = removed };
                var opened = new List<string>();
                saveAs.PopupWindowEvent += (entity, popup) => opened.Add(((QueryInfo)entity).QUERY_ID + " " + popup);
                saveAs.LoadControl();
                saveAs.SaveAsCommand.Execute(null);
                Assert.Equal(new[] { dig + " " + PopupViewName.AddQueryForResultView }, opened);

                // With nothing removed, Save As shows no message box.
                using (var boxes = new MessageBoxAnswer())
                {
                    var noneRemoved = new SaveChangestoDeletedItemsModel { EntityList = new ObservableCollection<BaseEntity>() };
                    noneRemoved.LoadControl();
                    noneRemoved.SaveAsCommand.Execute(null);
                    Assert.Empty(boxes.Captions);
                }

                // Copies Dig under a new name. The copy keeps Dig's condition and sort parameter;
                // the last assertion shows it keeps none of the removals saved for Dig afterwards.
                var copy = new AddQueryForResultViewModel { Entity = new QueryInfo { QUERY_ID = dig }, QueryName = "Dig 2" };
                var copies = new List<BaseEntity>();
                copy.SavePopupControlValueEvent += copies.Add;
                copy.LoadControl();
                copy.OKCommand.Execute(null);
                QueryInfo stored = new QueryTask { Name = "Dig 2" }.SelectAll().Single();
                Assert.Equal(stored.QUERY_ID, ((QueryInfo)copies.Single()).QUERY_ID);
                Assert.Equal("GREATER 1 Depth", stored.Conditions.Single().setValueNameStringWithValue + " " + stored.SortOrder.Single().PARAMETER_Name);

                // Save stores the removals and hands back an empty list.
                var save = new SaveChangestoDeletedItemsModel { EntityList = removed };
                var handedBack = new List<ObservableCollection<BaseEntity>>();
                save.SavePopupControlListValueEvent += handedBack.Add;
                save.LoadControl();
                save.SaveCommand.Execute(null);
                Assert.Empty(handedBack.Single());
                // A and C are hidden only from Dig; Other and the copy still list all three items.
                Assert.Equal("B", Rows(dig));
                Assert.Equal("C,A,B", Rows(other));
                Assert.Equal("C,A,B", Rows(stored.QUERY_ID));
            }
        }

        /// <summary>
        /// Ordering n is the n-th of PermuteUtils.Permute over the parameter columns (2 = Depth,
        /// 3 = Site); the rows follow its columns. It is saved by name, read back and removed.
        /// </summary>
        [Fact]
        public void PermutationsOrderTheRowsAndAreSavedByName()
        {
            // Checks how a permutation orders the result rows, and that a permutation is saved,
            // read back and removed by name.
            using (new TaskDataset())
            {
                AddItems();
                long queryId = SaveQuery("Dig", new ConditionInfo[0], 2, 1);
                // Permute lists the orderings of the two columns: 2 then 3, and 3 then 2.
                Assert.Equal("23 32", string.Join(" ", PermuteUtils.Permute(new[] { 2, 3 }, 2).Select(p => string.Concat(p))));
                // The second ordering puts Site first, so Argos (B) comes before Troy, and Troy's
                // items follow by Depth: C (5), then A (9).
                Assert.Equal("B,C,A", Rows(queryId, PermuteUtils.Permute(new List<int> { 2, 3 }, 2).Skip(1).First().ToList()));
                // A date column sorts by date, not by its text (1/1/2020 before 5/1/2019).
                Assert.Equal("C,B,A", Rows(SaveQuery("Found", new ConditionInfo[0], 3, 2), new List<int> { 2, 3 }));

                // PermutationNumber 2 is the ordering stored under the name; OK inserts the row
                // and reports it with its new Save_ID.
                var add = new AddPermutationModel { Entity = new SaveQueryResultInfo { QUERY_ID = queryId, PermutationNumber = 2 }, PermutationName = "Site first" };
                var added = new List<BaseEntity>();
                add.SavePopupControlValueEvent += added.Add;
                add.LoadControl();
                add.OKCommand.Execute(null);

                SaveQueryResultInfo reopened = new SaveQueryResultTask { Query_ID = queryId }.SelectAll().Single();
                Assert.Equal("Site first 2", reopened.Name + " " + reopened.PermutationNumber);
                Assert.Equal(reopened.Save_ID, ((SaveQueryResultInfo)added.Single()).Save_ID);
                // DeleteData takes the WHERE clause as raw text.
                new SaveQueryResultTask().DeleteData(" Where [Save_ID] = " + reopened.Save_ID);
                Assert.Empty(new SaveQueryResultTask { Query_ID = queryId }.SelectAll());
            }
        }

        /// <summary>A cell colour as ResultViewModel.SetControlForeColor/SetControlBackColor store it: one row per query, item and parameter.</summary>
        [Fact]
        public void CellColoursAreKeptPerQueryItemAndParameter()
        {
            using (new TaskDataset())
            {
                var items = AddItems();
                long dig = SaveQuery("Dig", new ConditionInfo[0], 2, 1);
                long other = SaveQuery("Other", new ConditionInfo[0], 2, 1);
                // A's Site cell in Dig is set twice. The first colour row is deleted before the
                // second is inserted, so one row remains for that query, item and parameter.
                foreach (var colour in new[] { new SaveQueryColorInfo { ForeColor = "#FF0000", BackColor = "" }, new SaveQueryColorInfo { ForeColor = "#FF0000", BackColor = "#00FF00" } })
                {
                    var task = new SaveQueryColorTask { Query_ID = dig, Item_Id = items["A"], Parameter_Id = 1 };
                    if (task.SelectAll().Count > 0)
                        task.DeleteData(string.Format(" WHERE Query_ID={0} and Item_Id={1} and Parameter_Id={2}", dig, items["A"], 1));
                    colour.QUERY_ID = dig;
                    colour.Item_Id = items["A"];
                    colour.Parameter_Id = 1;
                    task.InsertData(colour);
                }

                // Joins each row's Site fore and back colours, with rows in Depth order C, A, B.
                Func<long, string> colours = queryId => string.Join(" ", new ResultViewTask { Query_ID = queryId }.GetQueryResult(new List<int>()).Rows.Cast<DataRow>().Select(r => (ParameterValueInfo)r["Site"]).Select(c => c.ForeColor + c.BackColor));
                // Only A in Dig shows the stored pair. C and B keep Site's own fore colour with an
                // empty back colour, and Other is untouched.
                Assert.Equal("#0000FF #FF0000#00FF00 #0000FF", colours(dig));
                Assert.Equal("#0000FF #0000FF #0000FF", colours(other));
            }
        }

        [Fact]
        public void StackListsTheItemsAndPutsTheOneShownOnTop()
        {
            using (new TaskDataset())
            {
                var items = AddItems();
                // No query with id 7 is saved, yet the stack lists every item: A, B, C in the
                // order they were inserted.
                var query = new QueryInfo { QUERY_ID = 7 };
                var stack = new StackViewModel { Entity = query };
                var requests = new List<ChildViewModelAction>();
                stack.ChildViewModelEvent += requests.Add;
                stack.LoadControl();
                Func<string> names = () => string.Join(",", stack.DisplayDataView.Cast<DataRowView>().Select(r => ((ResultParameterViewModel)r["ItemID"]).Value + " " + ((ResultParameterViewModel)r["Depth"]).Value));
                Assert.Equal("A 9,B 10,C 5", names());

                // C moves to the top and the others keep their order.
                stack.DisplayItemOnTop(new ItemInfo { ITEM_ID = items["C"] });
                Assert.Equal("C 5,A 9,B 10", names());

                // The table button raises ChildViewModelEvent asking for the run-query menu, with
                // the same query entity.
                stack.TableCommand.Execute(null);
                Assert.Equal(MenuName.Queries_RunQuery, requests.Single().MenuItem);
                Assert.Same(query, requests.Single().Entity);
            }
        }
    }
}
