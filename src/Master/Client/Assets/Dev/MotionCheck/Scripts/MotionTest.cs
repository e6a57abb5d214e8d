using UnityEngine;
using System.Collections.Generic;

public class MotionTest : MonoBehaviour
{
	public TestModelViewer m_modelViewer;
	public bool GUIDebug = true;

	public GameObject[] m_BossModelPrefab = new GameObject[4];
	private GameObject m_BossModel;
	private int modelSelect;
	private int selectCnt;
	private string[] selectStr;
	private List<string> m_MotionString = new List<string>();
	private int nowMotion;
	private int selectMotion;
	private int[] recordMotion = new int[5];
	private float speed = 1;
	private float target_dist = 200;
	private float MotionTime;
	private Animation m_animation;
	private bool chainPlay;
	private int chainNum;
	private bool allPlay;

	void Start()
	{
		selectCnt = m_BossModelPrefab.Length;
		selectStr = new string[selectCnt];
		for (int i=0; i<selectCnt; i++)
		{	selectStr[i] = m_BossModelPrefab[i].name;	}
		ModelInit();
	}

	void Update()
	{
		m_animation[m_MotionString[nowMotion]].speed = speed;
		m_modelViewer.target_dist = target_dist;
		if(!GUIDebug)
		{
			MotionTime += Time.deltaTime;
			if (MotionTime > 10 || (!m_animation.isPlaying && MotionTime >= 3))
			{
				MotionTime = 0;
				nowMotion = (nowMotion+1 + m_animation.GetClipCount()) % m_animation.GetClipCount();
				m_animation.CrossFade(m_MotionString[nowMotion]);
			}
			return;
		}
		if (allPlay)
		{
			MotionTime += Time.deltaTime;
			AnimationState state = m_animation[m_MotionString[nowMotion]];
			if (!m_animation.isPlaying ||
				(state.wrapMode == WrapMode.Loop && MotionTime > 3) ||
				(state.wrapMode == WrapMode.ClampForever && state.time >= state.length))
			{
				MotionTime = 0;
				selectMotion = (selectMotion+1 + m_animation.GetClipCount()) % m_animation.GetClipCount();
				if (selectMotion != 0)
				{
					nowMotion = selectMotion;
					m_animation.CrossFade(m_MotionString[nowMotion]);
				}
				else
				{	allPlay = false;	}
			}
			return;
		}
		if (chainPlay)
		{
			MotionTime += Time.deltaTime;
			AnimationState state = m_animation[m_MotionString[nowMotion]];
			if (!m_animation.isPlaying ||
				(state.wrapMode == WrapMode.Loop && MotionTime > 3) ||
				(state.wrapMode == WrapMode.ClampForever && state.time >= state.length))
			{
				MotionTime = 0;
				chainNum++;
				if (chainNum < recordMotion.Length)
				{
					nowMotion = recordMotion[chainNum];
					m_animation.CrossFade(m_MotionString[nowMotion]);
				}
				else
				{	chainPlay = false;	}
			}
		}
	}

#if DEBUG_ENABLE
	void OnGUI()
	{
		int _select = GUI.SelectionGrid(new Rect(0f, 10f, 300f, 40f), modelSelect, selectStr, selectCnt);
		if (_select != modelSelect)
		{
			modelSelect = _select;
			ModelInit();
			return;
		}

		GUI.Label(new Rect(0f, 50f, 200f, 25f), "Motion:" + m_MotionString[nowMotion]);
		GUI.Label(new Rect(200f, 50f, 210f, 25f), "Time " + m_animation[m_MotionString[nowMotion]].time.ToString("F10") + " / " + m_animation[m_MotionString[nowMotion]].length.ToString("F10"));
		GUI.Label(new Rect(415f, 50f, 200f, 25f), "Play:" + m_animation.isPlaying);

		target_dist = (int)GUI.HorizontalSlider(new Rect(250f, 75f, 100f, 40f), target_dist, 50, 400);
		GUI.Label(new Rect(350f, 75f, 100f, 40f), "dist:" + target_dist);

		if (GUIDebug)
		{
			if (GUI.Button(new Rect(0f, 75f, 50f, 40f), "<"))
			{	selectMotion = (selectMotion-1 + m_animation.GetClipCount()) % m_animation.GetClipCount();	}
			if (GUI.Button(new Rect(55f, 75f, 50f, 40f), ">"))
			{	selectMotion = (selectMotion+1 + m_animation.GetClipCount()) % m_animation.GetClipCount();	}
			selectMotion = (int)GUI.HorizontalSlider(new Rect(110f, 75f, 70f, 40f), selectMotion, 0f, m_animation.GetClipCount() - 1);
			GUI.Label(new Rect(110f, 85f, 500f, 25f), "(" + (selectMotion+1) + " / " + m_animation.GetClipCount() + "):" + m_MotionString[selectMotion]);

			if (GUI.Button(new Rect(0f, 120f, 50f, 40f), "Spd+"))
			{	speed = (speed + 0.1f > 5) ? speed : (speed + 0.1f);	}
			if (GUI.Button(new Rect(55f, 120f, 50f, 40f), "Spd-"))
			{	speed = (speed - 0.1f < 0) ? 0 : (speed - 0.1f);	}
			GUI.Label(new Rect(110f, 130f, 100f, 40f), "speed:" + speed);

			if (GUI.Button(new Rect(0f, 165f, 70f, 40f), "Play"))
			{
				Reset();
				nowMotion = selectMotion;
				m_animation.Play(m_MotionString[nowMotion]);
			}
			if (GUI.Button(new Rect(75f, 165f, 70f, 40f), "Rec Play"))
			{
				chainPlay = true;
				allPlay = false;
				chainNum = 0;
				nowMotion = recordMotion[chainNum];
				m_animation.CrossFade(m_MotionString[nowMotion]);
			}
			if (GUI.Button(new Rect(150f, 165f, 70f, 40f), "All Play"))
			{
				chainPlay = false;
				allPlay = true;
				selectMotion = nowMotion = 0;
				Debug.Log(m_MotionString[nowMotion]);
				m_animation.CrossFade(m_MotionString[nowMotion]);
			}
			if (GUI.Button(new Rect(225f, 165f, 70f, 40f), "Stop"))
			{
				Reset();
				m_animation.Stop();
			}


			for (int i=0; i<recordMotion.Length; i++)
			{
				if(GUI.Button(new Rect(0f, 215f + i * 40f, 50f, 40f), (i + 1).ToString()))
				{	recordMotion[i] = selectMotion;	}
				if (GUI.Button(new Rect(55f, 215f + i * 40f, 50f, 40f), "Play"))
				{
					Reset();
					nowMotion = recordMotion[i];
					m_animation.Play(m_MotionString[nowMotion]);
				}
			}
			for (int i = 0; i < recordMotion.Length; i++)
			{
				string str = "(" + (recordMotion[i]+1) + "):" + m_MotionString[recordMotion[i]];
				if (chainPlay)
				{
					if (i == chainNum)
					{	str = ">" + str + "<";	}
					else
					{	str = " " + str;	}
				}
				GUI.Label(new Rect(110f, 215f + i * 40f, 500f, 40f), str);
			}
		}
	}
#endif

	void ModelInit()
	{
		Destroy(m_BossModel);
		if (m_BossModelPrefab[modelSelect] != null)
		{
			m_BossModel = Instantiate(m_BossModelPrefab[modelSelect], Vector3.zero, Quaternion.identity) as GameObject;
			if (m_BossModel != null)
			{	AttachObject.SetParent(m_BossModel.transform, transform);	}
		}
		if (m_BossModel != null)
		{
			m_animation = m_BossModel.GetComponent<Animation>();
			m_MotionString.Clear();
			foreach (AnimationState state in m_animation)
			{	m_MotionString.Add(state.name);	}
			m_animation.Stop();
		}
		Init();
	}

	void Init()
	{
		nowMotion = selectMotion = 0;
		for (int i = 0; i < recordMotion.Length; i++)
		{	recordMotion[i] = 0;	}
		Reset();
	}
	void Reset()
	{
		MotionTime = 0;
		chainPlay = false;
		chainNum = 0;
		allPlay = false;
	}
}
