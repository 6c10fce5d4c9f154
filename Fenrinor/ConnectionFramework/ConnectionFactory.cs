/*
 * Builds a chain of connection layers from an XML description and returns its top. The document is
 * first validated against a schema. Each Connection element then becomes one layer through
 * CreateConnection, walking from the last element to the first. Each new layer is connected on top
 * of the one built just before it. A modem layer lower in the stack is remembered so that an
 * optical 1107 layer above it can be told about it.
 */
using System;
using Fenrinor.Infra;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Fenrinor.ConnectionFramework
{
    public class ConnectionFactory
    {
        /// <summary>
        /// Handed to every layer constructor except ConnectionDevNull, so all layers made by one
        /// factory share a single lock and their locked sections exclude each other.
        /// </summary>
        private readonly Object m_ThisLock = new Object();

        public Connection CreateConnectionStack(XmlDocument xmlDoc)
        {
            XmlSchemaSet set = new XmlSchemaSet();
            // The empty namespace means the schema has no target namespace; the file is given only
            // by the relative name ConnectionStack.xsd, so it must be reachable from where the
            // process runs.
            set.Add("", "ConnectionStack.xsd");
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = set;
            settings.ValidationEventHandler += ValidationCallBack;

            xmlDoc.Schemas.Add(set);

            // Validation works on the caller's document in place; ValidationCallBack rethrows the
            // first problem, so invalid input ends the method here with an exception.
            xmlDoc.Validate(ValidationCallBack);

            XmlDocument doc = xmlDoc;

            bool bModem = false;
            Connection fact = null;

            // Bottom of Stack is 'last' in XML.
            XmlNodeList connNodes = doc.SelectNodes("/ConnectionStack/Connection");
            // Walks backwards so lower layers exist before the ones above them. Example: the
            // document order Logger, OPTICAL1107, MODEM, RS232 builds RS232, then MODEM (setting
            // bModem), then 1107, which gets HasModemConnection, then Logger, which is returned.
            for (int i = connNodes.Count; i > 0; --i)
            {
                XmlNode node = connNodes[i - 1];
                string sType = node.Attributes["type"].InnerText;
                UTEnums.LayerType lt = (UTEnums.LayerType)UTEnums.StringToEnum(typeof(UTEnums.LayerType), sType);

                if (lt == UTEnums.LayerType.MODEM) bModem = true;

                // Read Properties.
                XmlNodeList propNodes = node.SelectNodes("Properties/Property");
                // A later Property with the same key overwrites the earlier one in the table.
                Hashtable properties = new Hashtable(propNodes.Count);
                foreach (XmlNode propNode in propNodes)
                {
                    string key = propNode.Attributes["key"].InnerText;
                    properties[key] = propNode.InnerText;
                }

                // Add a level to the Stack and connect them.
                Connection newFact = CreateConnection(lt, properties);
                // GSM_MODEM and USB yield null; such a layer is dropped and the next layer up
                // connects straight to the one below.
                if (newFact == null) continue;

                // New Layer is the optical 1107 layer and there is already a modem layer
                if (lt == UTEnums.LayerType.OPTICAL1107 && bModem)
                {
                    newFact.HasModemConnection();
                }

                // The bottom-most layer has nothing to connect to; each later one is connected to
                // the layer just built beneath it.
                if (fact != null) newFact.Connect(fact);

                fact = newFact;
            }

            // Return Top of Layer.
            return fact;
        }

        /// <summary>
        /// Maps a layer type to a new layer configured from properties; returns null for GSM_MODEM
        /// and USB and throws ArgumentOutOfRangeException for any value without a case.
        /// </summary>
        public Connection CreateConnection(UTEnums.LayerType layerType, Hashtable properties)
        {
            Connection connection = null;

            switch (layerType)
            {
                case UTEnums.LayerType.DEV_NULL:        // DEV 0
                    connection = new ConnectionDevNull(properties);
                    break;
                case UTEnums.LayerType.LOGGER:          // 1
                    connection = new ConnectionLogger(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.OPTICAL1107:     // 2
                    connection = new Connection1107(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.RS232:           // 3
                    connection = new ConnectionRs232(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.MODEM:           // 4
                    connection = new ConnectionModem(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.GSM_MODEM:       // 5
                case UTEnums.LayerType.USB:             // 6
                    break;
                case UTEnums.LayerType.IP_MODEM:        // 7
                    connection = new ConnectionIpModem(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.FILE:            // 8
                    connection = new ConnectionFile(properties, m_ThisLock);
                    break;
                case UTEnums.LayerType.TCP:             // 9
                    connection = new ConnectionEthernet(properties, m_ThisLock);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("layerType", layerType.ToString(),
                        string.Format("Connection Type '{0}' not supported", layerType));
            }

            return connection;
        }
        /// <summary>
        /// Rethrows every validation event, warnings included, so the first schema issue stops
        /// CreateConnectionStack.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            throw args.Exception;
        }
    }
}
