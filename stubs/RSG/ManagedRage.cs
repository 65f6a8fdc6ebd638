// Stand-in for the engine's managed clip library: reads .clip and .clipxml alike in one plain XML
// form, <Clip><Property name="..."><String>value</String></Property></Clip>.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RSG.ManagedRage
{
    public class MPropertyAttribute
    {
    }

    public class MPropertyAttributeString : MPropertyAttribute
    {
        private readonly String value;
        public MPropertyAttributeString(String value) => this.value = value;
        public String GetString() => value;
    }

    public class MProperty
    {
        private readonly XElement element;
        public MProperty(XElement element) => this.element = element;

        public List<MPropertyAttribute> GetPropertyAttributes() => element.Elements()
            .Select(e => e.Name == "String" ? new MPropertyAttributeString(e.Value) : new MPropertyAttribute()).ToList();
    }
}

namespace RSG.ManagedRage.ClipAnimation
{
    public class MClip
    {
        public enum ClipType { Clip, ClipXml }
        private static bool initialised;
        private XDocument document;

        public static void Init() => initialised = true;

        public MClip(ClipType type)
        {
            if (!initialised)
                throw new InvalidOperationException("MClip.Init must run first");
        }

        public void Load(String file) => document = XDocument.Load(file);

        public MProperty FindProperty(String name)
        {
            XElement element = document.Root.Elements("Property").FirstOrDefault(e => (String)e.Attribute("name") == name);
            return element == null ? null : new MProperty(element);
        }
    }
}
