/*
 * Builds a player's visible body by cloning a shared base model under a skeleton Animation and
 * enabling just the child parts that match the chosen sex and numbered part IDs. The CharacterData
 * overload turns item IDs into armor resource IDs and calls the explicit overload, which replaces
 * any previous clone. OnInit can later swap in another Animation. visible and PlayLobbyWaitMotion
 * act on whichever Animation is current, so Awake or OnInit must have set one.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの外見（アバター）
/// ベースモデルを複製して骨（Animation）の下に付け、性別・肌色・頭・顔・体・脚の番号で選んだパーツだけを表示する
/// ベースモデルのパーツは「性別_種類番号」(例 m_head001, f_skin001) という名前の子ノードになっている
/// </summary>
public sealed class PlayerAvatar : MonoBehaviour
{
	/// <summary>
	/// 肌色（1から）
	/// </summary>
	public enum SkinColor
	{
		WHITE = 1,
	}

	private const string PART_MALE		= "m_";
	private const string PART_FEMALE	= "f_";
	private const string PART_SKIN		= "skin";
	private const string PART_HEAD		= "head";
	private const string PART_FACE		= "face";
	private const string PART_BODY		= "body";
	private const string PART_LEG		= "leg";

	/// <summary>
	/// ロビー待機モーションの武器
	/// </summary>
	private const string LOBBY_WAIT_NAME_HEADER = "aslt";

	private Animation	m_attachAnimation;
	private GameObject	m_rootObject;
	private bool		m_visible = true;
	private bool		m_useLightProbes = true;

	/// <summary>
	/// 骨とモーションを持つAnimation
	/// </summary>
	public Animation attachAnimation
	{
		get	{ return m_attachAnimation; }
	}

	/// <summary>
	/// 作ったモデルのルート
	/// </summary>
	public GameObject rootObject
	{
		get	{ return m_rootObject; }
	}

	/// <summary>
	/// 表示するかどうか
	/// </summary>
	public bool visible
	{
		get	{ return m_visible; }
		set
		{
			m_visible = value;

			// Walks every renderer under the Animation's object, and that includes the clone that
			// Create parents there.
			foreach( Renderer render in m_attachAnimation.gameObject.GetComponentsInChildren<Renderer>() )
			{
				render.enabled = value;
			}
		}
	}

	void Awake()
	{
		m_attachAnimation = gameObject.GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// キャラクターデータの見た目でアバターを作る
	/// </summary>
	public void Create( Object _baseModel, CharacterData _data )
	{
		ItemParamCollection collection = ItemParamCollection.instance;

		// Head, body and leg are item IDs resolved to armor resource numbers, while face and skin
		// color are used directly as part numbers.
		int headID	= collection.GetParam( (ItemParam.ID)_data.avatarHead ).armorResourceID;
		int bodyID	= collection.GetParam( (ItemParam.ID)_data.avatarBody ).armorResourceID;
		int legID	= collection.GetParam( (ItemParam.ID)_data.avatarLeg ).armorResourceID;

		Create( _baseModel, _data.isMale, headID, _data.avatarFace, bodyID, legID, (SkinColor)_data.avatarSkinColor );
	}

	/// <summary>
	/// パーツを指定してアバターを作る
	/// </summary>
	public void Create( Object _baseModel, bool _isMale, int _headID, int _faceID, int _bodyID, int _legID, SkinColor _skinColor )
	{
		if( m_rootObject != null )
		{
			Destroy( m_rootObject );
		}

		m_rootObject = Instantiate( _baseModel ) as GameObject;
		m_rootObject.SetActiveRecursively( true );

		Transform root = m_rootObject.transform;
		// The clone is parented to the Animation's transform with a zero local pose, which puts
		// its renderers where the visible setter looks for them.
		root.parent			= m_attachAnimation.transform;
		root.localPosition	= Vector3.zero;
		root.localRotation	= Quaternion.identity;

		string sex = _isMale ? PART_MALE : PART_FEMALE;

		string[] kind	= { PART_SKIN, PART_HEAD, PART_FACE, PART_BODY, PART_LEG };
		int[] id		= { (int)_skinColor, _headID, _faceID, _bodyID, _legID };

		// Each direct child is checked against the five kinds in order. A child counts as a kind
		// if its name starts with m_ or f_ plus that kind, and it stays active only on an exact
		// name match. Example: a male with head 12 gives m_head012, so f_head012 and m_head001 are
		// hidden. Children that match no kind stay active from the earlier SetActiveRecursively.
		for( int i = 0, max = root.GetChildCount();i < max;++i )
		{
			Transform part = root.GetChild( i );

			for( int k = 0;k < kind.Length;++k )
			{
				bool male	= part.name.StartsWith( PART_MALE + kind[ k ] );
				bool female	= part.name.StartsWith( PART_FEMALE + kind[ k ] );

				if( male || female )
				{
					// D3 pads to at least three digits: 5 becomes 005, while 1234 stays 1234.
					part.gameObject.SetActiveRecursively( part.name == sex + kind[ k ] + id[ k ].ToString( "D3" ) );
					break;
				}
			}
		}

		// Reapplies the stored visibility so the freshly cloned renderers follow it.
		visible = m_visible;
	}

	/// <summary>
	/// アバターのAnimationがプレイヤーに付け替えられた時に呼ばれる
	/// </summary>
	/// <param name="_object">Animationを持つオブジェクト</param>
	public void OnInit( GameObject _object )
	{
		m_attachAnimation = _object.GetComponent<Animation>();

		// アバター自身もAnimationと一緒に消えるように下に付ける
		if( _object != gameObject )
		{
			transform.parent		= _object.transform;
			transform.localPosition	= Vector3.zero;
			transform.localRotation	= Quaternion.identity;
		}
	}

	/// <summary>
	/// ロビーの待機モーションを再生する
	/// </summary>
	public void PlayLobbyWaitMotion()
	{
		string name = PlayerAnimationControl.GetAnimationAllBodyName( PlayerAnimationControl.AnimationType.Idle, LOBBY_WAIT_NAME_HEADER );

		// The clip's state is set to loop before playing, so the idle motion repeats.
		m_attachAnimation[ name ].wrapMode = WrapMode.Loop;
		m_attachAnimation.Play( name );
	}

	/// <summary>
	/// ライトプローブを使うかどうか
	/// </summary>
	public void SetUseLightProbes( bool _use )
	{
		m_useLightProbes = _use;
	}
}
