/*
 * Loads the flash bomb line effect model as a child of this object on Awake.
 */
using UnityEngine;

public class boss08FlashBombBlt : MonoBehaviour
{
	private const string MODEL_PATH = "Effect/Boss/Boss008/efe_bs008_flash_bomline";
	
	// Use this for initialization
	void Awake ()
	{
		ResourceLoadUtil.Create(MODEL_PATH, transform, true);
	}
}
