<?xml version="1.0" encoding="utf-8"?>
<!-- PRINT report of a saved session (RepMeterFile XML, 009): meter, values read, billing readout, loggers, schedulers. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:key name="def" match="RepMeterObjectDefinition" use="Code"/>

  <xsl:template match="/RepMeterFile">
    <html>
      <body>
        <h1>Meter session report</h1>
        <table border="1">
          <tr><th>User</th><td><xsl:value-of select="User/UserName"/></td></tr>
          <tr><th>Connection</th><td><xsl:value-of select="ConnectionStack/StackName"/></td></tr>
          <tr><th>Identification</th><td><xsl:value-of select="RepMeter/IdentificationLine"/></td></tr>
          <tr><th>Manufacturer</th><td><xsl:value-of select="RepMeter/ManufactererId"/></td></tr>
          <tr><th>Meter type</th><td><xsl:value-of select="RepMeter/TypeId"/> - <xsl:value-of select="RepMeter/TypeDescription"/></td></tr>
          <tr><th>Serial number</th><td><xsl:value-of select="RepMeter/SerialNumber"/></td></tr>
        </table>

        <h2>Values</h2>
        <table border="1">
          <tr><th>Code</th><th>Name</th><th>Value</th><th>Unit</th><th>Read at</th></tr>
          <xsl:for-each select="ProgrammingMode/RepMeterObjectValue">
            <tr>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="key('def', Code)/Name"/></td>
              <td><xsl:value-of select="Value"/></td>
              <td><xsl:value-of select="key('def', Code)/Unit"/></td>
              <td><xsl:value-of select="Date"/>&#160;<xsl:value-of select="Time"/></td>
            </tr>
          </xsl:for-each>
        </table>

        <h2>Billing data readout</h2>
        <p>Read at <xsl:value-of select="DataReadOut/Date"/>&#160;<xsl:value-of select="DataReadOut/Time"/></p>
        <table border="1">
          <tr><th>Code</th><th>Name</th><th>Value</th><th>Access date</th></tr>
          <xsl:for-each select="DataReadOut/MeterObjectValues/RepArchiveDataReadoutMeterObjectValue">
            <tr>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="key('def', Code)/Name"/></td>
              <td><xsl:value-of select="Value"/></td>
              <td><xsl:value-of select="AccessDate"/></td>
            </tr>
          </xsl:for-each>
        </table>

        <xsl:for-each select="Archives/*">
          <h2><xsl:value-of select="MeterObjectCode"/>&#160;<xsl:value-of select="key('def', MeterObjectCode)/Name"/></h2>
          <xsl:for-each select="Sections/RepArchiveSection">
            <table border="1">
              <tr>
                <th>Time stamp</th>
                <xsl:for-each select="Header/SimpleMeterObjectValueList/RepArchiveSimpleMOV">
                  <th><xsl:value-of select="Code"/>&#160;<xsl:value-of select="Unit"/></th>
                </xsl:for-each>
              </tr>
              <xsl:for-each select="Rows/RepArchiveRow">
                <tr>
                  <td><xsl:value-of select="TimeStamp"/></td>
                  <xsl:for-each select="Cells/RepArchiveCell">
                    <td><xsl:value-of select="CellValue"/></td>
                  </xsl:for-each>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>

        <xsl:if test="Schedulers/RepScheduler">
          <h2>Schedulers</h2>
          <table border="1">
            <tr><th>Code</th><th>Name</th><th>N0</th><th>N1</th><th>N2</th><th>N3</th><th>Error</th></tr>
            <xsl:for-each select="Schedulers/RepScheduler">
              <tr>
                <td><xsl:value-of select="Code"/></td>
                <td><xsl:value-of select="key('def', Code)/Name"/></td>
                <td><xsl:value-of select="N0"/></td>
                <td><xsl:value-of select="N1"/></td>
                <td><xsl:value-of select="N2"/></td>
                <td><xsl:value-of select="N3"/></td>
                <td><xsl:value-of select="ErrorMessage"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
