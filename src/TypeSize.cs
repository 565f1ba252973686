/*
 * Sets preferred layout width to Label's text width plus 32.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeSize : MonoBehaviour {
	
	void Start () {
        GetComponent<LayoutElement>().preferredWidth= transform.Find("Label").GetComponent<Text>().preferredWidth + 32f;
	}	
}
