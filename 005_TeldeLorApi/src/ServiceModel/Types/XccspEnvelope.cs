/*
 * Wraps XCCSP request and response bodies in an Envelope element in the XCCSP namespace. A request
 * envelope is built with Create. Its ToString validates the request, serializes it with
 * XmlSerializer into a scratch XDocument and nests that element inside a new Envelope. A response
 * is parsed from a string or a stream by FromDocument, which checks the root and keeps only its
 * first child element. The caller reads Type to pick a response class and then deserializes the
 * child with GetResponseData.
 */
namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Request body: an Envelope element holding one request element (StatusRequest, Receipt,
    /// ...). ToString validates the request and writes the XML that is posted.
    /// </summary>
    public class XccspRequestEnvelope
    {
        public XccspRequestBase Request { get; private set; }

        public static XccspRequestEnvelope Create(XccspRequestBase request)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            return new XccspRequestEnvelope { Request = request };
        }

        public override string ToString()
        {
            // Validation runs before any XML is built, so every string returned has first passed
            // the request's own Validate.
            Request.Validate();

            var content = new XDocument();
            using (var writer = content.CreateWriter())
            {
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the XCCSP namespace makes it the default xmlns and
                // stops XmlSerializer from adding its xsi and xsd declarations.
                ns.Add(string.Empty, XccspConstants.Namespace);
                // GetType gives the concrete subclass, so its own XmlRoot (e.g. StatusRequest)
                // names the element rather than the base type.
                new XmlSerializer(Request.GetType()).Serialize(writer, Request, ns);
            }

            // The writer has been disposed by now, which is what commits the serialized element to
            // content.Root; because that element already belongs to a document, a copy of it goes
            // into the envelope.
            var envelope = new XElement(XName.Get(XccspConstants.EnvelopeElement, XccspConstants.Namespace), content.Root);
            // Writes the envelope on one line with no indentation.
            return envelope.ToString(SaveOptions.DisableFormatting);
        }
    }

    /// <summary>
    /// Response body: an Envelope element holding one response element, whose name is the
    /// response Type (StatusResponse, RegisterReceiptResponse, Fault).
    /// </summary>
    public class XccspResponseEnvelope
    {
        private XElement _content;

        public string Type
        {
            // Only the local name is returned, e.g. "Fault" or "StatusResponse"; the namespace is
            // not part of it.
            get { return _content.Name.LocalName; }
        }

        public T GetResponseData<T>() where T : XccspResponseBase
        {
            using (var reader = _content.CreateReader())
            {
                // XmlSerializer throws InvalidOperationException unless T's XmlRoot matches the
                // stored element's name and namespace.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static XccspResponseEnvelope Deserialize(string xml)
        {
            return FromDocument(XDocument.Parse(xml));
        }

        public static XccspResponseEnvelope Deserialize(Stream stream)
        {
            return FromDocument(XDocument.Load(stream));
        }

        private static XccspResponseEnvelope FromDocument(XDocument document)
        {
            var root = document.Root;
            // An Envelope root without the XCCSP namespace fails this check as well.
            if (root == null || root.Name != XName.Get(XccspConstants.EnvelopeElement, XccspConstants.Namespace))
                throw new FormatException("response is not an XCCSP envelope");

            // Any element after the first child is ignored.
            var content = root.Elements().FirstOrDefault();
            if (content == null)
                throw new FormatException("empty XCCSP envelope");

            return new XccspResponseEnvelope { _content = content };
        }
    }
}
