#pragma warning disable 1591

using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlRootAttribute("weatherdata")]
public class weatherdata {
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public location location {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public sun sun {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public forecast forecast {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class location {
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public string country {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class sun {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string rise {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string set {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class forecast {
    
    [System.Xml.Serialization.XmlElementAttribute("time")]
    public time[] time {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class time {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string day {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string @from {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public symbol symbol {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public windDirection windDirection {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public WindSpeed windSpeed {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public temperature temperature {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public pressure pressure {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public humidity humidity {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public clouds clouds {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class symbol {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int number {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string var {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class windDirection {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float deg {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string code {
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
[System.Xml.Serialization.XmlRootAttribute("current")]
public class current {
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public city city {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public temperature temperature {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public humidity humidity {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public pressure pressure {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public wind wind {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public weather weather {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class city {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public string country {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class wind {
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public speed speed {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute()]
    public windDirection direction {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class weather {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int number {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string icon {
        get;
        set;
    }

}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class speed {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float value {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get;
        set;
    }

}
#pragma warning restore 1591
