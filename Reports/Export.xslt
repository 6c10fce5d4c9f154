<?xml version="1.0" encoding="utf-8"?>
<!-- EXPORT of a saved session (RepMeterFile XML, 009): one table with every value read, for copying into other tools. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:key name="def" match="RepMeterObjectDefinition" use="Code"/>

  <xsl:template match="/RepMeterFile">
    <html>
      <body>
        <table border="1">
          <tr><th>Meter</th><th>Source</th><th>Code</th><th>Name</th><th>Value</th><th>Unit</th><th>Time stamp</th></tr>
          <xsl:for-each select="ProgrammingMode/RepMeterObjectValue">
            <tr>
              <td><xsl:value-of select="/RepMeterFile/RepMeter/SerialNumber"/></td>
              <td>Value</td>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="key('def', Code)/Name"/></td>
              <td><xsl:value-of select="Value"/></td>
              <td><xsl:value-of select="key('def', Code)/Unit"/></td>
              <td><xsl:value-of select="Date"/>&#160;<xsl:value-of select="Time"/></td>
            </tr>
          </xsl:for-each>
          <xsl:for-each select="DataReadOut/MeterObjectValues/RepArchiveDataReadoutMeterObjectValue">
            <tr>
              <td><xsl:value-of select="/RepMeterFile/RepMeter/SerialNumber"/></td>
              <td>Readout</td>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="key('def', Code)/Name"/></td>
              <td><xsl:value-of select="Value"/></td>
              <td><xsl:value-of select="key('def', Code)/Unit"/></td>
              <td><xsl:value-of select="AccessDate"/></td>
            </tr>
          </xsl:for-each>
          <xsl:for-each select="Archives/*/Sections/RepArchiveSection/Rows/RepArchiveRow/Cells/RepArchiveCell">
            <xsl:variable name="column" select="../../../../Header/SimpleMeterObjectValueList/RepArchiveSimpleMOV[count(current()/preceding-sibling::RepArchiveCell) + 1]"/>
            <tr>
              <td><xsl:value-of select="/RepMeterFile/RepMeter/SerialNumber"/></td>
              <td><xsl:value-of select="../../../../../../MeterObjectCode"/></td>
              <td><xsl:value-of select="$column/Code"/></td>
              <td><xsl:value-of select="key('def', $column/Code)/Name"/></td>
              <td><xsl:value-of select="CellValue"/></td>
              <td><xsl:value-of select="$column/Unit"/></td>
              <td><xsl:value-of select="../../TimeStamp"/></td>
            </tr>
          </xsl:for-each>
          <xsl:for-each select="Schedulers/RepScheduler">
            <tr>
              <td><xsl:value-of select="/RepMeterFile/RepMeter/SerialNumber"/></td>
              <td>Scheduler</td>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="key('def', Code)/Name"/></td>
              <td><xsl:value-of select="format-number(N0, '00000')"/>.<xsl:value-of select="format-number(N1, '00000')"/>.<xsl:value-of select="format-number(N2, '00000')"/>.<xsl:value-of select="format-number(N3, '00000')"/></td>
              <td/>
              <td/>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
