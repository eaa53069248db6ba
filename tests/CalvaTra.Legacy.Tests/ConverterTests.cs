/*
 * Checks the legacy CRAM ⇄ SQL converters and encoding helpers against exact expected values. Each
 * test asks DataConverters for a converter by table id and field number. It then compares
 * CramToSQL and SQLtoCram with fixed strings, or runs a round trip, so any change to a stored
 * format breaks these assertions.
 */
using CalvaTra.Server;
using CalvaTra.Server.Implementation.FieldConverters;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// The CRAM ⇄ SQL field converters, picked by table and field as the database engine picks them.
    /// </summary>
    public class ConverterTests
    {
        [Fact]
        public void ItemUpcListBecomesAJsonArrayAndBack()
        {
            var converter = DataConverters.GetFieldConverter("I", 43);

            Assert.IsType<ItemUPCConverter>(converter);
            // Null characters separate UPC entries, and the empty entry between two adjacent
            // separators is kept as an empty JSON string.
            Assert.Equal("[\"012345\",\"\",\"678\"]", converter.CramToSQL("012345\0\0678"));
            Assert.Equal("012345\0\0678", converter.SQLtoCram("[\"012345\",\"\",\"678\"]"));
            // A CRAM value holding only a space becomes SQL null, not an empty JSON array.
            Assert.Null(converter.CramToSQL(" "));
        }

        [Fact]
        public void ApCheckIdIsWrittenInBaseTen()
        {
            var converter = DataConverters.GetFieldConverter("l", 0);

            Assert.Equal("CK000016643", converter.CramToSQL("CK\0\u0001\u0002\u0003"));
            Assert.Equal("CK\0\u0001\u0002\u0003", converter.SQLtoCram("CK000016643"));
            // Empty CRAM input still gives a fixed-width id rather than an empty string.
            Assert.Equal("C000000000000000", converter.CramToSQL(""));
        }

        [Fact]
        public void QuoteRevisionKeepsBothFlagsWrittenAndReadBack()
        {
            var converter = DataConverters.GetFieldConverter("R", 40);
            var sql = "{\"group_id\":\"G\",\"is_auto_ordered\":true,\"is_priced_by_item\":false,\"is_revision_changed\":true}";

            // The round trip starts from SQL, so the JSON keys must come back in this order and
            // both true flags must survive the CRAM form.
            Assert.Equal(sql, converter.CramToSQL(converter.SQLtoCram(sql)));
        }

        [Fact]
        public void SeveralLotsWithoutQuantitiesAreReadBackAsLots()
        {
            var converter = DataConverters.GetFieldConverter("B", 28);

            // The round trip starts from CRAM: two lots with empty quantities must come back as
            // the same lots.
            Assert.Equal(",|A,|B", converter.SQLtoCram(converter.CramToSQL(",|A,|B")));
        }

        [Fact]
        public void TablesWithoutASpecialFieldAreConvertedAsTheyAre()
        {
            // A null result marks a table and field pair that has no dedicated converter.
            Assert.Null(DataConverters.GetFieldConverter("I", 42));
        }

        [Fact]
        public void PostedTableIdGivesItsBaseTable()
        {
            Assert.Equal("C", DataConverters.GetBaseTableId("!C"));
            // A lowercase posted id does not just lose its marker; here it maps to a different
            // letter.
            Assert.Equal("L", DataConverters.GetBaseTableId("!a"));
        }

        [Fact]
        public void FloatingDecimalKeepsItsScale()
        {
            // 1.50 at two places is 150 = bytes 1, 22, with the two-place flag on the first byte
            Assert.Equal(new byte[] { 0x11, 22 }, DataConverters.Encode(1.50M, VariableType.TwoPlace, true));
            Assert.Equal(new byte[] { 0x40 + 2 }, DataConverters.Encode(-2M, VariableType.Integer));
        }

        [Fact]
        public void DateIsWrittenAsADateForPostgres()
        {
            var field = new CramField { Type = VariableType.Date, Value = new System.DateTime(2024, 2, 29, 13, 0, 0), Table = new SQLTable(), SQLName = "due_date" };

            // The 13:00 time part is dropped and a DateOnly comes back, here on a leap day.
            Assert.Equal(new System.DateOnly(2024, 2, 29), DataConverters.GetSQLValue(field));
        }

        [Fact]
        public void SqlNamesAreSnakeCase()
        {
            // The run of capitals UPC stays one word and splits only before the capital that
            // starts Code.
            Assert.Equal("upc_code", DataConverters.ToSqlName("UPCCode"));
            // A detail table name is the snake-case base name followed by _detail.
            Assert.Equal("invoice_detail", DataConverters.GetTableName(DataConverters.ToSqlName("Invoice"), TableType.Detail));
        }
    }
}
