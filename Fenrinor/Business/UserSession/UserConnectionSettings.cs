/*
 * Holds one user's connection choices for a meter session: the connection stacks read from the
 * SQLite store, the chosen stack and layer, and the Modbus command settings. The constructor calls
 * Reset, which loads the stacks and the Modbus row, resets GlobalSettings.UTUserSettings, and then
 * picks the last-used stack or the first one. A layer can be chosen only after a stack, and
 * assigning a stack clears the layer. Property values come from the user settings before the
 * stored defaults, both in GetProperty and in the XML that LoadUserConnectionSettings builds, and
 * SaveSettings writes the chosen stack id and the Modbus fields back.
 */
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Entities;
using Shared.MeterDatabase.Repositories;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Xml;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Business.UserSession
{
    public class UserConnectionSettings
    {
        private ConnectionStack _selectedStack;
        private ConnectionLayer _selectedLayer;
        /// <summary>
        /// Derived from the selected layer's clType in the SelectedLayer setter. Clearing the layer
        /// or assigning a stack leaves it at its last value; only Clear sets it back to Unknown.
        /// </summary>
        private LayerType _typeLayer;

        public string UserName { get; set; }
        /// <summary>
        /// The first Modbus row in the repository, or a new row inserted when the table is empty,
        /// so it is set once the constructor returns.
        /// </summary>
        public Modbus ModbusInfo { get; private set; }
        /// <summary>
        /// Editable copies of the row's mbSendCommand, mbType and mbBaudRate. They reach ModbusInfo
        /// only in SaveModbusInfo, and they stay false or null when Reset finds an empty Modbus
        /// table.
        /// </summary>
        public bool ModbusSendCommandEnabled { get; set; }
        public string ModbusSendCommandType { get; set; }
        public string ModbusSendCommandBaudRate { get; set; }

        public UserConnectionSettings()
        {
            // Reset reads the database, so any failure there escapes the constructor as a
            // rewrapped Exception.
            Reset();
        }

        public LayerType TypeLayer => _typeLayer;

        public IList<ConnectionStack> AvailableConnectionStacks { get; private set; }
        /// <summary>
        /// The same stack as SelectedStack: the one the settings edit, save and build.
        /// </summary>
        public ConnectionStack SelectedConnectionStack { get { return SelectedStack; } set { SelectedStack = value; } }

        public ConnectionStack SelectedStack
        {
            get
            {
                return _selectedStack;
            }

            set
            {
                // A null value keeps the current stack, but the layer is still cleared below, so
                // assigning null acts as a way to clear the layer.
                if (value != null)
                {
                    _selectedStack = value;
                }

                // Cleared on every assignment, even of the same stack, so a layer is never kept
                // from a stack that is no longer selected.
                _selectedLayer = null;
            }
        }

        public ConnectionLayer SelectedLayer
        {
            get
            {
                return _selectedLayer;
            }

            set
            {
                // Without a stack even a null layer throws, so callers must set SelectedStack
                // first.
                if (_selectedStack != null)
                {
                    if (value != null)
                    {
                        // A layer outside the selected stack's collection throws and leaves the
                        // previous layer and _typeLayer unchanged.
                        if (_selectedStack.ConnectionLayer.Contains(value))
                        {
                            _selectedLayer = value;

                            // Matching is exact and case-sensitive: "Rs232" gives Serial,
                            // "GSM5i1107" gives AT, and "rs232" or "Logger" gives Unknown.
                            switch (value.clType)
                            {
                                case "GSM5i1107":
                                    _typeLayer = LayerType.AT;
                                    break;
                                case "Rs232":
                                    _typeLayer = LayerType.Serial;
                                    break;
                                case "Modem":
                                    _typeLayer = LayerType.Modem;
                                    break;
                                case "IpModem":
                                    _typeLayer = LayerType.IpModem;
                                    break;
                                case "TcpIp":
                                    _typeLayer = LayerType.TcpIp;
                                    break;
                                case "File":
                                    _typeLayer = LayerType.File;
                                    break;
                                case "Ethernet":
                                    _typeLayer = LayerType.Ethernet;
                                    break;
                                default:
                                    _typeLayer = LayerType.Unknown;
                                    break;
                            }
                        }
                        else
                        {
                            throw new Exception("Cannot find the ConnectionLayer in the selected ConnectionStack.");
                        }
                    }
                    else
                    {
                        // Clears only the layer; _typeLayer keeps the type of the previous layer.
                        _selectedLayer = null;
                    }
                }
                else
                {
                    throw new Exception("Selected ConnectionStack must be set first.");
                }
            }
        }

        private void SetAvailableConnectionStacks()
        {
            try
            {
                // Materialized once, so later changes to the store are seen only after the next
                // Reset.
                AvailableConnectionStacks = SQLiteUnitOfWork.Instance.ConnectionStackRepository.GetAll().ToList();
            }
            catch (Exception e)
            {
                // The new message is the whole text of the caught exception, and the inner
                // exception is that exception's own inner one, not the caught exception itself.
                throw new Exception(e.ToString(), e.InnerException);
            }
        }

        private void SetSelectedConnectionStack()
        {
            try
            {
                // Falls back to the first stack when no csId matches the saved one. With no stacks
                // at all, First throws and the error is rewrapped.
                SelectedConnectionStack = AvailableConnectionStacks.FirstOrDefault(s => s.csId == GlobalSettings.UTUserSettings.GetLastConnectionStack()) ?? AvailableConnectionStacks.First();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString(), e.InnerException);
            }
        }

        private void SetModbusSettings()
        {
            try
            {
                ModbusRepository modbusRepository = SQLiteUnitOfWork.Instance.ModbusRepository;
                // Only the first row is used; any other rows are ignored.
                List<Modbus> mb = modbusRepository.GetAll().ToList();
                if (mb.Count > 0)
                {
                    ModbusInfo = mb[0];
                    // Only the value 1 means enabled; 0 or any other number gives false.
                    ModbusSendCommandEnabled = mb[0].mbSendCommand == 1;
                    ModbusSendCommandType = mb[0].mbType;
                    ModbusSendCommandBaudRate = mb[0].mbBaudRate;

                    // The serial layer of the stack built next reads the command from here; a
                    // modem layer in that stack sets IsModemConnection again.
                    int baudRate;
                    ModbusSettings.IsModemConnection = false;
                    ModbusSettings.SendCommand = ModbusSendCommandEnabled;
                    ModbusSettings.CommandType = mb[0].mbType ?? string.Empty;
                    // Only an mbType of exactly "RTU" selects the RTU command. Any other type,
                    // including null, uses the ASCII command, and a null command becomes empty.
                    ModbusSettings.Command = (mb[0].mbType == "RTU" ? mb[0].mbRtuCommand : mb[0].mbAsciiCommand) ?? string.Empty;
                    ModbusSettings.Timeout = (int)mb[0].mbCommandTimeout;
                    // A baud string that does not parse, such as "" or "9600bps", keeps the
                    // previous ModbusSettings.BaudRate, while "19200" sets 19200.
                    ModbusSettings.BaudRate = int.TryParse(mb[0].mbBaudRate, out baudRate) ? baudRate : ModbusSettings.BaudRate;
                }
                else
                {
                    // The static ModbusSettings values are left as they were in this branch.
                    ModbusInfo = new Modbus();
                    modbusRepository.Insert(ModbusInfo);
                    SQLiteUnitOfWork.Instance.Commit();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString(), e.InnerException);
            }
        }

        /// <summary>
        /// Returns a Property for a given key
        /// </summary>
        public string GetProperty(string key)
        {
            string value = string.Empty;

            // Both a stack and a layer must be selected; otherwise the method throws instead of
            // returning a value.
            if (_selectedLayer != null && _selectedStack != null)
            {
                long clId = _selectedLayer.clId;

                // A non-null user value wins even when it is an empty string.
                string userValue = GlobalSettings.UTUserSettings.GetConnectionProperty(clId, key);
                if (userValue != null)
                {
                    return userValue;
                }

                // The loop does not stop at a match, so with duplicate keys the last one wins. A
                // key that is not found returns an empty string.
                foreach (ConnectionProperty cp in _selectedLayer.ConnectionProperty)
                {
                    if (cp.cpKey == key)
                    {
                        value = cp.cpValue;
                    }
                }

                return value;
            }

            throw new Exception("ConnectionStack and / or ConnectionLayer are not set properly.");
        }

        /// <summary>
        /// Sets a Property for a given key and layer type
        /// </summary>
        public void SetProperty(string key, string value, LayerType type)
        {
            ConnectionLayer connectionLayer = null;

            // Only a stack is required here: the layer is chosen by the type argument, not by
            // SelectedLayer.
            if (_selectedStack != null)
            {
                foreach (ConnectionLayer cl in _selectedStack.ConnectionLayer)
                {
                    // Layers are matched by value: clType is parsed, so any name of the same layer
                    // type matches. When nothing matches, nothing is saved and no error is raised.
                    LayerType clType;
                    if (Enum.TryParse(cl.clType, out clType) && clType == type)
                    {
                        connectionLayer = cl;
                        break;
                    }
                }

                if (connectionLayer != null)
                {
                    GlobalSettings.UTUserSettings.AddOrUpdateConnectionProperty(connectionLayer.clId, key, value);
                    // Saved at once: the next InitSession reloads the user settings from disk.
                    GlobalSettings.UTUserSettings.Save();
                }
            }
            else
            {
                throw new Exception("ConnectionStack and / or ConnectionLayer are not set properly.");
            }
        }

        /// <summary>
        /// Reloads the connection stacks, the Modbus settings and the user settings
        /// </summary>
        public void Reset()
        {
            SetAvailableConnectionStacks();
            SetModbusSettings();

            // Runs before SetSelectedConnectionStack, so GetLastConnectionStack reads the state
            // after this reset.
            GlobalSettings.UTUserSettings.Reset();

            SetSelectedConnectionStack();
        }

        public void Clear()
        {
            // The selected stack and layer are kept; only the derived type is cleared.
            _typeLayer = LayerType.Unknown;
        }

        /// <summary>
        /// Gets the available com ports on the local device
        /// </summary>
        public string[] GetComPorts()
        {
            // The default string sort is not numeric, so "COM10" is placed before "COM2".
            List<string> l = new List<string>(SerialPort.GetPortNames());
            l.Sort();
            return l.ToArray();
        }

        public void SaveSettings()
        {
            try
            {
                // The stack id is recorded first, and then the Modbus row is committed. A failure
                // in either one is rewrapped the same way as elsewhere.
                SaveSelectedStack();
                SaveModbusInfo();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString(), e.InnerException);
            }
        }

        private void SaveSelectedStack()
        {
            // With no stack selected, nothing is recorded and the previous saved id stays.
            if (_selectedStack != null)
            {
                GlobalSettings.UTUserSettings.SetLastConnectionStack(_selectedStack.csId);
            }
        }

        private void SaveModbusInfo()
        {
            // Reverses the mapping used when loading: true is stored as 1 and false as 0.
            ModbusInfo.mbSendCommand = ModbusSendCommandEnabled ? 1 : 0;
            ModbusInfo.mbType = ModbusSendCommandType;
            ModbusInfo.mbBaudRate = ModbusSendCommandBaudRate;

            SQLiteUnitOfWork.Instance.Commit();
        }

        /// <summary>
        /// Builds an XML document with the connection layers of the selected connection stack and their property values
        /// </summary>
        public XmlDocument LoadUserConnectionSettings()
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                // BodyName of UTF-8 is "utf-8". The empty standalone argument leaves that
                // attribute out of the declaration.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", Encoding.UTF8.BodyName, string.Empty);

                XmlElement root = doc.CreateElement("ConnectionStack");
                // DocumentElement is still null here, so the declaration goes at the end of the
                // empty document, ahead of the root that is appended next.
                doc.InsertBefore(xmldecl, doc.DocumentElement);
                doc.AppendChild(root);

                if (SelectedConnectionStack != null)
                {
                    // Sort connectionLayers in default order
                    List<ConnectionLayer> layers = SelectedConnectionStack.ConnectionLayer.ToList();
                    // The sort is ascending by clIndex, but PrependChild below puts each new
                    // element first. Indexes 0, 1, 2 therefore appear in the XML as 2, 1, 0.
                    layers.Sort((ConnectionLayer layer, ConnectionLayer connectionLayer) => { return layer.clIndex.CompareTo(connectionLayer.clIndex); });

                    foreach (ConnectionLayer connectionLayer in layers)
                    {
                        // Logger layers are left out of the document while logging is disabled.
                        if (connectionLayer.clType == "Logger" && !CustomSettings.LoggingEnabled())
                        {
                            continue;
                        }

                        XmlElement connection = doc.CreateElement("Connection");
                        connection.SetAttribute("type", connectionLayer.clType);
                        doc.DocumentElement.PrependChild(connection);

                        XmlElement connectionProperties = doc.CreateElement("Properties");
                        connection.AppendChild(connectionProperties);

                        foreach (ConnectionProperty connectionProperty in connectionLayer.ConnectionProperty)
                        {
                            XmlElement property = doc.CreateElement("Property");
                            property.SetAttribute("key", connectionProperty.cpKey);
                            // Prepending also reverses the properties, so the last property in the
                            // collection comes first in the XML.
                            connectionProperties.PrependChild(property);

                            //check for user/meter property first
                            string propertyValue = GlobalSettings.UTUserSettings.GetMeterProperty(connectionProperty.cpKey);

                            //check for last value saved
                            if (propertyValue == null)
                            {
                                // Meter properties above are looked up by key alone, so they
                                // override that key in every layer. The value saved for a layer is
                                // tried only after that, and the stored default last.
                                propertyValue = GlobalSettings.UTUserSettings.GetConnectionProperty(connectionLayer.clId, connectionProperty.cpKey);
                                //check for default value
                                if (propertyValue == null && connectionProperty.cpValue != null)
                                {
                                    propertyValue = connectionProperty.cpValue;
                                }
                            }

                            XmlText tagValue = doc.CreateTextNode(propertyValue);
                            property.AppendChild(tagValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The empty document is not returned on failure; the exception is rewrapped and
                // thrown.
                throw new Exception(e.ToString(), e.InnerException);
            }

            return doc;
        }
    }
}
