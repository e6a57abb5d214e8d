using UnityEngine;

/// <summary>
/// ボス08のゲネレータ本体. モデルのリソースはボスが出る間 LoadResourceModel で読んでおき, 各個体はそれを複製して付ける.
/// </summary>
public class boss08GenControl : MonoBehaviour
{
	private const string MODEL_PATH = "Model/Boss/Boss008/boss008gen";

	/// <summary>
	/// Shared by every instance. It is null before LoadResourceModel and again after
	/// UnLoadModelResource.
	/// </summary>
	private static GameObject s_ModelResource = null;

	/// <summary>
	/// モデルのリソースを読む.
	/// </summary>
	public static void LoadResourceModel()
	{
		s_ModelResource = ResourceLoadUtil.Load( MODEL_PATH );
	}

	/// <summary>
	/// モデルのリソースを手放す.
	/// </summary>
	public static void UnLoadModelResource()
	{
		s_ModelResource = null;
	}

	void Start()
	{
		// A generator started while the resource is unloaded gets no model and raises no error.
		if( s_ModelResource != null ){
			BossUtil.SetAttachGameObject( (GameObject)Instantiate( s_ModelResource ), gameObject );
		}
	}
}
