// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.
using System.Collections.Generic;

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// A named node of a request or message: an array of values, one value, or a group of named
    /// sub-elements. An array's values may be elements themselves.
    /// </summary>
    public class Element
    {
        #region Fields

        private readonly Name name;
        private readonly bool isArray;
        private readonly List<object> values = new List<object>();
        private readonly List<Element> elements = new List<Element>();

        #endregion Fields

        #region Methods

        internal Element(string name, bool isArray)
        {
            this.name = new Name(name);
            this.isArray = isArray;
        }

        internal Name Name
        {
            get { return this.name; }
        }

        public bool IsArray
        {
            get { return this.isArray; }
        }

        public int NumValues
        {
            get { return this.values.Count; }
        }

        public int NumElements
        {
            get { return this.elements.Count; }
        }

        public void AppendValue(string value)
        {
            this.values.Add(value);
        }

        public Element GetValueAsElement(int index)
        {
            return (Element)this.values[index];
        }

        public bool HasElement(string name)
        {
            return this.Find(new Name(name)) != null;
        }

        /// <summary>
        /// Throws KeyNotFoundException when there is no sub-element of that name.
        /// </summary>
        public Element GetElement(string name)
        {
            return this.GetElement(new Name(name));
        }

        internal Element GetElement(Name name)
        {
            Element found = this.Find(name);
            if (found == null)
            {
                throw new KeyNotFoundException("No element " + name + " in " + this.name);
            }

            return found;
        }

        internal void AppendElement(Element element)
        {
            this.elements.Add(element);
        }

        internal void AppendValue(Element value)
        {
            this.values.Add(value);
        }

        internal string GetValueAsString(int index)
        {
            return (string)this.values[index];
        }

        private Element Find(Name name)
        {
            return this.elements.Find(element => element.name.Equals(name));
        }

        #endregion Methods
    }
}
