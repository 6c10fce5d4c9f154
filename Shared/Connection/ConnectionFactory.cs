/*
 * Builds a linked stack of Connection layers from an XML document. The document is first validated
 * against ConnectionStack.xsd in the program's base directory. Each /ConnectionStack/Connection
 * element is then turned into a layer through CreateConnection and wired to the layer built before
 * it. Elements are read from last to first, so the last element becomes the bottom layer and the
 * first element is the top layer that is returned.
 */
using System;
using System.Collections;
using System.Xml;                           // For creating connectionstack from XML file
using System.Xml.Schema;                    // For validation of xml schema
using Shared.Infra;

namespace Shared.Connection
{
  public class ConnectionFactory
  {
    /// <summary>
    /// Passed to every layer CreateConnection builds except ConnectionDevNull, so those layers all
    /// lock on one object per factory instance.
    /// </summary>
    private readonly object thisLock = new Object();

    public Connection CreateConnectionStack(XmlDocument xmlDoc)
    {

      // validate against xsd
      XmlSchemaSet schemas = new XmlSchemaSet();
      // Shipped beside the program.
      schemas.Add("", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConnectionStack.xsd"));

      XmlReaderSettings settings = new XmlReaderSettings();
      settings.ValidationType = ValidationType.Schema;
      settings.Schemas = schemas;
      settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

      xmlDoc.Schemas.Add(schemas);
      // ValidationCallBack rethrows any warning or error, so an invalid document leaves this
      // method with that exception before any layer is built.
      xmlDoc.Validate(new ValidationEventHandler(ValidationCallBack));

      // if validation was ok we can create the connectionstack
      XmlDocument working = xmlDoc;
      bool hasModemConnection = false;
      Connection layer = null;

      XmlNodeList nodeList;
      nodeList = working.SelectNodes("/ConnectionStack/Connection");
      if (nodeList == null)
      {
        return null;
      }
      // Walks backwards: for document order Logger, C1107, Rs232, the Rs232 layer is built first,
      // then C1107.Connect(Rs232) runs, then Logger.Connect(C1107), and Logger is returned.
      for (int i = nodeList.Count; i > 0; i--)
      {
        var node = nodeList[i - 1];
        var sLayerType = node.Attributes["type"].InnerText;
        var eLayerType = (UTEnums.LayerType)UTEnums.StringToEnum(typeof(UTEnums.LayerType), sLayerType);
        // Only Modem elements already passed, which sit lower in the stack, set this flag. A C1107
        // built afterwards is flagged, but a Modem listed above the C1107 is not seen in time.
        if (eLayerType == UTEnums.LayerType.Modem)
          hasModemConnection = true;

        // from the ConnectionStack on top we iterate down through all Connection's
        XmlNodeList propertyNode;   // holds all property name/values for Connection layer
        propertyNode = node.SelectNodes("Properties/Property");
        Hashtable typeProps = new Hashtable(propertyNode.Count);

        foreach (XmlNode nodeProperty in propertyNode)
        {
          var propKey = nodeProperty.Attributes["key"].InnerText;
          var propVal = nodeProperty.InnerText;
          // A repeated key keeps the value that comes last in the document.
          typeProps[propKey] = propVal;
        }

        // Make a Connection based on LayerType
        Connection conn = CreateConnection(eLayerType, typeProps);
        // Gsm and Usb give null and are skipped, so the next layer up connects to the last layer
        // actually built; if no layer is built, null is returned.
        if (conn == null)
          continue;
        if (eLayerType == UTEnums.LayerType.C1107 && hasModemConnection)
          conn.HasModemConnection();

        if (layer != null)
        {
          conn.Connect(layer);
        }
        layer = conn;
      }

      return layer;
    }

    private static void ValidationCallBack(Object sender, ValidationEventArgs args)
    {
      throw args.Exception;
    }

    /// <summary>
    /// Creates a ConnectionStack (instance of a connection) base on the parameters supplied.
    /// </summary>
    public Connection CreateConnection(UTEnums.LayerType layerType, Hashtable properties)
    {
      Connection conn = null;
      switch (layerType)
      {
        case UTEnums.LayerType.None:
          conn = new ConnectionDevNull(properties);
          break;
        case UTEnums.LayerType.Logger:
          conn = new ConnectionLogger(properties, thisLock);
          break;
        case UTEnums.LayerType.C1107:
          conn = new Connection1107(properties, thisLock);
          break;
        case UTEnums.LayerType.Rs232:
          conn = new ConnectionRs232(properties, thisLock);
          break;
        case UTEnums.LayerType.Modem:
          conn = new ConnectionModem(properties, thisLock);
          break;
        case UTEnums.LayerType.IpModem:
          conn = new ConnectionIpModem(properties, thisLock);
          break;
        case UTEnums.LayerType.File:
          conn = new ConnectionFile(properties, thisLock);
          break;
        case UTEnums.LayerType.Tcp:
          conn = new ConnectionEthernet(properties, thisLock);
          break;
        case UTEnums.LayerType.Gsm:
        case UTEnums.LayerType.Usb:
          break;
        default:
          throw new ArgumentOutOfRangeException("layerType", layerType.ToString(), String.Format("Connection Type '{0}' not supported", layerType));
      }
      return conn;
    }
  } // end ConnectionBase class
}
