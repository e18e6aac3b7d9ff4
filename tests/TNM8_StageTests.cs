/*
 * Exercises TNM8_Stage against the loaded tnm and eod catalogues. It covers lookup by index and by
 * ID, version strings, schema ID resolution and its error codes, SSDI and required item lists,
 * table metadata, and SchemaTable's code and range checks. Expected counts, rows and notes depend
 * on the data the stage loads. Lists are compared in order, and several asserts use Assert.Same,
 * so lookups must return the same objects rather than copies.
 */
using System.Collections.Generic;
using TNM8_Staging;
using Xunit;

public class TNM8_StageTests
{
    /// <summary>
    /// xUnit creates a new class instance for every test, so each test builds its own stage.
    /// </summary>
    private readonly TNM8_Stage stage = new TNM8_Stage();

    private SchemaTable ErPercentTable()
    {
        // The breast ER percent table is the one with range rows, and several tests below use it.
        return stage.GetTableByDataItem("tnm", "breast", DataItem.ER_PERCENT_POSITIVE);
    }

    [Fact]
    public void LoadsBothCatalogues()
    {
        Assert.Equal(3, stage.NumSchemas("tnm"));
        Assert.Equal(3, stage.NumSchemas("eod"));

        Schema schema = stage.GetSchema("eod", 1);
        // Index 1 of eod and ID "prostate" must give the very same object.
        Assert.Same(schema, stage.GetSchemaByID("eod", "prostate"));
        Assert.Equal(Algorithm.EOD, schema.algorithm);
        Assert.Equal("Prostate", schema.Title);
        Assert.Equal("58", schema.ChapterNumber);
        Assert.Equal(new[] { DataItem.PSA, DataItem.GLEASON_SCORE_CLIN }, schema.SSDIs);
        Assert.Empty(schema.RequiredDataItemsForStaging);
        Assert.Equal(new[] { "extension", "gleason_score_clin" }, schema.Tables.ConvertAll(t => t.ID));
    }

    [Fact]
    public void GivesVersions()
    {
        string libVersion, baseVersion;
        stage.GetVersion(out libVersion, out baseVersion);
        Assert.Equal("1.0.0.0", libVersion);
        Assert.Contains("stand-in", baseVersion);
        Assert.Contains("AJCC", stage.GetAJCCVersion());
        Assert.Contains("SEER", stage.GetSEERVersion());
    }

    [Theory]
    [InlineData("tnm", "C504", "8500", "", "breast")]
    [InlineData("tnm", "C160", "8140", "2", "stomach")]
    [InlineData("tnm", "C161", "8140", "", "stomach")]
    public void GetsSchemaID(string algorithm, string site, string hist, string discriminator1, string expected)
    {
        ErrorCode errorCode;
        // Behavior 3, sex 2 and age 060 are fixed. C160 needs discriminator "2" to resolve to
        // stomach, while C161 resolves without one.
        Assert.Equal(expected, stage.GetSchemaID(algorithm, site, hist, "3", "2", "060", discriminator1, "", out errorCode));
        Assert.Equal(ErrorCode.OK, errorCode);
    }

    [Theory]
    [InlineData("seer", "C504", "8500", "3", "", ErrorCode.INVALID_ALGORITHM)]
    [InlineData("tnm", "504", "8500", "3", "", ErrorCode.INVALID_SITE)]
    [InlineData("tnm", "C504", "850", "3", "", ErrorCode.INVALID_HIST)]
    [InlineData("tnm", "C504", "8500", "", "", ErrorCode.BEHAVIOR_REQUIRED)]
    [InlineData("tnm", "C504", "8500", "5", "", ErrorCode.INVALID_BEHAVIOR)]
    [InlineData("tnm", "C000", "8500", "3", "", ErrorCode.SCHEMA_NOT_APPLICABLE)]
    [InlineData("tnm", "C504", "9000", "3", "", ErrorCode.SCHEMA_NOT_APPLICABLE)]
    [InlineData("tnm", "C160", "8140", "3", "", ErrorCode.SCHEMA_DISCRIMINATOR1_REQUIRED)]
    [InlineData("tnm", "C160", "8140", "3", "7", ErrorCode.INVALID_SCHEMA_DISCRIMINATOR1)]
    public void GetSchemaIDReportsErrors(string algorithm, string site, string hist, string behavior, string discriminator1, ErrorCode expected)
    {
        ErrorCode errorCode;
        // Each case here expects a null ID with the cause in the error code. An empty behavior
        // gives BEHAVIOR_REQUIRED while "5" gives INVALID_BEHAVIOR, and both an unmapped site and
        // an unmapped histology give SCHEMA_NOT_APPLICABLE.
        Assert.Null(stage.GetSchemaID(algorithm, site, hist, behavior, "", "", discriminator1, "", out errorCode));
        Assert.Equal(expected, errorCode);
    }

    [Fact]
    public void GetsSSDIs()
    {
        Assert.Equal(new[] { DataItem.ER, DataItem.PR, DataItem.HER2_SUMMARY, DataItem.ER_PERCENT_POSITIVE },
            stage.GetSSDIs("tnm", "breast"));
    }

