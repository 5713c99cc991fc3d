/*
 * Wraps a single XML node of real-time data, which is null until set.
 */
using System.Xml;

public class ViewRealTimeDataResult {
	
	private System.Xml.XmlNode realTimeDataField;
	
	public System.Xml.XmlNode RealTimeData {
		get {
			return this.realTimeDataField;
		}
		set {
			this.realTimeDataField = value;
		}
	}
}
