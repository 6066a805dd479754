/*
 * Holds one key and value, which ToString renders as "key=value".
 */
using UnityEngine;

public class SaveValue : MonoBehaviour {

	public string key;
	public string value;
	
	public SaveValue(string key, string value) {
		this.key = key;
		this.value = value;
	}
	
	public override string ToString ()
	{
		return key+"="+value;
	}
}
