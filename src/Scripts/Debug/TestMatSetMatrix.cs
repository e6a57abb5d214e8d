/*
	動作確認に使う。普段は非アクティブ。アクティブにしてから使う。
*/
using UnityEngine;

public class TestMatSetMatrix : MonoBehaviour
{
	public Texture	m_texture = null;

	public float	m_fRotX = 0.0f;
	public float	m_fRotY = 0.0f;
	public float	m_fRotateSpeed = 30.0f;
	public Vector4	m_trans = Vector4.one;
	public Vector4	m_scale = Vector4.one;

	// Use this for initialization
	void Start()
	{
		// Builds a fixed-function shader at runtime. Its texture stage is transformed by the
		// _Rotation matrix property, and the texture is multiplied by the lit colour and doubled.
		Material	material = new Material(
			@"Shader ""Rotating Texture"" {"
			+ @"Properties { _MainTex (""Base"", 2D) = ""white"" {} }"
			+ @"SubShader {"
			+ @"    Pass {"
			+ @"        Material { Diffuse (1,1,1,0) Ambient (1,1,1,0) }"
			+ @"        Lighting On"
			+ @"        SetTexture [_MainTex] {"
			+ @"            matrix [_Rotation]"
			+ @"            combine texture * primary double, texture"
			+ @"        }"
			+ @"    }"
			+ @"}}"
		);

		material.mainTexture = m_texture;
		renderer.material = material;
	}

	// Update is called once per frame
	void Update()
	{
		// Only the Z angle changes with time, at m_fRotateSpeed degrees per second. At 30, the
		// texture turns once every 12 seconds.
		Quaternion rot = Quaternion.Euler( m_fRotX, m_fRotY, Time.time * m_fRotateSpeed );
		// The translation takes the x, y and z of m_trans, and the scale is fixed at one.
		Matrix4x4 mtx = Matrix4x4.TRS( m_trans, rot, Vector3.one );
		renderer.material.SetMatrix( "_Rotation", mtx );
	}
}
