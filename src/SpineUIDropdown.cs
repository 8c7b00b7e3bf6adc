/*
 * Defines three inspector property attributes for Spine fields; the skin and animation attributes
 * store a name prefix and the name of a data field.
 */
using UnityEngine;

public class SpineSkin : PropertyAttribute {
	public string startsWith = string.Empty;
	public string dataField = string.Empty;

	public SpineSkin (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

public class SpineAnimation : PropertyAttribute {
	public string startsWith = string.Empty;
	public string dataField = string.Empty;

	public SpineAnimation (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

public class SpineAtlasRegion : PropertyAttribute {
	public SpineAtlasRegion () {

	}
}
