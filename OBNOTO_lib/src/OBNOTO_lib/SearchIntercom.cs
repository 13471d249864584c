/*
 * Searches a Device's XML structure for IntercomPanel widgets. The search covers every template
 * whose name equals Templates.@default, and every main tab whose Widget1 list is not null.
 */
using System.Linq;
using XMLSchema;

namespace OBNOTO_lib
{
    public class SearchIntercom
    {
        public bool FindAnyWidget(Device XMLStructDevice)
        {
            // SelectMany over templates, tabs and widgets, then OfType keeps only IntercomPanel
            // entries. The result is false when the default template has no panels.
            var isAny =
                (from p in XMLStructDevice.Templates.Template
                 where p.name == XMLStructDevice.Templates.@default
                 from i in p.MainTabs.MainTab
                 where i.Widget1 != null
                 from w in i.Widget1
                 select w).OfType<IntercomPanel>().Any();
            return isAny;
        }
        
        public bool FindThisWidgetById(Device XMLStructDevice, int noId)
        {
            // Same traversal as FindAnyWidget, but true only when some panel's intercomId equals
            // noId.
            var isAny =   
                (from p in XMLStructDevice.Templates.Template
                 where p.name == XMLStructDevice.Templates.@default
                 from i in p.MainTabs.MainTab
                 where i.Widget1 != null
                 from w in i.Widget1
                 select w).OfType<IntercomPanel>().Any(w => w.intercomId == noId);
            return isAny;
        }
    }
}
