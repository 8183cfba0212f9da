<?xml version="1.0" encoding="UTF-8"?>
<!-- Rendu HTML d'un document CDA R2 récupéré du DMP (TD 3.2) : l'en-tête (titre, patient, auteurs,
     structure, date) puis le corps (sections d'un CDA structuré, ou la pièce jointe d'un CDA non
     structuré). La mise en forme est dans cda.css, lié par href="cda.css". -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:n1="urn:hl7-org:v3" exclude-result-prefixes="n1">
  <xsl:output method="html" indent="yes" encoding="UTF-8"/>

  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="n1:ClinicalDocument/n1:title"/></title>
        <link rel="stylesheet" type="text/css" href="cda.css"/>
      </head>
      <body>
        <xsl:apply-templates select="n1:ClinicalDocument"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="n1:ClinicalDocument">
    <h1><xsl:value-of select="n1:title"/></h1>
    <table class="entete">
      <tr>
        <th>Patient</th>
        <td>
          <xsl:apply-templates select="n1:recordTarget/n1:patientRole/n1:patient/n1:name"/>
          <xsl:text> (</xsl:text><xsl:value-of select="n1:recordTarget/n1:patientRole/n1:patient/n1:administrativeGenderCode/@code"/>
          <xsl:text>, né(e) le </xsl:text>
          <xsl:call-template name="date"><xsl:with-param name="valeur" select="n1:recordTarget/n1:patientRole/n1:patient/n1:birthTime/@value"/></xsl:call-template>
          <xsl:text>)</xsl:text>
        </td>
      </tr>
      <xsl:for-each select="n1:author/n1:assignedAuthor">
        <tr>
          <th>Auteur</th>
          <td>
            <xsl:apply-templates select="n1:assignedPerson/n1:name"/>
            <xsl:text> - </xsl:text><xsl:value-of select="n1:representedOrganization/n1:name"/>
          </td>
        </tr>
      </xsl:for-each>
      <tr>
        <th>Date</th>
        <td><xsl:call-template name="date"><xsl:with-param name="valeur" select="n1:effectiveTime/@value"/></xsl:call-template></td>
      </tr>
    </table>
    <div class="corps">
      <xsl:for-each select="n1:component/n1:structuredBody/n1:component/n1:section">
        <h2><xsl:value-of select="n1:title"/></h2>
        <div class="section"><xsl:value-of select="n1:text"/></div>
      </xsl:for-each>
      <xsl:for-each select="n1:component/n1:nonXMLBody/n1:text">
        <p class="piece-jointe">Pièce jointe : <xsl:value-of select="@mediaType"/></p>
      </xsl:for-each>
    </div>
  </xsl:template>

  <xsl:template match="n1:name">
    <xsl:for-each select="n1:given | n1:family">
      <xsl:value-of select="."/><xsl:if test="position() != last()"><xsl:value-of select="' '"/></xsl:if>
    </xsl:for-each>
  </xsl:template>

  <!-- AAAAMMJJ[HHMM...] en JJ/MM/AAAA [HH:MM] -->
  <xsl:template name="date">
    <xsl:param name="valeur"/>
    <xsl:value-of select="concat(substring($valeur, 7, 2), '/', substring($valeur, 5, 2), '/', substring($valeur, 1, 4))"/>
    <xsl:if test="string-length($valeur) &gt;= 12">
      <xsl:value-of select="concat(' ', substring($valeur, 9, 2), ':', substring($valeur, 11, 2))"/>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
