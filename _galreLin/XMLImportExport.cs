using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// Reads and writes timing files (a Tune) against the schema embedded under the given manifest
    /// name, and turns a read Tune into an ignition timing laid out as one of the reader-writer's.
    /// Each problem found is kept in Errors or ConvertErrors as one line of text.
    /// </summary>
    public class XMLImportExport
    {
        #region Fields
        private readonly XmlSchema mSchema;
        private readonly XmlSerializer mSerializer = new XmlSerializer(typeof(Tune));
        private readonly List<string> mErrors = new List<string>();
        private readonly List<string> mConvertErrors = new List<string>();
        #endregion

        #region Constructors
        public XMLImportExport(string pXsdResourceName)
        {
            using (Stream lStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(pXsdResourceName))
            {
                mSchema = XmlSchema.Read(lStream, null);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// What the last ReadXmlFile found wrong with the file.
        /// </summary>
        public List<string> Errors
        {
            get { return mErrors; }
        }

        /// <summary>
        /// What the curve rules refused in the last ConvertTuneToIgnitionTiming.
        /// </summary>
        public List<string> ConvertErrors
        {
            get { return mConvertErrors; }
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Validates the file against the schema while it is deserialized; null when anything was
        /// wrong, even if the file could still be read.
        /// </summary>
        public Tune ReadXmlFile(string pPath)
        {
            mErrors.Clear();
            XmlReaderSettings lSettings = new XmlReaderSettings();
            lSettings.ValidationType = ValidationType.Schema;
            lSettings.Schemas.Add(mSchema);
            lSettings.ValidationEventHandler += OnValidationEvent;

            Tune lTune = null;
            try
            {
                using (XmlReader lReader = XmlReader.Create(pPath, lSettings))
                {
                    lTune = (Tune)mSerializer.Deserialize(lReader);
                }
            }
            catch (Exception lException)
            {
                // The serializer wraps the reader's exception, which says what is wrong.
                for (Exception lCause = lException; lCause != null; lCause = lCause.InnerException)
                {
                    mErrors.Add(lCause.Message);
                }
            }

            return mErrors.Count == 0 ? lTune : null;
        }

        /// <summary>
        /// Fills a new timing laid out as the definition with the id pActiveCurveId: its points, the
        /// RPM limit and the MAP start (as StartVacuumRPM). The definition itself, which the curves
        /// panel may be showing, is left as it is. Null when a point breaks the curve rules.
        /// </summary>
        public IgnitionTiming ConvertTuneToIgnitionTiming(CurveReaderWriter pReaderWriter, int pActiveCurveId, Tune pTune)
        {
            mConvertErrors.Clear();
            IgnitionTiming lDefinition = pReaderWriter.IgnitionTimingDefinitions.Find(t => t.Id == pActiveCurveId);
            IgnitionTiming lTiming = new IgnitionTiming(lDefinition.Id, lDefinition.OffsetROM,
                new Curve(CurveType.ADVANCE, lDefinition.AdvanceCurve.OffsetRom, lDefinition.AdvanceCurve.FirstPointIndex),
                new Curve(CurveType.VACUUM, lDefinition.VacuumCurve.OffsetRom, lDefinition.VacuumCurve.FirstPointIndex));
            lTiming.MaxRPM = pTune.IgnitionCurves.AdvanceCurve.MaxRPM;
            lTiming.StartVacuumRPM = pTune.IgnitionCurves.VacuumCurve.StartMAP;

            if (pTune.IgnitionCurves.AdvanceCurve.AdvancePoint != null)
            {
                foreach (AdvancePoint lPoint in pTune.IgnitionCurves.AdvanceCurve.AdvancePoint)
                {
                    ValidatePoint(lTiming.AdvanceCurve.InsertRPMPoint(lPoint.RPM, lPoint.AdvanceDegrees), lPoint.RPM, "RPM");
                }
            }

            if (pTune.IgnitionCurves.VacuumCurve.VacuumPoint != null)
            {
                foreach (VacuumPoint lPoint in pTune.IgnitionCurves.VacuumCurve.VacuumPoint)
                {
                    ValidatePoint(lTiming.VacuumCurve.InsertVacuumPoint(lPoint.kP, lPoint.VacuumDegrees), lPoint.kP, "kP");
                }
            }

            return mConvertErrors.Count == 0 ? lTiming : null;
        }

        public void WriteXmlFile(string pPath, Tune pTune)
        {
            using (StreamWriter lWriter = new StreamWriter(pPath))
            {
                mSerializer.Serialize(lWriter, pTune);
            }
        }

        /// <summary>
        /// CurvePoint.Validate clamps a point into its limits, but reports the clamping only for RPM
        /// points, so a point it changed counts as refused too.
        /// </summary>
        private void ValidatePoint(CurvePoint pPoint, double pX, string pUnit)
        {
            double lDegrees = pPoint.Degrees;
            if (!pPoint.Validate() || pPoint.Degrees != lDegrees || (pPoint.IsRPM ? pPoint.RPM : pPoint.Vacuum) != pX)
            {
                mConvertErrors.Add(string.Format(CultureInfo.InvariantCulture,
                    "Point {0} {1} at {2:0.0} degrees is outside the curve limits", pX, pUnit, lDegrees));
            }
        }
        #endregion

        #region Event Handlers
        private void OnValidationEvent(object pSender, ValidationEventArgs pE)
        {
            mErrors.Add(string.Format(CultureInfo.InvariantCulture, "Line {0}, position {1}: {2}",
                pE.Exception.LineNumber, pE.Exception.LinePosition, pE.Message));
        }
        #endregion
    }
}
