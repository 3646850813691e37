/*
 * Builds a fixed XML document in memory with a declaration, a processing instruction, a comment,
 * and one Employees element holding a single Employee with an id attribute, a name and a CDATA
 * section, then writes it to an absolute path.
 */
using UnityEngine;
using Mosframe;
using System.Xml.Linq;
//====================================================================================
//====================================================================================
public class sslXml {
    public sslXml () {}
    public void CreateFile() {
        XDocument doc = new XDocument(
            new XDeclaration("1.0", "utf-16", "true"),
            new XProcessingInstruction("test","value"),
            new XComment("This is comment by you"),
            new XElement("Employees",
                new XElement("Employee",
                    new XAttribute("id", "EMP001"),
                    new XElement("name", "Jane"),
                    new XCData("~~~~~~~XML CDATA~~~~~~~~")
            )));

        doc.Save("E:\\Project\\SSL-Main\\Source\\SSLClientFinal\\Packing\\Game\\aaa.xml");
    }

    void Update() {
    }
}
