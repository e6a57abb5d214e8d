/*
 * Shows a left or right rocket fist model chosen by m_model_type, and registers itself with
 * boss01Collection on Start and unregisters on destroy whenever that collection exists.
 */
using UnityEngine;

public class boss01LastRocketPunch : MonoBehaviour 
{
	private const string MODEL_L_PATH = "Effect/Boss/Boss001/efe_rktpnc_l";
	private const string MODEL_R_PATH = "Effect/Boss/Boss001/efe_rktpnc_r";

	public enum MODEL_TYPE
	{
		MODEL_L,
		MODEL_R,
	}

	public MODEL_TYPE m_model_type;
	
	void Awake()
	{
		string model_path = MODEL_L_PATH;
		if( m_model_type == MODEL_TYPE.MODEL_R )
		{
			model_path = MODEL_R_PATH;
		}
		
		ResourceLoadUtil.Create( model_path, transform, true );
	}

	void Start()
	{
		if( boss01Collection.instance != null )
		{
			boss01Collection.instance.AddLastRocketPunch( this );
		}
	}
	
	void OnDestroy()
	{
		if( boss01Collection.instance != null )
		{
			boss01Collection.instance.EraseLastRocketPunch( this );
		}
	}
}
