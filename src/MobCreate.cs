/*
 * Instantiates one wave of mobs from setup info, spreading their yaw across WideY around _initY
 * and handing each new object to the callback.
 */
using UnityEngine;

public sealed class MobCreate
{
	public delegate void InitProc(GameObject _game_obj);

	public static void Create(MobSetupInfo _info, float _initY, Vector3 _pos, InitProc _proc)
	{
        float init = _initY;

        // 同時生成数が無効の場合は強制で1つ生成する
        int create_cnt = (_info.CreateCnt <= 0 ? 1 : _info.CreateCnt);

        for (int index = 0; index < create_cnt; index++)
        {
            if(create_cnt > 1)
            {
                // Offsets run evenly from -WideY/2 to +WideY/2: WideY 60 with 3 mobs gives -30, 0,
                // +30. One mob keeps _initY, and a CreateCnt of zero or less still makes one.
                float ang = (_info.WideY / (float)(create_cnt - 1) * index);
                ang -= (_info.WideY / 2f);
                init = (_initY + ang);
            }
            
            // イカの初期位置に出現させる(角度を足して均等に広げる)
            Quaternion quat = Quaternion.AngleAxis(init, Vector3.up);
            GameObject temp = Object.Instantiate(_info.MobPrefab, _pos, quat) as GameObject;

            // コールバック呼び出し
            if (_proc != null)
            {
                _proc(temp);
            }
        }
	}
}
