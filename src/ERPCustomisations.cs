/*
 * Pairs a version string with a raw XML node of customisation data; both start null and nothing
 * checks them.
 */
using System;

public class ERPCustomisations {
	
	private string versionField;
	
	private System.Xml.XmlNode customisationDataField;
	
	public string Version {
		get {
			return this.versionField;
		}
		set {
			this.versionField = value;
		}
	}
	
	public System.Xml.XmlNode CustomisationData {
		get {
			return this.customisationDataField;
		}
		set {
			this.customisationDataField = value;
		}
	}
}
