namespace dalnetix
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Attribute values of one design element and all its descendants, kept by element name.
    /// </summary>
    internal class CDesignStore
    {
        #region Fields

        // element name -> attribute name -> value
        internal Dictionary<string, Dictionary<string, string>> myElements = new Dictionary<string, Dictionary<string, string>>();

        #endregion

        #region Methods

        // Reads one design element and every element inside it:
        //   <element_name attribute="value" ...>
        //       <child_name attribute="value" ... />
        //   </element_name>
        // Keeps the attributes of each element by element name, then attribute name (elements of the same
        // name share one entry, a later value replaces an earlier one); texts between tags are not read.
        // The reader stands on the element or before it (ReadSubtree); it is left on the element's end.
        internal void load(XmlReader _xml)
        {
            // Skips the declaration, whitespace and comments, so the reader stands on the element
            // itself.
            _xml.MoveToContent();

            int myDepth = _xml.Depth;
            // Read while still on the element node: a self-closing element has no end tag to read
            // up to.
            bool isEmpty = _xml.IsEmptyElement;

            this.readAttributes(_xml);
            if (isEmpty)
            {
                return;
            }

            // Depth > myDepth stops at the element's own end tag; children at any depth are read.
            while (_xml.Read() && _xml.Depth > myDepth)
            {
                if (_xml.NodeType == XmlNodeType.Element)
                {
                    this.readAttributes(_xml);
                }
            }
        }

        private void readAttributes(XmlReader _xml)
        {
            Dictionary<string, string> attributes;
            // Elements with the same name merge into one dictionary.
            if (!this.myElements.TryGetValue(_xml.Name, out attributes))
            {
                attributes = new Dictionary<string, string>();
                this.myElements[_xml.Name] = attributes;
            }

            while (_xml.MoveToNextAttribute())
            {
                attributes[_xml.Name] = _xml.Value;
            }
            // Back on the element, so Depth and the next Read work from it and not from an
            // attribute.
            _xml.MoveToElement();
        }

        #endregion
    }
}
