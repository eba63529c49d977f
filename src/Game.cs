/// <summary>
/// 游戏场景的主要类
/// </summary>
using LitJson;
using MobileEngine.Patterns;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one level: Awake works out the chosen level and looks up its help button ids, and it marks
/// the run as a boss fight when SelectLevel.taskIds holds a boss task. Start resets state, then
/// reads the scene, ornament and prop layouts from JSON, then spawns the car. Pieces inside the
/// start range are created at once, and the rest wait in the info lists. In a normal run,
/// FixedUpdate measures against the camera's z to put pieces that are left behind into name-keyed
/// pools, and it spawns queued pieces from those pools once they come into range. In a boss fight
/// it cycles a fixed ring of scenes instead, and on the rainbow it only hit-checks rainbow items,
/// while pause, resume, failed and revive switch the component and the shared static flags.
/// </summary>
public class Game : MonoBehaviour
{
	/// <summary>
	/// Active scenes in a normal run; FixedUpdate removes each one that falls behind and pools it.
	/// </summary>
	[HideInInspector]
	public List<Scene> scenes = new List<Scene>();
	[HideInInspector]
	public List<Transform> ornaments = new List<Transform>();
	[HideInInspector]
	public List<Item> items = new List<Item>();
	/// <summary>
	/// Scene layout entries not yet spawned; FixedUpdate removes each entry once its z comes within
	/// range.
	/// </summary>
	[HideInInspector]
	public List<BaseInfo> sceneInfo = new List<BaseInfo>();
	[HideInInspector]
	public List<OrnamentInfo> ornamentInfo = new List<OrnamentInfo>();
	[HideInInspector]
	public List<ItemInfo> propInfo = new List<ItemInfo>();
	
    /// <summary>
    /// Boss scenes created at load, sorted by z from front to back, so index 0 is furthest ahead
    /// and the last entry is the rearmost.
    /// </summary>
    [HideInInspector]
    public List<Scene> bossScenes = new List<Scene>();
    /// <summary>
    /// Paired index by index with bossScenes; when the ring cycles, each ornament moves with the
    /// scene at the same index, so this list needs at least as many entries.
    /// </summary>
    [HideInInspector]
    public List<Transform> bossOrnaments = new List<Transform>();
	
	/// <summary>
	/// pause saves and zeroes the animation speed of each item here, and resume restores the speeds
	/// by list position.
	/// </summary>
	[HideInInspector]
	public List<Item> hasAnimItems = new List<Item>();
	/// <summary>
	/// Cleared only by a full init, not by a revive.
	/// </summary>
	[HideInInspector]
	public List<int> switchItemsId = new List<int>();

	public static Game instance;
	public static bool camUped = false;					//相机是否上移过

    public static bool camComplete = true;              //相机是否完成了移动
	public static float endSceneZ = 0.0f;				//终点位置
	public static float endSceneHalf = 0.0f;			//终点的一半长
    /// <summary>
    /// -1 means unset; the first ordinary scene prefab loaded sets it, and since the field is
    /// static, later levels keep that first value.
    /// </summary>
    public static float sceneHalfW = -1.0f;             //场景一半宽
    public static float sceneHalfLen = -1.0f;           //场景一半长
	/// <summary>
	/// Set per level in init; initScenes also adds it to the start spawn range.
	/// </summary>
	public static float carSpeed = 0f;                  //汽车前进速度
    /// <summary>
    /// While true, FixedUpdate does nothing; the rainbow transitions set it during their white
    /// flash.
    /// </summary>
    public static bool bossCamChanging = false;         //boss地图阶段相机是否在改变位置

	public static Transform mainCamTrans;				//相机
	public static Camera mainCam;						//相机本身
	/// <summary>
	/// Its z is the front edge for spawning and the reference point for the start range.
	/// </summary>
	[HideInInspector]
	public Transform camBg;								//层级标签为Bg的节点，主要用于得到摄影机的前往距离

	public UISprite gameMask;							//黑色的遮罩
	[HideInInspector]
	public bool superRevive = false;					//是否超级复活
	public static List<int> helpIds;					//要高亮显示的控制按钮id
	public Transform rainbowPrefab;						//彩虹桥boss的场景

