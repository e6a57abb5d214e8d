/*
 * Loads the Resources text asset named test at start and logs its text if found.
 */
using UnityEngine;

public sealed class testFile : MonoBehaviour {
	
	// Use this for initialization
	private void Start () {
		TextAsset testasset = Resources.Load("test") as TextAsset;
		if(testasset != null)
		{
			Debug.Log("Asset Load Success" + testasset.text);
		}
	}
}
