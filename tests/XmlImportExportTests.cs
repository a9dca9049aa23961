/*
 * Checks reading, writing and converting timing files. One test reads a known file, writes it,
 * reads it back and converts it into an IgnitionTiming through the reader-writer, then compares
 * each field. The other tests change one piece of that file by string replacement to reach schema
 * refusal, a conversion rule or the choice of timing by id. xUnit makes a new instance for each
 * test, so each test gets its own random temporary folder, made in the constructor and removed in
 * Dispose.
 */
using System;
using System.IO;
using _galreLin;
using _pelmeRio.Tune;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// Import and export of timing files through XMLImportExport and the reader-writer's timings.
    /// (Inside this namespace the name Tune is the namespace, so the tunes stay var.)
    /// </summary>
    public class XmlImportExportTests : IDisposable
    {
        /// <summary>
        /// The advance points are listed out of RPM order. The round-trip test expects them back
        /// sorted, 800 then 3000, and the rules test replaces the -5.5 degrees of the last vacuum
        /// point.
        /// </summary>
        private const string mGoodFile = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Tune>
  <Description><Author>Jane Doe</Author><Brand>Citroen</Brand><Model>CX 2200</Model>
    <Engine>2200</Engine><Comments>Road use</Comments><DateModified>2024-03-15</DateModified></Description>
  <IgnitionCurves>
    <AdvanceCurve><MaxRPM>6500</MaxRPM>
      <AdvancePoint><RPM>3000</RPM><AdvanceDegrees>28.4</AdvanceDegrees></AdvancePoint>
      <AdvancePoint><RPM>800</RPM><AdvanceDegrees>12.5</AdvanceDegrees></AdvancePoint>
    </AdvanceCurve>
    <VacuumCurve><StartMAP>1300</StartMAP>
      <VacuumPoint><kP>40</kP><VacuumDegrees>8</VacuumDegrees></VacuumPoint>
      <VacuumPoint><kP>150</kP><VacuumDegrees>-5.5</VacuumDegrees></VacuumPoint>
    </VacuumCurve>
  </IgnitionCurves>
</Tune>";

        private readonly string mFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly XMLImportExport mImportExport = new XMLImportExport("xsd.TuneXML.xsd");
        private readonly CurveReaderWriter mReaderWriter = new CurveReaderWriter(null);

        public XmlImportExportTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the test wrote into the folder.
            Directory.Delete(mFolder, true);
        }

        private string WriteFile(string pName, string pText)
        {
            string lPath = Path.Combine(mFolder, pName);
            File.WriteAllText(lPath, pText);
            return lPath;
        }

        [Fact]
        public void WrittenTuneReadsBackWithItsPointsLimitsAndDescription()
        {
            // Every asserted value passes through WriteXmlFile as well as ReadXmlFile, because the
            // test checks the second read and not the first.
            var lRead = mImportExport.ReadXmlFile(WriteFile("good.xml", mGoodFile));
            string lExported = Path.Combine(mFolder, "exported.torvolio");
            mImportExport.WriteXmlFile(lExported, lRead);

            var lTune = mImportExport.ReadXmlFile(lExported);
            IgnitionTiming lTiming = mImportExport.ConvertTuneToIgnitionTiming(mReaderWriter, 1, lTune);

            Assert.Empty(mImportExport.Errors);
            Assert.Equal(new[] { "Jane Doe", "Citroen", "CX 2200", "2200", "Road use" },
                new[] { lTune.Description.Author, lTune.Description.Brand, lTune.Description.Model, lTune.Description.Engine, lTune.Description.Comments });
            Assert.Equal(new DateTime(2024, 3, 15), lTune.Description.DateModified);
            Assert.Equal(6500, lTiming.MaxRPM);
            Assert.Equal(1300, lTiming.StartVacuumRPM);
            Assert.Equal(new[] { 800.0, 3000.0 }, lTiming.AdvanceCurve.Points.ConvertAll(p => p.RPM));
            // Rounding to three places lets the advance degrees match 12.5 and 28.4 even if
            // conversion leaves a small floating-point difference; the vacuum degrees below are
            // compared exactly.
            Assert.Equal(new[] { 12.5, 28.4 }, lTiming.AdvanceCurve.Points.ConvertAll(p => Math.Round(p.Degrees, 3)));
            Assert.Equal(new[] { 40.0, 150.0 }, lTiming.VacuumCurve.Points.ConvertAll(p => p.Vacuum));
            Assert.Equal(new[] { 8.0, -5.5 }, lTiming.VacuumCurve.Points.ConvertAll(p => p.Degrees));
        }

        /// <summary>
        /// The first case replaces the 800 RPM point with 9000; the second drops the closing root
        /// tag, so the XML is not well formed.
        /// </summary>
        [Theory]
        [InlineData("<RPM>800</RPM>", "<RPM>9000</RPM>")]
        [InlineData("</Tune>", "")]
        public void FileThatBreaksTheSchemaIsRefused(string pGood, string pBad)
        {
            var lTune = mImportExport.ReadXmlFile(WriteFile("bad.xml", mGoodFile.Replace(pGood, pBad)));

            Assert.Null(lTune);
            Assert.NotEmpty(mImportExport.Errors);
        }

        [Fact]
        public void PointOutsideTheCurveRulesIsNotConverted()
        {
            // Above 100 kP the vacuum advance may only be 0 degrees or less.
            var lTune = mImportExport.ReadXmlFile(WriteFile("rules.xml", mGoodFile.Replace("-5.5", "10")));

            // Reading succeeds, so the refusal comes from conversion alone. It returns null and
            // records one conversion error, for the point at 150 kP now set to 10 degrees.
            Assert.NotNull(lTune);
            Assert.Null(mImportExport.ConvertTuneToIgnitionTiming(mReaderWriter, 1, lTune));
            Assert.Single(mImportExport.ConvertErrors);
        }

        [Theory]
        [InlineData(2)]
        public void ActiveCurveIdChoosesTheTiming(int pId)
        {
            var lTune = mImportExport.ReadXmlFile(WriteFile("good.xml", mGoodFile));

            IgnitionTiming lTiming = mImportExport.ConvertTuneToIgnitionTiming(mReaderWriter, pId, lTune);

            // Ids are one-based, so id 2 takes its offset from the definition at index 1.
            Assert.Equal(pId, lTiming.Id);
            Assert.Equal(mReaderWriter.IgnitionTimingDefinitions[pId - 1].OffsetROM, lTiming.OffsetROM);
            // The definitions, which the curves panel may be showing, are left as they were.
            Assert.Empty(mReaderWriter.IgnitionTimingDefinitions[pId - 1].AdvanceCurve.Points);
        }
    }
}
