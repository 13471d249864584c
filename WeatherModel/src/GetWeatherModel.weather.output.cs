#pragma warning disable 1591

using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlRootAttribute("windSpeed")]
public class WindSpeed {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float mps {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlRootAttribute("temperature")]
public class temperature {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float day {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float night {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float eve {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float morn {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string unit {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float value {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float min {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float max {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class pressure {
    
    [System.Xml.Serialization.XmlAttributeAttribute("unit")]
    public string unit {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("value")]
    public float value {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class humidity {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float value {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string unit {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class clouds {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string all {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string unit {
        get;
        set;
    }
}
#pragma warning restore 1591
