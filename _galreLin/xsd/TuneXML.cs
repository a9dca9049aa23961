//------------------------------------------------------------------------------
// The classes of TuneXML.xsd (the timing file), in the form xsd.exe writes for that schema.
// XMLImportExport reads and writes them with XmlSerializer.
//------------------------------------------------------------------------------

using System.Xml.Serialization;


/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public partial class Tune {
    
    /// <summary>
    /// Written and read with the rest of the file, but ConvertTuneToIgnitionTiming never looks at
    /// it, so it has no effect on the converted timing.
    /// </summary>
    private Description descriptionField;
    
    /// <summary>
    /// ConvertTuneToIgnitionTiming reaches AdvanceCurve and VacuumCurve through this property, so
    /// any Tune handed to it must carry this element with both curves.
    /// </summary>
    private IgnitionCurves ignitionCurvesField;
    
    /// <remarks/>
    public Description Description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    /// <remarks/>
    public IgnitionCurves IgnitionCurves {
        get {
            return this.ignitionCurvesField;
        }
        set {
            this.ignitionCurvesField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class Description {
    
    /// <summary>
    /// XmlSerializer writes one child element per public property, named after it. A null string
    /// gets no element on write, and an absent element leaves the string null on read.
    /// </summary>
    private string authorField;
    
    private string brandField;
    
    private string modelField;
    
    private string engineField;
    
    private string commentsField;
    
    /// <summary>
    /// DataType date writes only the calendar part, as yyyy-MM-dd, so any time of day is lost on a
    /// round trip. For example, 14:30 on a given day reads back as midnight of that day.
    /// </summary>
    private System.DateTime dateModifiedField;
    
    /// <remarks/>
    public string Author {
        get {
            return this.authorField;
        }
        set {
            this.authorField = value;
        }
    }
    
    /// <remarks/>
    public string Brand {
        get {
            return this.brandField;
        }
        set {
            this.brandField = value;
        }
    }
    
    /// <remarks/>
    public string Model {
        get {
            return this.modelField;
        }
        set {
            this.modelField = value;
        }
    }
    
    /// <remarks/>
    public string Engine {
        get {
            return this.engineField;
        }
        set {
            this.engineField = value;
        }
    }
    
    /// <remarks/>
    public string Comments {
        get {
            return this.commentsField;
        }
        set {
            this.commentsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime DateModified {
        get {
            return this.dateModifiedField;
        }
        set {
            this.dateModifiedField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class IgnitionCurves {
    
    private AdvanceCurve advanceCurveField;
    
    private VacuumCurve vacuumCurveField;
    
    /// <remarks/>
    public AdvanceCurve AdvanceCurve {
        get {
            return this.advanceCurveField;
        }
        set {
            this.advanceCurveField = value;
        }
    }
    
    /// <remarks/>
    public VacuumCurve VacuumCurve {
        get {
            return this.vacuumCurveField;
        }
        set {
            this.vacuumCurveField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class AdvanceCurve {
    
    /// <summary>
    /// Copied as it stands into the timing's MaxRPM; ValidatePoint checks only the points, not this
    /// limit.
    /// </summary>
    private int maxRPMField;
    
    /// <summary>
    /// XmlElement on an array puts each point as its own AdvancePoint element straight under
    /// AdvanceCurve, with no wrapping list element. The array keeps file order, and
    /// ConvertTuneToIgnitionTiming checks it for null and then inserts the points in that order.
    /// </summary>
    private AdvancePoint[] advancePointField;
    
    /// <remarks/>
    public int MaxRPM {
        get {
            return this.maxRPMField;
        }
        set {
            this.maxRPMField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("AdvancePoint")]
    public AdvancePoint[] AdvancePoint {
        get {
            return this.advancePointField;
        }
        set {
            this.advancePointField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class AdvancePoint {
    
    /// <summary>
    /// Whole RPM. ValidatePoint compares it with the point's RPM after clamping, so any value the
    /// curve's clamping changes is reported as refused.
    /// </summary>
    private int rPMField;
    
    /// <summary>
    /// Widened to double when inserted. A degree value that clamping changes no longer equals the
    /// one read, and is reported.
    /// </summary>
    private float advanceDegreesField;
    
    /// <remarks/>
    public int RPM {
        get {
            return this.rPMField;
        }
        set {
            this.rPMField = value;
        }
    }
    
    /// <remarks/>
    public float AdvanceDegrees {
        get {
            return this.advanceDegreesField;
        }
        set {
            this.advanceDegreesField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class VacuumCurve {
    
    /// <summary>
    /// Stored in the timing's StartVacuumRPM, though the file names it a MAP value; no curve check
    /// is applied to it.
    /// </summary>
    private int startMAPField;
    
    /// <summary>
    /// Laid out like AdvancePoint: repeated VacuumPoint elements without a wrapper, checked for
    /// null and inserted in file order.
    /// </summary>
    private VacuumPoint[] vacuumPointField;
    
    /// <remarks/>
    public int StartMAP {
        get {
            return this.startMAPField;
        }
        set {
            this.startMAPField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("VacuumPoint")]
    public VacuumPoint[] VacuumPoint {
        get {
            return this.vacuumPointField;
        }
        set {
            this.vacuumPointField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class VacuumPoint {
    
    /// <summary>
    /// Whole kPa, matching the vacuum chart, which labels and inserts pressure in whole kPa. It is
    /// passed as the X value to InsertVacuumPoint.
    /// </summary>
    private int kPField;
    
    /// <summary>
    /// Degrees of advance or retard at that pressure, checked against the curve limits in the same
    /// way as AdvanceDegrees.
    /// </summary>
    private float vacuumDegreesField;
    
    /// <remarks/>
    public int kP {
        get {
            return this.kPField;
        }
        set {
            this.kPField = value;
        }
    }
    
    /// <remarks/>
    public float VacuumDegrees {
        get {
            return this.vacuumDegreesField;
        }
        set {
            this.vacuumDegreesField = value;
        }
    }
}