	/// <summary>
	/// Set by rotateScenes, which also uses it to ignore repeated calls.
	/// </summary>
	private bool rotateScene = false;
	private float rotateAngle = 0f;
	/// <summary>
	/// Taken from the first full init and restored on every init, revives included.
	/// </summary>
	private float camOriginY;
	/// <summary>
	/// y of the last ornament created during initScenes.
	/// </summary>
	private float ornamentY;
	/// <summary>
	/// Prefab caches keyed by layout name; each prefab is loaded once per level.
	/// </summary>
	private Dictionary<string, Transform> sceneRes = new Dictionary<string, Transform>();
	private Dictionary<string, Transform> ornamentRes = new Dictionary<string, Transform>();
	private Dictionary<string, Transform> propRes = new Dictionary<string, Transform>();
	/// <summary>
	/// Pools keyed by GameObject name; new instances are given their layout name, so these keys
	/// match the layout names.
	/// </summary>
	private Dictionary<string, List<Scene>> scenePool = new Dictionary<string, List<Scene>>();
	private Dictionary<string, List<Transform>> ornamentPool = new Dictionary<string, List<Transform>>();
	private Dictionary<string, List<Item>> itemPool = new Dictionary<string, List<Item>>();
	private Vector3 camOriginAngle = Vector3.zero;

    private string curBossSceneName = string.Empty;
    private string curBossOrnaName = string.Empty;

    /// <summary>
    /// Names of the ordinary scene prefabs, each added when its prefab is first loaded.
    /// </summary>
    private List<string> bossSceneNames = new List<string>();
    private List<string> bossOrnaNames = new List<string>();

	/// <summary>
	/// Created on the first rainbow, reused on later ones, and destroyed when the rainbow ends.
	/// </summary>
	private Transform rainbowScene;						//彩虹桥
	private List<Item> rainbowItems = new List<Item>();

    /// <summary>
    /// Props of a boss fight; they are deactivated when hit but not pooled.
    /// </summary>
    private List<Item> bossProps = new List<Item>();
    private List<float> animItemsSpeed = new List<float>();

	public bool test;//if test fight boss
	public int bigLevel;
	public int subLevel;

