using UnityEngine;
 
public class MessageTest : MonoBehaviour {

	
	// Update is called once per frame
	void Update () {
	
	}

	// Use this for initialization
	void Start () {
	
	}

	//パラメータ付きのメッセージ受信
	void MessTest(BossAttackInfo _info) {
		Debug.Log("Damage:" + _info.Damage);
		if (_info.EffectPrefab != null) 
		{
			Debug.Log("Effect:"+ _info.EffectPrefab.ToString());
			// The effect spawns at the hit position with no rotation and no parent.
			Instantiate(_info.EffectPrefab, 
						_info.HitPos, 
						Quaternion.identity);
		}
	}

	void MessTest(int _dam) {
		Debug.Log("Damage:" + _dam);
	}
}
