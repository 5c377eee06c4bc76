/*
 * Checks, by exact string comparison, the SQL that the model classes build for themselves and the
 * string and colour helpers of the model extension.
 */
namespace Reason.Tests
{
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Model.Extension;
    using Xunit;

    public class ModelTests
    {
        [Fact]
        public void CreateTableWritesJetTypesAndAnAutoNumberKey()
        {
            // The key column becomes an AUTOINCREMENT seeded at 1 with step 1, and every other
            // column is Long; the spacing, including the space before each closing comma, is part
            // of the expected text.
            Assert.Equal(
                "CREATE TABLE SortOrder ([SORT_ID] AUTOINCREMENT (1, 1), [SORT_ORDER] Long , [PARAMETER_ID] Long , [QUERY_ID] Long )",
                new SortOrderInfo().CreateTable());
        }

        [Fact]
        public void InsertAndUpdateQuoteTextAndStoreEnumValues()
        {
            var parameter = new ParameterInfo { Name = "it's", ParameterType_ID = ParameterType.Date, PRESCISION = 2, SORTORDER = 5 };
            // Date is written as its enum value 3, the apostrophe in the name is doubled, and the
            // two colour columns are inserted as empty strings.
            Assert.Equal(
                "insert into Parameter([Name],[ParameterType_ID],[PRESCISION],[SORTORDER],[ForeColor],[BackColor]) values ('it''s',3,2,5,'','') ",
                parameter.Insert());
            // The update leaves the colour columns out and appends the WHERE text exactly as
            // passed.
            Assert.Equal(
                "UPDATE Parameter SET [Name] = 'it''s',[ParameterType_ID] = 3,[PRESCISION] = 2,[SORTORDER] = 5 Where Parameter_ID = 7",
                parameter.Update("Where Parameter_ID = 7"));
        }

        [Fact]
        public void ToObjectStringFallsBackOnNullOrEmpty()
        {
            Assert.Equal("x", "x".ToObjectString("d"));
            Assert.Equal("d", "".ToObjectString("d"));
            // A null object falls back to the default, here an int turned into its text.
            Assert.Equal("0", ((object)null).ToObjectString(0));
            // The integer comes out as six lower-case hex digits after a #.
            Assert.Equal("#ff0000", 16711680.ToHexConvertor());
        }
    }
}
