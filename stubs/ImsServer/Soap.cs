// Stand-in for the IMS media server (not the real server): writes rpc/encoded SOAP answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ImsServer
{
    /// <summary>
    /// A struct of named members, an array of structs, or a scalar (string, long, bool, or an
    /// enum name when TypeName is set).
    /// </summary>
    public class Value
    {
        public readonly string TypeName;
        public readonly object Scalar;
        public readonly List<KeyValuePair<string, Value>> Members = new List<KeyValuePair<string, Value>>();
        public List<Value> Items;

        public Value(string typeName, object scalar = null)
        {
            TypeName = typeName;
            Scalar = scalar;
        }

        public Value Add(string name, object value)
        {
            Members.Add(new KeyValuePair<string, Value>(name, value as Value ?? new Value(null, value)));
            return this;
        }

        public static Value Array(string itemType, IEnumerable<Value> items)
        {
            return new Value(itemType) { Items = new List<Value>(items) };
        }

        public void Write(XmlWriter w, string name)
        {
            w.WriteStartElement(name);
            if (Items != null)
            {
                w.WriteAttributeString("xsi", "type", Response.XsiNs, "soapenc:Array");
                w.WriteAttributeString("soapenc", "arrayType", Response.EncodingNs, string.Format("tns:{0}[{1}]", TypeName, Items.Count));
                foreach (Value item in Items)
                    item.Write(w, "item");
            }
            else if (Scalar == null && TypeName != null)
            {
                w.WriteAttributeString("xsi", "type", Response.XsiNs, "tns:" + TypeName);
                foreach (var member in Members)
                    member.Value.Write(w, member.Key);
            }
            else
            {
                string xsdType = Scalar is long ? "xsd:long" : Scalar is bool ? "xsd:boolean" : TypeName != null ? "tns:" + TypeName : "xsd:string";
                w.WriteAttributeString("xsi", "type", Response.XsiNs, xsdType);
                w.WriteString(Scalar is bool ? ((bool)Scalar ? "true" : "false") : Convert.ToString(Scalar));
            }
            w.WriteEndElement();
        }
    }

    /// <summary>
    /// The answer to one call: its result (generic and action code) and its out parameters, in
    /// the order the call declares them.
    /// </summary>
    public class Response
    {
        public const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string EncodingNs = "http://schemas.xmlsoap.org/soap/encoding/";
        public const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly string _call;
        private string _api = "OK";
        private string _action = "OK";
        private readonly List<KeyValuePair<string, Value>> _parts = new List<KeyValuePair<string, Value>>();

        public Response(string call)
        {
            _call = call;
        }

        public Response Result(string api, string action)
        {
            _api = api;
            _action = action;
            return this;
        }

        public Response Part(string name, object value)
        {
            _parts.Add(new KeyValuePair<string, Value>(name, value as Value ?? (value == null ? null : new Value(null, value))));
            return this;
        }

        private static string ResultType(string call)
        {
            switch (call)
            {
                case "Login":
                case "GetAlbumsByParentAlbumID":
                case "GetAssetsByAlbumID":
                case "CreateNewTopLevelAlbum":
                case "CreateNewSubAlbum":
                case "RenameAlbum":
                case "DeleteAlbum":
                case "RenameAsset":
                case "DeleteAsset":
                    return call + "Result";
                default:
                    return "SimpleActionResult";
            }
        }

        public byte[] ToBytes()
        {
            string resultType = ResultType(_call);
            var stream = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("soap", "Envelope", Response.SoapNs);
                w.WriteAttributeString("xmlns", "soapenc", null, Response.EncodingNs);
                w.WriteAttributeString("xmlns", "xsi", null, Response.XsiNs);
                w.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                w.WriteAttributeString("xmlns", "tns", null, Server.Namespace);
                w.WriteStartElement("soap", "Body", Response.SoapNs);
                w.WriteAttributeString("soap", "encodingStyle", Response.SoapNs, Response.EncodingNs);
                w.WriteStartElement("tns", _call + "Response", Server.Namespace);

                new Value(resultType).Add("APIResponse", new Value("APIResultCodes", _api))
                    .Add("ActionResponse", new Value(resultType + "Codes", _action)).Write(w, "result");
                foreach (var part in _parts)
                {
                    if (part.Value != null)
                        part.Value.Write(w, part.Key);
                    else
                    {
                        w.WriteStartElement(part.Key);
                        w.WriteAttributeString("xsi", "nil", Response.XsiNs, "true");
                        w.WriteEndElement();
                    }
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return stream.ToArray();
        }
    }
}