	public bool fightingBoss;
	public bool clearData;
	void Awake()
	{
		// Local data is wiped only when both test flags are set, and this must come before Init.
		if(test&&clearData)
		{
			LocalDB.Clear();
		}
		LocalDB.Init();
		Application.targetFrameRate = Global.FRAME_RATE;
		// In test mode the level name is built from the inspector fields in the form big_sub.
		if (test)
		{
			LevelItem.clickedItemName = bigLevel + "_" + subLevel;
		}

		// The name must look like "2_3", giving big level 2 and sub level 3; any other number of
		// parts leaves SelectLevel unchanged, and parts that are not numbers make int.Parse throw.
		string[] subNames = LevelItem.clickedItemName.Split('_');
		if (subNames.Length == 2)
		{
			int bigL = int.Parse(subNames[0]);
			int subL = int.Parse(subNames[1]);
			if (SelectLevel.curBigLevel != bigL)
			{
				SelectLevel.curBigLevel = bigL;
			}
			if (SelectLevel.curSubLevel != subL)
			{
				SelectLevel.curSubLevel = subL;
			}

		}

		List<JsonData> helps = JsonMapper.ToObject<List<JsonData>>((Resources.Load("Data/Help") as TextAsset).text);
		// Index is big*10+sub, e.g. big 1 and sub 3 give 13; the entry at that index must hold the
		// key "1_3".
		int helpIdx = SelectLevel.curBigLevel * 2 * 5 + SelectLevel.curSubLevel;
		helpIds = JsonMapper.ToObject<List<int>>((helps[helpIdx][SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel]).ToJson());
		// Cleared before the scan, so a level with no boss task is a normal run.
		PlayerCar.fightingBoss = false;
		//根据当前进入关卡的ID判断是否要挑战Boss
		int taskId = 0;
		// Scanning stops at the first task id of Boss1, Boss2, Boss3 or Boss4; any one of them marks
		// this level as a boss fight.
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; i--)
		{

			taskId = SelectLevel.taskIds[i];
			if (taskId == (int)Global.TaskType.Boss1 || taskId == (int)Global.TaskType.Boss2 || taskId == (int)Global.TaskType.Boss3 || taskId == (int)Global.TaskType.Boss4)
			{
				PlayerCar.fightingBoss = true;
				break;
			}
		}
		// In test mode the inspector value wins over the scan.
		if (test)
		{
			PlayerCar.fightingBoss = fightingBoss;
		}
		this.enabled = true;

	}
	void Start()
	{
		// init must come first: it sets mainCamTrans, camBg and carSpeed, which initScenes reads.
		init();
		initScenes();
		createCar();
	}
	void FixedUpdate()
	{
		// Nothing streams until the car is ready or while a boss camera move runs.
		if (!PlayerCar.isReady || bossCamChanging)
		{
			return;
		}

		float camZ = mainCamTrans.position.z;
		int i = 0;
		// On the rainbow only its items are hit-checked; those hit leave the list without being
		// deactivated or pooled, and the normal streaming is skipped.
		if (PlayerCar.rainbowState)
		{
			i = rainbowItems.Count - 1;
			for (; i >= 0; i--)
			{

				if (rainbowItems[i].checkHit(camZ))
				{
					rainbowItems.RemoveAt(i);
					continue;
				}
			}
			return;
		}
		// Example with camZ 100, sceneHalfLen 20 and bgCamZ 300: scenes below z 80 and ornaments
		// below z 60 are removed, while scenes below z 320 and ornaments below z 340 are spawned.
		float bgCamZ = camBg.position.z;
		List<Scene> sceneList = null;
		Scene scene = null;
		//当然边界 场景消失
		float cplSceneBack = camZ - sceneHalfLen;
		//当然边界 场景出现
		float cplSceneFront = bgCamZ + sceneHalfLen;
		//当然边界 装饰物消失
		float cplOrnamentBack = camZ - sceneHalfLen * 2f;
		//当然边界 装饰物出现
		float cplOrnamentFront = bgCamZ + sceneHalfLen * 2f;
		Item prop = null;

        if (PlayerCar.fightingBoss)
        {
            int count = bossScenes.Count;
            // While the car is shown, the back edge is measured from camBg rather than the camera.
            if (PlayerCar.showCar)
            {
                cplSceneBack = camBg.position.z - sceneHalfLen;
            }
            // Cycles the ring once the rearmost scene is behind. With z 200, 160, 120 and half
            // length 20, the rear scene moves to 200+39=239, giving 239, 200, 160. The step is
            // twice the half length minus 1, so pieces overlap by one unit, and bossScenes must
            // not be empty.
            if (bossScenes[count - 1].transform.position.z < cplSceneBack)
            {
                Scene tempS = null;
                Transform tempO = null;
                Transform prevO = null;
                Vector3 sPos = Vector3.zero;
                // Each later slot takes the old occupant of the slot before it, carried in scene
                // and prevO, which shifts both lists back by one.
                for (i = 0; i < count; i++)
                {
                    if (i == 0)
                    {
                        scene = bossScenes[0];
                        bossScenes[0] = bossScenes[count - 1];         //第一个场景跟最后一个场景地图数组交换

                        sPos = scene.transform.position;
                        sPos.z += sceneHalfLen * 2 - 1;
                        bossScenes[0].transform.position = sPos;        //然后把最后一个场景放在第一个快边界那里

                        // The ornament takes the same full position as its scene, x and y
                        // included.
                        prevO = bossOrnaments[0];
                        bossOrnaments[0] = bossOrnaments[count - 1];
                        bossOrnaments[0].position = sPos;
                    }
                    else
                    {
                        tempS = bossScenes[i];          //地图依次向后推
                        bossScenes[i] = scene;
                        scene = tempS;
            
                        tempO = bossOrnaments[i];
                        bossOrnaments[i] = prevO;
                        prevO = tempO;                  //把倒数第一个放在第一个，然后其他向后推一个位置
                    }
                }
            }
            prop = null;
            // Walked backward so RemoveAt does not skip entries.
            for (i = bossProps.Count - 1; i >= 0; i--)
            {
                prop = bossProps[i];
                if (prop.checkHit(camZ))
                {
                    bossProps.RemoveAt(i);
                    prop.gameObject.SetActive(false);
                    continue;
                }
            }
			// A boss fight never reaches the pooling and spawning below.
			return;
        }

		// Walked backward so that removing an entry leaves the unvisited indices valid.
		for (i = scenes.Count - 1; i >= 0; i--)
		{
			scene = scenes[i];
			if (scene.transform.position.z < cplSceneBack)
			{
				scenes.RemoveAt(i);
				scene.gameObject.SetActive(false);
				if (scenePool.ContainsKey(scene.name))
				{
					scenePool[scene.name].Add(scene);
				}
				else
				{
					sceneList = new List<Scene>();
					sceneList.Add(scene);
					scenePool.Add(scene.name, sceneList);
				}
			}

		}
        Transform ornament = null;
		List<Transform> ornaList = null;
		// Ornaments use twice the scene margin at both edges.
		for (i = ornaments.Count - 1; i >= 0; i--)
		{
			ornament = ornaments[i];
			if (ornament.position.z < cplOrnamentBack)
			{
				ornaments.RemoveAt(i);
				ornament.gameObject.SetActive(false);
				if (ornamentPool.ContainsKey(ornament.name))
				{
					ornamentPool[ornament.name].Add(ornament);
				}
				else
				{
					ornaList = new List<Transform>();
					ornaList.Add(ornament);
					ornamentPool.Add(ornament.name, ornaList);
				}
			}
		}
		List<Item> itemList = null;
		// Item.checkHit decides the removal, not a fixed edge; removed items are pooled by name.
		for (i = items.Count - 1; i >= 0; i--)
		{
			prop = items[i];
			if (prop.checkHit(camZ))
			{
				items.RemoveAt(i);
				prop.gameObject.SetActive(false);
				if (itemPool.ContainsKey(prop.name))
				{
					itemPool[prop.name].Add(prop);
				}
				else
				{
					itemList = new List<Item>();
					itemList.Add(prop);
					itemPool.Add(prop.name, itemList);
				}
				continue;
			}
		}

		BaseInfo info = null;
		Vector3 pos = Vector3.zero;
		//当视线范围内有场景出现
		for (i = sceneInfo.Count - 1; i >= 0; i--)
		{
			info = sceneInfo[i];
			if (info.z < cplSceneFront)
			{
				sceneInfo.RemoveAt(i);

				// Reuse takes the last pooled object first; reset is called only on a reused
				// scene.
				if (scenePool.ContainsKey(info.name) && scenePool[info.name].Count > 0)
				{
					sceneList = scenePool[info.name];
					scene = sceneList[sceneList.Count - 1];
					scene.gameObject.SetActive(true);
					scenes.Add(scene);
					sceneList.RemoveAt(sceneList.Count - 1);
					scene.reset();
				}
				else
				{
					// The name is set so that the instance is pooled under its layout name later.
					scene = (Instantiate(sceneRes[info.name]) as Transform).GetComponent<Scene>();
					scene.name = info.name;
					scenes.Add(scene);
				}

				pos.x = info.x;
				pos.y = info.y;
				pos.z = info.z;

				scene.transform.position = pos;
				// Pooled objects keep their last transform, so both position and rotation are set
				// again.
				scene.transform.eulerAngles = Vector3.zero;
			}
		}

		Vector3 angle = Vector3.zero;

		OrnamentInfo ornaInfo = null;
		for (i = this.ornamentInfo.Count - 1; i >= 0; i--)
		{
			ornaInfo = this.ornamentInfo[i];
			if (ornaInfo.z < cplOrnamentFront)
			{
				this.ornamentInfo.RemoveAt(i);

				if (ornamentPool.ContainsKey(ornaInfo.name) && ornamentPool[ornaInfo.name].Count > 0)
				{
					ornaList = ornamentPool[ornaInfo.name];
					ornament = ornaList[ornaList.Count - 1];
					ornament.gameObject.SetActive(true);
					ornaments.Add(ornament);
					ornaList.RemoveAt(ornaList.Count - 1);
				}
				else
				{
					ornament = Instantiate(ornamentRes[ornaInfo.name]) as Transform;
					ornament.name = ornaInfo.name;
					ornaments.Add(ornament);
				}

				pos.x = ornaInfo.x;
				pos.y = ornaInfo.y;
				pos.z = ornaInfo.z;
				ornament.position = pos;

				angle.x = ornaInfo.aX;
				angle.y = ornaInfo.aY;
				angle.z = ornaInfo.aZ;
				ornament.eulerAngles = angle;
			}
		}

		ItemInfo itemInfo = null;
		// Props spawn once their z passes bgCamZ itself, with no half-length margin.
		for (i = propInfo.Count - 1; i >= 0; i--)
		{
			itemInfo = propInfo[i];
			if (itemInfo.z < bgCamZ)
			{
				propInfo.RemoveAt(i);

				if (itemPool.ContainsKey(itemInfo.name) && itemPool[itemInfo.name].Count > 0)
				{
					itemList = itemPool[itemInfo.name];
					prop = itemList[itemList.Count - 1];
					items.Add(prop);
					itemList.RemoveAt(itemList.Count - 1);
				}
				else
				{

					prop = (Instantiate(propRes[itemInfo.name]) as Transform).GetComponent<Item>();
					prop.name = itemInfo.name;
					items.Add(prop);
				}
				// Applies the id, trigger distance, position, rotation and scale from the layout.
				prop.reset(itemInfo.id, itemInfo.triDis, itemInfo.x, itemInfo.y, itemInfo.z, itemInfo.aX, itemInfo.aY, itemInfo.aZ, itemInfo.sX, itemInfo.sY, itemInfo.sZ);
			}
		}
	}
	/// <summary>
	/// The first call must be a full one: on a revive, the camera references and the saved angle
	/// and height come from that earlier call.
	/// </summary>
	public void init( bool isRevive = false)
	{

		if (!isRevive)
		{
			Global.distance = 0f;
			Global.score = 0f;
			instance = this;
			mainCamTrans = transform;
            // The camera object must have the children "Body" and "Body/Bg".
            mainCam = mainCamTrans.Find("Body").GetComponent<Camera>();
			camBg = mainCamTrans.Find("Body/Bg");
			camOriginAngle = mainCamTrans.eulerAngles;
			camOriginY = mainCamTrans.position.y;
			switchItemsId.Clear();
			hasAnimItems.Clear();
			this.enabled = true;
		}
        BossItem.bossDie = false;
		// The mask is reset to black and hidden, because the rainbow and revive code change its
		// color and visibility.
		gameMask.color = Color.black;

		gameMask.gameObject.SetActive(false);
        bossCamChanging = false;
		camUped = false;
        camComplete = true;
		rotateScene = false;
		rotateAngle = 0f;
		mainCamTrans.eulerAngles = camOriginAngle;

		Vector3 camPos = mainCamTrans.position;
		camPos.y = camOriginY;
		mainCamTrans.position = camPos;

		// Same big*10+sub index as in Awake, e.g. big 2 and sub 4 give 24, into the per-level
		// sugar and speed tables.
		int idx = SelectLevel.curBigLevel * 2 * 5 + SelectLevel.curSubLevel;
		int count = 0;
		count = Global.LEVEL_SUGAR_COUNT[idx];
		carSpeed = Global.LEVEL_CAR_SPEED[idx];//每关卡进度速度设置
		GameUI.instance.reset(count, isRevive);

		Bullet.lvStart();
	}
	/// <summary>
	/// Reads Scene, Ornament and Props JSON files named after the level; a file that is missing
	/// skips its part. Each entry is either created now or queued for FixedUpdate.
	/// </summary>
	private void initScenes()
	{
		scenes.Clear();
		ornaments.Clear();
		items.Clear();

		string lvNames = LevelItem.clickedItemName;

        List<JsonData> datas = null;
        TextAsset tAsset = null;

        Transform trans = null;
        JsonData data = null;
        int count = 0;
        int i = 0;

        float x, y, z;
        string transName = null;
        Vector3 pos = Vector3.zero;

		// Example with bg z 50 and carSpeed 10: a normal run creates everything below 60, and a
		// boss fight everything below (60+10)*2 = 140.
		float cplSceneZ = camBg.position.z + carSpeed;

		if (PlayerCar.fightingBoss)
		{
            cplSceneZ = (cplSceneZ + carSpeed) * 2;
		}

		// Scene and ornament prefabs come from the folder of the big level.
		string resLoadPath = Global.LEVEL_PATH[SelectLevel.curBigLevel];

        if ((tAsset = Resources.Load("Data/Scene/Scene" + lvNames) as TextAsset) != null)
        {
            datas = JsonMapper.ToObject<List<JsonData>>(tAsset.text);

            count = datas.Count;
			bool isStartEndScene = false;
            for (; i < count; i++)
            {
				isStartEndScene = false;
                data = datas[i];
                transName = (string)data["name"];
                x = (float)(double)data["x"];
                y = (float)(double)data["y"];
                z = (float)(double)data["z"];

                if (!sceneRes.ContainsKey(transName))
                {
					// Start and End are loaded like the other scenes but are kept out of the boss
					// ring and out of sceneHalfLen; End also records endSceneZ and endSceneHalf.
					if (transName.Equals("Start"))
					{
						isStartEndScene = true;
						sceneRes.Add(transName, (Resources.Load(resLoadPath + transName) as GameObject).transform);
					}
					else if (transName.Equals("End"))
					{
						isStartEndScene = true;
						Transform rs = (Resources.Load(resLoadPath + transName) as GameObject).transform;
						Scene s = rs.GetComponent<Scene>();

						endSceneZ = z;
						endSceneHalf = s.HalfLength;

						sceneRes.Add(transName, rs);
					} 
					else
					{
                        bossSceneNames.Add(transName);
						sceneRes.Add(transName, (Resources.Load(resLoadPath + transName) as GameObject).transform);
                        // Only the first ordinary scene prefab sets the shared half sizes.
                        if (sceneHalfLen < 0f)
                        {
                            Scene firstPiece = sceneRes[transName].GetComponent<Scene>();
                            sceneHalfLen = firstPiece.HalfLength;
                            sceneHalfW = firstPiece.boundWidth*0.5f;
                        }
					}
                }

                if (z < cplSceneZ)
                {
                    trans = Instantiate(sceneRes[transName]) as Transform;
                    pos.x = x;
                    pos.y = y;
                    pos.z = z;
                    trans.position = pos;
                    trans.name = transName;
                   

					// In a boss fight, Start and End are created here but kept in neither list.
					if(PlayerCar.fightingBoss)
					{
						if(!isStartEndScene)
						{
							bossScenes.Add(trans.GetComponent<Scene>());
						}
					}
					else
					{
						scenes.Add(trans.GetComponent<Scene>());
					}
                }
                else
                {
                    sceneInfo.Add(new BaseInfo(transName, x, y, z));    //先添加到数组里，等到相机跟场景距离到了一定位置之后才添加到场景中
                }

            }
        }



		float aX = 0f, aY = 0f, aZ = 0f;
		if ((tAsset = Resources.Load("Data/Ornament/Ornament" + lvNames) as TextAsset) != null)
		{
			datas = JsonMapper.ToObject<List<JsonData>>(tAsset.text);

			i = 0;
			count = datas.Count;
			Vector3 angle = Vector3.zero;
			for (; i < count; i++)
			{
				data = datas[i];
				transName = (string)data["name"];
				x = (float)(double)data["x"];
				y = (float)(double)data["y"];
				z = (float)(double)data["z"];

				aX = (float)(double)data["aX"];
				aY = (float)(double)data["aY"];
				aZ = (float)(double)data["aZ"];

				if (!ornamentRes.ContainsKey(transName))
				{
                    // Each new ornament name is recorded once, as it is first loaded.
                    bossOrnaNames.Add(transName);
					ornamentRes.Add(transName, (Resources.Load(resLoadPath + "Ornament/" + transName) as GameObject).transform);
				}

				if (z < cplSceneZ)
				{
					trans = Instantiate(ornamentRes[transName]) as Transform;

					pos.x = x;
					pos.y = y;
					pos.z = z;
					trans.position = pos;

					angle.x = aX;
					angle.y = aY;
					angle.z = aZ;
					
					trans.eulerAngles = angle;
					trans.name = transName;
					ornamentY = y;
					if (PlayerCar.fightingBoss)
					{
                        bossOrnaments.Add(trans);
					}
					else
					{
						ornaments.Add(trans);
					}
				}
				else
				{
					ornamentInfo.Add(new OrnamentInfo(transName, x, y, z, aX,aY, aZ));
				}
			}
		}


		float triDis;
		float sX,sY, sZ;

		// Props load from the shared "Props/" folder, not from the folder of the level.
		if ((tAsset = Resources.Load("Data/Prop/Props" + lvNames) as TextAsset) != null)
		{
			datas = JsonMapper.ToObject<List<JsonData>>(tAsset.text);

			i = 0;
			count = datas.Count;
			Item item = null;
			int id;
			// Any exception stops reading the rest of the props and logs the name of the entry
			// that failed.
			try
			{
				for (; i < count; i++)
				{
					data = datas[i];
					transName = (string)data["name"];
					id = (int)data["id"];
					triDis = (float)(double)data["triDis"];
					x = (float)(double)data["x"];
					y = (float)(double)data["y"];
					z = (float)(double)data["z"];

					aX = (float)(double)data["aX"];
					aY = (float)(double)data["aY"];
					aZ = (float)(double)data["aZ"];

					sX = (float)(double)data["sX"];
					sY = (float)(double)data["sY"];
					sZ = (float)(double)data["sZ"];

					if (!propRes.ContainsKey(transName))
					{
						propRes.Add(transName, (Resources.Load("Props/" + transName) as GameObject).transform);
					}
					if (z < cplSceneZ)
					{
						trans = Instantiate(propRes[transName]) as Transform;
                        trans.name = transName;
						 item = trans.GetComponent<Item>();
						item.reset(id, triDis, x, y, z, aX, aY, aZ, sX,sY,sZ);
						if (PlayerCar.fightingBoss)
						{
							bossProps.Add(item);
						}
						else
						{
							items.Add(item);
						}
					}
					else
					{
						propInfo.Add(new ItemInfo(transName, id, triDis, x, y, z, aX, aY, aZ, sX, sY, sZ));
					}
				}
			}
			catch (System.Exception)
			{
				Debug.LogError("catched, transName: "+transName);
			}

		}

		if (PlayerCar.fightingBoss)
		{
			// The rearmost scene must be last before FixedUpdate starts cycling the ring.
			sortBossScenes();
		}
	}
	private void createCar()
	{
		// Clamped to 0..TOTAL_CAR-1, e.g. -1 becomes 0.
		int selectedCarIdx = LocalDB.curCarIdx;
		if (selectedCarIdx < 0)
		{
			selectedCarIdx = 0;
		}
		else if (selectedCarIdx >= Global.TOTAL_CAR)
		{
			selectedCarIdx = Global.TOTAL_CAR - 1;
		}
		(Instantiate(Resources.Load("Cars/Car" + selectedCarIdx)) as GameObject).GetComponent<PlayerCar>();

	}
    public void pause(bool upCamera = true)//暂停游戏
    {

		// Disabling the component stops FixedUpdate.
		this.enabled=false;

		PlayerCar.paused=true;
		GameUI.paused=true;
        camComplete = true;
		camUped = true;
        animItemsSpeed.Clear();
        Animation anim = null;
        // Speeds are saved in list order, and each item needs defAnim with a clip.
        for (int len = hasAnimItems.Count, i = 0; i < len; i++)
        {
            anim = hasAnimItems[i].defAnim;
            animItemsSpeed.Add(anim[anim.clip.name].speed);
            anim[anim.clip.name].speed = 0f;
        }
	}
    public void resume(bool downCamera = true)//从暂停状态回复到可操作状态
    {
		PlayerCar.paused=false;
		GameUI.paused=false;
		this.enabled=true;
        camUped = false;
        camComplete = true;

        Animation anim=null;
        int animItemCount = hasAnimItems.Count;
        int savedSpeedCount = animItemsSpeed.Count;
        // Only indices that have a saved speed are restored; items added after the pause keep
        // their current speed.
        for (int i = 0; i < animItemCount; i++)
        {
            if (savedSpeedCount > i)
            {
                anim = hasAnimItems[i].defAnim;
                anim[anim.clip.name].speed = animItemsSpeed[i];
            }

        }


	}

    /**游戏失败回调 */
    public void failed(bool showFailed,bool upCamera = true)
    {
		//取消汽车移动动画音效
		AudioPlayer.instance.stopSound((int)Global.GameSound.SnowBallRun);//停止音效
        // When showing the dialog, streaming and the car stop and the failed billing map is
        // requested; upCamera also kills the camera's tweens. Otherwise the car is sent to its
        // death handling.
        if (showFailed)       //判断是否显示 失败对话框
        {
            if (upCamera)
            {
                camUped = false;
                Go.killAllTweensWithTarget(mainCamTrans);
            }
            else
            {
                camUped = true;
            }
            this.enabled = false;
            PlayerCar.instance.enabled = false;
            Facade.Instance.DoBilling(MapIdForBilling.failed);

        }
        else      //不显示对话框
        {
            this.enabled = false;
            PlayerCar.instance.readyDie();
        }

	}
	public void recycleItem(Item item, bool force = false)
	{
		// force pools an item that is not in items, such as one from getItem with normal false;
		// the Contains check keeps the item from entering its pool twice.
		if (force || items.Remove(item))
		{
			item.gameObject.SetActive(false);
			if (itemPool.ContainsKey(item.name))
			{
				if (!itemPool[item.name].Contains(item))
					itemPool[item.name].Add(item);
			}
			else
			{
				List<Item> list = new List<Item>();
				list.Add(item);
				itemPool.Add(item.name, list);
			}
		}
		// Runs in every case, so the item leaves pause/resume speed handling.
		hasAnimItems.Remove(item);
	}

	public void rotateScenes()
	{
		// A repeated call while rotating changes nothing.
		if (rotateScene)
			return;
		rotateScene = true;
		rotateAngle = 0f;
	}
	public void revive(bool super)//复活是否是超级复活
	{
		superRevive = super;
		// The camera's target keeps its z, with x 0 and y 20; the rotation target is (18, 0, 0).
		Vector3 pos = Vector3.zero;
		pos = mainCamTrans.position;
		pos.x = 0;
		pos.y = 20f;
        // Without a mask, the tweens take 0.5s, and when the rotation ends the game reinitialises
        // as a revive and re-enables streaming.
        if (gameMask == null)
        {
            PlayerCar.instance.readyRevive();
            mainCamTrans.positionTo(0.5f, pos);
            pos = Vector3.zero;
            pos.x = 18f;
            pos.y = 0;
            mainCamTrans.rotationTo(0.5f, pos).setOnCompleteHandler((c) =>
            {
                init(true);
                PlayerCar.instance.init(true);
                if (super)
                {
                    PlayerCar.instance.useShield(true);
                }
                this.enabled = true;
            });

        }
        else
        {
            // Fades the mask to opaque over 1s, then starts the 1s camera tweens while the mask
            // fades to 0.1 over 0.9s; the reset runs at the end of that fade.
            gameMask.gameObject.SetActive(true);
            gameMask.alpha = 0f;
            Go.to(gameMask, 1f, new GoTweenConfig().floatProp("alpha", 1f)).setOnCompleteHandler((c) =>
            {
                gameMask.alpha = (1f);
                mainCamTrans.positionTo(1f, pos);
                pos = Vector3.zero;
                pos.x = 18f;
                pos.y = 0;
                mainCamTrans.rotationTo(1f, pos);
                PlayerCar.instance.readyRevive();
                Go.to(gameMask, 0.9f, new GoTweenConfig().floatProp("alpha", 0.1f)).setOnCompleteHandler((d) =>
                {
                    gameMask.gameObject.SetActive(false);
                    init(true);
                    PlayerCar.instance.init(true);
                    if (super)
                    {
                        PlayerCar.instance.useShield(true);
                    }
                    this.enabled = true;
                });
            });
        }

	}
	public float getOrnamentY()
	{
		return ornamentY;
	}

    /*挑战boss */
    public void readyFightBoss()
    {

    }

    /**Boss 被消灭*/
    public void bossDie()
    {
        // Tells the Facade that the level is complete.
        Facade.Instance.SendNotification(Notifications.GAME_COMPLETED);
    }
	public Item getItem(string itemName, bool normal = true)
	{
		Item item = null;
		// Takes the last pooled item first; with normal true it joins items, so FixedUpdate checks
		// and recycles it.
		if (itemPool.ContainsKey(itemName) && itemPool[itemName].Count > 0)
		{
			List<Item> itemList = itemPool[itemName];
			item = itemList[itemList.Count - 1];
			itemList.RemoveAt(itemList.Count - 1);
			if (normal)
				items.Add(item);
		}
		else
		{
			if (!propRes.ContainsKey(itemName))
			{
				propRes.Add(itemName, (Resources.Load("Props/" + itemName) as GameObject).transform);
			}
			item = (Instantiate(propRes[itemName]) as Transform).GetComponent<Item>();
			item.name = itemName;
		}
		return item;
	}
	public void shakeCam(Vector3 shakePos, float time = 0.2f)
	{
		// Running tweens on the camera body are killed first so that shakes do not stack.
		Go.killAllTweensWithTarget(mainCam.transform);
		Go.to(mainCam.transform, time, new GoTweenConfig().shake(shakePos, GoShakeType.Position, 1,true));
	}
    public void readyGetRainbow()
    {
        // The flag holds FixedUpdate back until the mask reaches full white.
        bossCamChanging = true;
        gameMask.color = Color.white;
        gameMask.gameObject.SetActive(true);
        gameMask.alpha = 0.6f;
		rainbowItems.Clear();
		if (rainbowScene == null)
		{
			rainbowScene = Instantiate(rainbowPrefab) as Transform;

		}
		Vector3 sPos = Global.VECTOR_ZERO;
		sPos.y = Global.RAINBOW_CAR_Y;
		rainbowScene.position = sPos;
		rainbowScene.gameObject.SetActive(true);
		// The rainbow prefab needs an "Items" child; only its children that have an Item are
		// tracked, each with its bounds reset.
		Transform itemsRoot = rainbowScene.Find("Items");
		int cnt = itemsRoot.childCount;

		Item item = null;
		for (int i = 0; i < cnt; i++)
		{
			item = itemsRoot.GetChild(i).GetComponent<Item>();
			if (item != null)
			{
				item.resetBounds();
				rainbowItems.Add(item);
			}
		}

        // Mask fades from 0.6 to 1 over 0.2s, then from 1 to 0.1 over 0.5s, and is hidden and set
        // black again.
        Go.to(gameMask, 0.2f, new GoTweenConfig().floatProp("alpha", 1f)).setOnCompleteHandler((c) =>
        {
            bossCamChanging = false;
            gameMask.alpha = 1f;
            Go.to(gameMask, 0.5f, new GoTweenConfig().floatProp("alpha", 0.1f)).setOnCompleteHandler((d) =>
            {
                gameMask.gameObject.SetActive(false);
                gameMask.color = Color.black;
            });
        });
    }
    public void readyOverRainbow()
    {
        bossCamChanging = true;
        gameMask.color = Color.white;
        gameMask.gameObject.SetActive(true);
        gameMask.alpha = 0.6f;
        Go.to(gameMask, 0.2f, new GoTweenConfig().floatProp("alpha", 1f)).setOnCompleteHandler((c) =>
        {
            bossCamChanging = false;
            gameMask.alpha = 1f;
			// Once destroyed, the rainbow scene compares equal to null, so the next rainbow
			// creates a new one.
			if (rainbowScene != null)
			{
				rainbowItems.Clear();
				Destroy(rainbowScene.gameObject);
			}
			PlayerCar.instance.flashCar(0);
            Go.to(gameMask, 0.5f, new GoTweenConfig().floatProp("alpha", 0.1f)).setOnCompleteHandler((d) =>
            {
                gameMask.gameObject.SetActive(false);
                gameMask.color = Color.black;
            });
        });
    }

    /// <summary>
    /// Bubble sorts both lists by z from front to back, e.g. 120, 200, 160 becomes 200, 160, 120.
    /// Each list is sorted on its own, so the pairs by index hold only when their z orders match.
    /// </summary>
    private void sortBossScenes()
    {
        Scene temp = null;
        for (int i = bossScenes.Count; i > 0; i--)
        {
            for (int j = bossScenes.Count - 1; j > 0; j--)
            {
                if (bossScenes[j].transform.position.z > bossScenes[j - 1].transform.position.z)
                {
                    temp = bossScenes[j];
                    bossScenes[j] = bossScenes[j - 1];
                    bossScenes[j - 1] = temp;
                }
            }
        }
        Transform t=null;
        for (int i = bossOrnaments.Count; i > 0; i--)
        {
            for (int j = bossOrnaments.Count - 1; j > 0; j--)
            {
                if (bossOrnaments[j].transform.position.z > bossOrnaments[j - 1].transform.position.z)
                {
                    t = bossOrnaments[j];
                    bossOrnaments[j] = bossOrnaments[j - 1];
                    bossOrnaments[j - 1] =t;
                }
            }
        }
    }


}