    [Fact]
    public void GetsRequiredDataItemsForStaging()
    {
        Assert.Equal(new[] { DataItem.CLINICAL_T, DataItem.CLINICAL_N, DataItem.CLINICAL_M, DataItem.GRADE_CLIN },
            stage.GetRequiredDataItemsForStaging("tnm", "esophagus"));
    }

    [Fact]
    public void GetsTableByDataItem()
    {
        SchemaTable table = ErPercentTable();
        Assert.Equal("er_percent_positive", table.ID);
        Assert.Equal("XX9", table.DefaultValue);
        Assert.Equal(1, table.isSSDI);
        Assert.Equal(1, table.hasRanges);
        Assert.Equal(2, table.Notes.Count);
        Assert.Equal(new[] { "Code", "Description" }, table.Columns.ConvertAll(c => c.Title));
        Assert.Equal(new[] { 0, 1 }, table.Columns.ConvertAll(c => c.IsDescription));
        Assert.Equal(DataItem.ER_PERCENT_POSITIVE, table.Columns[0].Item);
        // Row 1 is an exact code with its description, and row 0 holds the range that
        // ReadsCodeRange reads.
        Assert.Equal(new[] { "R10", "Range 1-10 percent" }, table.Data[1]);

        Schema schema = stage.GetSchemaByID("tnm", "breast");
        // The overload taking a schema by ref must return the same table object as the lookup by
        // IDs.
        Assert.Same(table, stage.GetTableByDataItem(ref schema, DataItem.ER_PERCENT_POSITIVE));
        Assert.Equal(0, stage.GetTableByDataItem(ref schema, DataItem.ER).hasRanges);
    }

    [Fact]
    public void ChecksCode()
    {
        SchemaTable table = ErPercentTable();
        // "050" is not in any row as a whole cell and passes only through the 000-100 range, as
        // the test with ranges switched off shows.
        Assert.True(stage.IsCodeValid(ref table, "050"));
        Assert.False(stage.IsCodeValid(ref table, "101"));
    }

    [Fact]
    public void ReadsCodeRange()
    {
        SchemaTable table = ErPercentTable();
        int rangeType;
        string low, high;
        Assert.True(stage.IsCodeRange(ref table, 0, out rangeType, out low, out high));
        // Row 0 is the all-digit range, so it gives type 1 with both ends exactly as written.
        Assert.Equal((1, "000", "100"), (rangeType, low, high));
    }

    [Theory]
    [InlineData("000", true)]
    [InlineData("100", true)]
    [InlineData("R10", true)]
    [InlineData("101", false)]
    [InlineData("05", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void IsCellValueValidHoldsToRangeEndsAndLength(string code, bool expected)
    {
        // Both range ends are inclusive, "R10" matches a whole cell, and "05" fails on length.
        // Empty and null fail before any row is read.
        Assert.Equal(expected, ErPercentTable().IsCellValueValid(code));
    }

    [Fact]
    public void IsCellValueValidMatchesOnlyWholeCellsWithoutRanges()
    {
        SchemaTable table = ErPercentTable();
        table.hasRanges = 0;
        // With ranges off only whole cells match, so the range text itself becomes a valid code.
        Assert.False(table.IsCellValueValid("050"));
        Assert.True(table.IsCellValueValid("000-100"));
    }

    [Theory]
    [InlineData("A1-A9", 0, true, 2, "A1", "A9")]
    [InlineData("R10", 0, false, 0, "", "")]
    [InlineData("000-100", 1, false, 0, "", "")]
    public void IsCellValueRangeSplitsRangeRows(string cell, int i, bool expected, int expectedType, string expectedLow, string expectedHigh)
    {
        // This is a one-row table with PrimaryColumn left at 0, so index 1 is past the end and the
        // outs keep their defaults.
        SchemaTable table = new SchemaTable { Data = { new List<string> { cell } } };
        int rangeType;
        string low, high;
        Assert.Equal(expected, table.IsCellValueRange(i, out rangeType, out low, out high));
        Assert.Equal((expectedType, expectedLow, expectedHigh), (rangeType, low, high));
    }

    [Fact]
    public void AnswersNullForUnknownAlgorithmOrSchema()
    {
        Assert.Equal(0, stage.NumSchemas("seer"));
        Assert.Null(stage.GetSchema("seer", 0));
        // Index 3 is one past the three tnm schemas, tnm has no prostate schema, and PSA is not a
        // breast item.
        Assert.Null(stage.GetSchema("tnm", 3));
        Assert.Null(stage.GetSchemaByID("seer", "breast"));
        Assert.Null(stage.GetSchemaByID("tnm", "prostate"));
        Assert.Null(stage.GetSSDIs("tnm", "prostate"));
        Assert.Null(stage.GetRequiredDataItemsForStaging("eod", "breast"));
        Assert.Null(stage.GetRequiredDataItemsForStaging("tnm", "prostate"));
        Assert.Null(stage.GetTableByDataItem("seer", "breast", DataItem.ER));
        Assert.Null(stage.GetTableByDataItem("tnm", "breast", DataItem.PSA));
        SchemaTable table = null;
        // A null table passed by ref gives false rather than an exception.
        Assert.False(stage.IsCodeValid(ref table, "0"));
    }
}
