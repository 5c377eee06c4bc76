/*
 * Unit tests for helpers of Reason.Common: enum listing through GetEnumData,
 * TrulyObservableCollection letting go of cleared items, string-to-date parsing with a MinValue
 * fallback, and salted encryption with SecurityUtilities.
 */
namespace Reason.Tests
{
    using System;
    using Reason.Common;
    using Reason.Common.Enums;
    using Xunit;

    public class CommonTests
    {
        [Fact]
        public void GetEnumDataListsEveryMemberByValue()
        {
            var data = typeof(ParameterType).GetEnumData();
            // The keys come out as the enum's values in ascending order, so ParameterType has
            // exactly the values 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, data.Keys);
            Assert.Equal("Number", data[2]);
            // A type that is not an enum yields an empty result rather than an exception.
            Assert.Empty(typeof(string).GetEnumData());
        }

        [Fact]
        public void MenuAndToolbarHaveNoAliasedValues()
        {
            // The menu and the toolbar are built through GetEnumData, which throws on an alias.
            Assert.Equal(Enum.GetNames(typeof(MenuName)).Length, typeof(MenuName).GetEnumData().Count);
            Assert.Equal(Enum.GetNames(typeof(ToolbarName)).Length, typeof(ToolbarName).GetEnumData().Count);
        }

        [Fact]
        public void TrulyObservableCollectionLetsGoOfClearedItems()
        {
            var value = new Reason.Model.ParameterValueInfo();
            var collection = new TrulyObservableCollection<Reason.Model.ParameterValueInfo> { value };
            collection.Clear();
            // The handler is attached only after Clear, so only an event caused by the cleared
            // item can fail the test. Changing the item's value on the next line would raise such
            // an event if the collection still listened to it.
            collection.CollectionChanged += (sender, e) => Assert.True(false, "a cleared item raised " + e.Action);
            value.Value = "Troy";
        }

        [Fact]
        public void ToDateParsesOrFallsBackToMinValue()
        {
            // The date is written in the current culture's default format, so ToDate must read
            // that same format back.
            Assert.Equal(new DateTime(2024, 6, 1), new DateTime(2024, 6, 1).ToString().ToDate());
            Assert.Equal(DateTime.MinValue, "not a date".ToDate());
            Assert.Equal(DateTime.MinValue, ((string)null).ToDate());
        }

        [Fact]
        public void EncryptUsesAFreshSaltAndDecryptRestoresTheText()
        {
            var first = SecurityUtilities.Encrypt("2024-06-01|a|b|0");
            var second = SecurityUtilities.Encrypt("2024-06-01|a|b|0");
            // Encrypting the same text twice gives different results, which shows that each call
            // picks a new salt.
            Assert.NotEqual(first, second);
            Assert.Equal("2024-06-01|a|b|0", SecurityUtilities.Decrypt(first));
            // A transport that turns '+' into spaces after the 20-character salt still decrypts.
            Assert.Equal("2024-06-01|a|b|0", SecurityUtilities.Decrypt(second.Substring(0, 20) + second.Substring(20).Replace("+", " ")));
        }
    }
}
