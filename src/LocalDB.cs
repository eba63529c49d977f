/*
 * Keeps saved progress and settings in static fields that mirror Unity PlayerPrefs keys. Init
 * reads the stored keys into the fields on its first call; later calls only set the frame rate.
 * Init must therefore run before anything reads or updates the fields. Most update methods change
 * a field and write its key, and save flushes them with PlayerPrefs.Save; updateGold and
 * updateVipState flush on their own. Gold and the login day are held offset by SALT. A
 * scene-unlock countdown is shared by Init, updateMaxBigLevel, updateStar, updateSceneUnlocked,
 * startUnlockSceneTime and unlockSceneTimeOver.
 */
using UnityEngine;
using System;
using System.Globalization;

public sealed class LocalDB
{
	/// <summary>
	/// Offset held in gold and loginDay: a gold value of SALT is the floor and the default, and
	/// updateStar compares totalStar with each threshold minus SALT.
	/// </summary>
	public const int SALT=-446732;
	private const string GOLD="gold_";
	private const string BIG_LEVEL="bigLevel_";
	private const string SUB_LEVEL="subLevel_";
	private const string LEVEL_STAR="star_";
	private const string LEVEL_PERFECT="perfect_";
	private const string LEVEL_SCORE="score_";
	private const string USE_GRAVITY="gravity_";
	private const string CAR_UNLOCK="carUnlock_";
	private const string WEAPON_UNLOCK="weaponUnlock_";
	private const string CURRENT_CAR="currentCar_";
	private const string CURRENT_WEAPON="currentWeapon_";
	private const string WEAPON_LEVEL="weaponLevel_";
	private const string SHIELD="shield_";
	private const string MAGNET="magnet_";
	private const string GAME_ACTIVE="active_";
	private const string FIRST_PLAY="firstPlay_";
	private const string CHANGE_DATA_WAY="changeDataWay_";
	private const string KILLED_BOSS="killedBoss_";
	private const string LOGIN_DAY="loginDay_";
	private const string LOGIN_DATE="loginDate_";
	private const string SOUND_OFF="soundOff_";
	private const string MUSIC_OFF="musicOff_";
	private const string MISSILE="missile_";
	private const string CAR_ACTIVE_SKILL2="carActiveSkill2_";
	private const string VIP_STATE="vipState_";
	private const string GIFT_BAG_ID="giftBagId_";
	private const string FREE_LOTTERY="freeLoggery_";
	private const string LEVEL_TIP_ID="levelTip_";
	private const string VIP_DAY="vipDay_";
	private const string TIME_STAMP="timeStamp_";
	/// <summary>
	/// This key has no trailing underscore, unlike the others; renaming any key string strands
	/// values already saved under the old name.
	/// </summary>
	private const string COUNT_DOWN_SCENE="countDownScene";

	private LocalDB()
	{
	}

	#region private properties
	/// <summary>
	/// Lets Init read PlayerPrefs only on its first call.
	/// </summary>
	private static bool _hasInit = false;
	#endregion
	public static int totalStar=0;
	public static int maxBigLevel=0;
	public static int maxSubLevel=0;
	
	/// <summary>
	/// Indexed [big level, sub level], four by ten, with stars kept in the range 0 to 3; Init and
	/// countTotalStar rely on these sizes.
	/// </summary>
	public static int[,] levelStars=new int[4,10];
	public static int[,] levelPerfect=new int[4,10];
	public static int[,] levelScore=new int[4,10];
	public static bool useGravitySensor=true;
	
	public static bool[] carUnlocked=new bool[Global.TOTAL_CAR];
	public static bool[] weaponUnlocked=new bool[]{false,false,false};
	public static int curWeaponIdx=0;
	/// <summary>
	/// Stays -1 until Init runs, which loads 0 when nothing was saved.
	/// </summary>
	public static int curCarIdx=-1;
	public static int[] weaponLevel=new int[]{0,0,0};
	public static float scaleX=1.0f;
	public static float scaleY=1.0f;
	public static float mouseMoveRatio=0.05f;
	public static int shieldCount=0;
	public static int magnetCount=0;
	public static bool[] sceneUnlocked=new bool[]{false,false,false,false};

	public static bool firstPlay=true;
	
	public static bool hasLoginReward=true;
	public static int loginDay=0;
	public static bool soundOff=false;
	public static bool musicOff=false;

	public static int missileCount=0;
	public static int[] carSkill2Id=new int[Global.TOTAL_CAR];

	public static bool vipState=false;

	public static int gold=SALT;
	public static int curGiftBagId=0;
	public static int freeLotteryIdx=1;
	public static int levelTipIdx=0;
	public static int vipDay=1;
	/// <summary>
	/// Seconds since 1970-01-01 in local time when the scene countdown began, or -1 when none runs;
	/// countDownSceneId is -1 in the same case.
	/// </summary>
	public static int unlockSceneStartTime=0;
	public static int countDownSceneId=-1;
	private static int killedBoss=0;
	
	public static void Clear()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public static void Init()
	{
		// Placed before the guard, so it runs on every call.
		Application.targetFrameRate=Global.FRAME_RATE;

		if(_hasInit)
		{
			return;
		}
		gold=PlayerPrefs.GetInt(GOLD,SALT);
		_hasInit=true;
		// For example, a screen twice Global.SCR_WIDTH wide gives scaleX 2, and mouseMoveRatio
		// becomes 0.05 / 2 = 0.025.
		scaleX=((float)Screen.width)/Global.SCR_WIDTH;
		scaleY=((float)Screen.height)/Global.SCR_HEIGHT;
		mouseMoveRatio=0.05f/scaleX;
		maxBigLevel=PlayerPrefs.GetInt(BIG_LEVEL,0);
		maxSubLevel=PlayerPrefs.GetInt(SUB_LEVEL,0);
		useGravitySensor=PlayerPrefs.GetInt(USE_GRAVITY,0)>0?true:false;
		int idx=0;
		int idy=0;
		int xNum=levelStars.GetLength(0);
		int yNum=levelStars.GetLength(1);
		int starNum=0;
		totalStar=0;
		for(idx=0;idx<xNum;idx++)
		{
			for(idy=0;idy<yNum;idy++)
			{
				// The key is the prefix followed by both indices as text: big level 1, sub level 2
				// reads "star_12". Single-digit indices keep every key distinct.
				starNum=PlayerPrefs.GetInt(LEVEL_STAR+idx+idy,0);
				// Stored values above 3 are capped, so each level adds at most three to totalStar.
				if(starNum>3)
				{
					starNum=3;
				}
				levelStars[idx,idy]=starNum;
				totalStar+=starNum;
				levelPerfect[idx,idy]=PlayerPrefs.GetInt(LEVEL_PERFECT+idx+idy,0);
				levelScore[idx,idy]=PlayerPrefs.GetInt(LEVEL_SCORE+idx+idy,0);
			}
		}
		curCarIdx=PlayerPrefs.GetInt(CURRENT_CAR,0);
		curWeaponIdx=PlayerPrefs.GetInt(CURRENT_WEAPON,-1);
		// Car 0 is written as unlocked before the loop reads it, so it always loads unlocked;
		// scene 0 is handled the same way below.
		PlayerPrefs.SetInt(CAR_UNLOCK+0,1);
		for(idx=carUnlocked.Length-1;idx>=0;idx--)
		{
			if(PlayerPrefs.GetInt(CAR_UNLOCK+idx,0)==0)
			{
				carUnlocked[idx]=false;
			}
			else
			{
				carUnlocked[idx]=true;
			}
			carSkill2Id[idx]=PlayerPrefs.GetInt(CAR_ACTIVE_SKILL2+idx,-1);
		}
		for(idx=weaponUnlocked.Length-1;idx>=0;idx--)
		{
			if(PlayerPrefs.GetInt(WEAPON_UNLOCK+idx,0)==0)
			{
				weaponUnlocked[idx]=false;
			}
			else
			{
				weaponUnlocked[idx]=true;
			}
			
			weaponLevel[idx]=PlayerPrefs.GetInt(WEAPON_LEVEL+idx,0);
		}
		
		// Magnet, shield and missile counts start at one when no value has been saved.
		magnetCount=PlayerPrefs.GetInt(MAGNET,1);
		shieldCount=PlayerPrefs.GetInt(SHIELD,1);
		missileCount=PlayerPrefs.GetInt(MISSILE,1);

		PlayerPrefs.SetInt("Scene"+0,1);
		for(idx=sceneUnlocked.Length-1;idx>=0;idx--)
		{
			yNum=PlayerPrefs.GetInt("Scene"+idx,0);
			if(yNum>0)
			{
				sceneUnlocked[idx]=true;
			}
			else
			{
				sceneUnlocked[idx]=false;
			}
		}
		if(PlayerPrefs.GetInt(FIRST_PLAY,1)>0)
		{
			firstPlay=true;
		}
		else
		{
			firstPlay=false;
		}
		killedBoss=PlayerPrefs.GetInt(KILLED_BOSS,0);
		
		// A stored SALT + 8 gives 8 > 7 and resets to SALT + 1, so the login day cycles through
		// seven days.
		loginDay=PlayerPrefs.GetInt(LOGIN_DAY,SALT+1);
		if(loginDay-SALT>7)
		{
			loginDay=SALT+1;
		}
		
		System.DateTime today=DateTime.Today;
		// The date string is written by updateLoginReward and read back here in the invariant
		// culture, so a change of device language reads it the same. A date saved in another
		// culture's form that can't be read is taken as long ago: the reward is due.
		string lastLoginDate=PlayerPrefs.GetString(LOGIN_DATE,"firstLogin");
		// This marker means no date was ever saved, so the reward is due and the day count starts
		// over.
		if(lastLoginDate.Equals("firstLogin"))
		{
			hasLoginReward=true;
			loginDay=SALT+1;
		}
		else
		{
			hasLoginReward=false;
			DateTime lastDate;
			DateTime.TryParse(lastLoginDate,CultureInfo.InvariantCulture,DateTimeStyles.None,out lastDate);
			// Year, then month, then day are compared, so the reward is due only when today is
			// later than the saved date; a clock set back gives none.
			if((today.Year)>(lastDate.Year))
			{
				hasLoginReward=true;
			}
			else if((today.Year)==(lastDate.Year))
			{
				if((today.Month)>(lastDate.Month))
				{
					hasLoginReward=true;
				}
				else if((today.Month)==(lastDate.Month))
				{
					if((today.Day)>(lastDate.Day))
					{
						hasLoginReward=true;
					}
				}
			}
		}

		
		soundOff=PlayerPrefs.GetInt(SOUND_OFF,0)>0?true:false;
		musicOff=PlayerPrefs.GetInt(MUSIC_OFF,0)>0?true:false;

		vipState=PlayerPrefs.GetInt(VIP_STATE,0)>0?true:false;
		curGiftBagId=PlayerPrefs.GetInt(GIFT_BAG_ID,0);
		freeLotteryIdx=PlayerPrefs.GetInt(FREE_LOTTERY,1);
		
		levelTipIdx=PlayerPrefs.GetInt(LEVEL_TIP_ID,0);
		vipDay=PlayerPrefs.GetInt(VIP_DAY,1);
		// When no countdown was saved, the current time is taken as the start.
		unlockSceneStartTime=PlayerPrefs.GetInt(TIME_STAMP,(int)(DateTime.Now-new DateTime(1970,1,1)).TotalSeconds);//返回从1970年1月1日起到现在为止的秒数
		countDownSceneId=PlayerPrefs.GetInt(COUNT_DOWN_SCENE,-1);
		// maxBigLevel indexes the four-entry sceneUnlocked array and must be 0 to 3. If the scene
		// reached is locked and no countdown for it was saved, one starts now.
		if(!sceneUnlocked[maxBigLevel])
		{
			if(countDownSceneId!=maxBigLevel)
			{
				startUnlockSceneTime(maxBigLevel);
			}
		}
	}
	
	public static void save()
	{
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A newly reached locked scene also starts its unlock countdown, unless that scene is already
	/// counting down.
	/// </summary>
	public static void updateMaxBigLevel(int level)
	{
		maxBigLevel=level;
		if(!sceneUnlocked[level])
		{
			if(countDownSceneId!=level)
			{
				startUnlockSceneTime(level);
			}
		}
		PlayerPrefs.SetInt(BIG_LEVEL,level);
	}
	
	public static void updateMaxSubLevel(int level)
	{
		maxSubLevel=level;
		PlayerPrefs.SetInt(SUB_LEVEL,level);
	}
	
	public static void updateStar(int bigLevel,int subLevel,int star)
	{
		if(star>3)
		{
			star=3;
		}
		// The total changes by the difference: a level going from 2 stars to 3 adds 1, and a lower
		// count subtracts.
		totalStar+=star-levelStars[bigLevel,subLevel];
		levelStars[bigLevel,subLevel]=star;
		// Each locked scene from 1 to 3 unlocks once totalStar reaches its threshold;
		// updateSceneUnlocked also ends a countdown running for that scene.
		if(totalStar>=Global.SCENE_NEED_STAR[1]-SALT&&(!sceneUnlocked[1]))
		{
			updateSceneUnlocked(1,true);
		}
		if(totalStar>=Global.SCENE_NEED_STAR[2]-SALT&&(!sceneUnlocked[2]))
		{
			updateSceneUnlocked(2,true);
		}
		if(totalStar>=Global.SCENE_NEED_STAR[3]-SALT&&(!sceneUnlocked[3]))
		{
			updateSceneUnlocked(3,true);
		}
		
		PlayerPrefs.SetInt(LEVEL_STAR+bigLevel+subLevel,star);
	}
	
	public static void updatePerfect(int bigLevel,int subLevel,int perfect)
	{
		levelPerfect[bigLevel,subLevel]=perfect;
		PlayerPrefs.SetInt(LEVEL_PERFECT+bigLevel+subLevel,perfect);
	}
	
	public static void updateScore(int bigLevel,int subLevel,int score)
	{
		levelScore[bigLevel,subLevel]=score;
		PlayerPrefs.SetInt(LEVEL_SCORE+bigLevel+subLevel,score);
	}
	
	public static void updateGold(int num)
	{
		// A negative num spends gold. The result is floored at SALT and written to disk at once.
		gold+=num;
		if(gold<SALT)
		{
			gold=SALT;
		}
		PlayerPrefs.SetInt(GOLD,gold);
		save();
	}
	
	public static void updateUseGravity(bool useGravity)
	{
		useGravitySensor=useGravity;
		PlayerPrefs.SetInt(USE_GRAVITY,useGravity?1:0);
	}
	
	public static void updateCurCar(int idx)
	{
		curCarIdx=idx;
		PlayerPrefs.SetInt(CURRENT_CAR,idx);
	}
	
	public static void updateCurWeapon(int idx)
	{
		curWeaponIdx=idx;
		PlayerPrefs.SetInt(CURRENT_WEAPON,idx);
	}
	
	/// <summary>
	/// Unlocking a car also makes it the current car, and the same holds for weapons below.
	/// </summary>
	public static void updateCarUnlocked(int idx,bool unlocked)
	{
		carUnlocked[idx]=unlocked;
		if(unlocked)
		{
			updateCurCar(idx);
			PlayerPrefs.SetInt(CAR_UNLOCK+idx,1);
		}
		else
		{
			PlayerPrefs.SetInt(CAR_UNLOCK+idx,0);
		}
	}
	
	public static void updateWeaponUnlocked(int idx,bool unlocked)
	{
		weaponUnlocked[idx]=unlocked;
		if(unlocked)
		{
			updateCurWeapon(idx);
			PlayerPrefs.SetInt(WEAPON_UNLOCK+idx,1);
		}
		else
		{
			PlayerPrefs.SetInt(WEAPON_UNLOCK+idx,0);
		}
	}
	
	public static void updateWeaponLevel(int weaponId,int level)
	{
		weaponLevel[weaponId]=level;
		PlayerPrefs.SetInt(WEAPON_LEVEL+weaponId,level);
	}
	
	public static void updateMagnet(int num)
	{
		// Starts from the stored value, not from magnetCount, so an unsaved change to magnetCount
		// is dropped; the result is floored at 0. resetMagnet reloads the stored value, and the
		// shield methods work the same way.
		magnetCount=num+PlayerPrefs.GetInt(MAGNET,1);
		if(magnetCount<0)
		{
			magnetCount=0;
		}
		PlayerPrefs.SetInt(MAGNET,magnetCount);
	}
	
	public static void updateShield(int num)
	{
		shieldCount=num+PlayerPrefs.GetInt(SHIELD,1);
		if(shieldCount<0)
		{
			shieldCount=0;
		}
		PlayerPrefs.SetInt(SHIELD,shieldCount);
	}
	
	/// <summary>
	/// Rebuilds the sum from levelStars. The inner loop is fixed at index 9, so it needs exactly
	/// ten sub levels.
	/// </summary>
	public static void countTotalStar()
	{
		int idx=levelStars.GetLength(0)-1;
		int idy=0;
		totalStar=0;
		for(;idx>=0;idx--)
		{
			for(idy=9;idy>=0;idy--)
			{
				totalStar+=levelStars[idx,idy];
			}
		}
	}
	
	public static void updateSceneUnlocked(int idx,bool unlocked)
	{
		sceneUnlocked[idx]=unlocked;
		// Unlocking the scene that is counting down clears both countdown fields and their keys.
		if(unlocked&&countDownSceneId==idx)
		{
			countDownSceneId=-1;
			unlockSceneStartTime=-1;
			PlayerPrefs.SetInt(COUNT_DOWN_SCENE,countDownSceneId);
			PlayerPrefs.SetInt(TIME_STAMP,unlockSceneStartTime);
		}
		PlayerPrefs.SetInt("Scene"+idx,unlocked?1:0);
	}
	
	public static void resetMagnet()
	{
		magnetCount=PlayerPrefs.GetInt(MAGNET,1);
	}
	
	public static void resetShield()
	{
		shieldCount=PlayerPrefs.GetInt(SHIELD,1);
	}
	
	public static void updateActive(bool active)
	{
		if(active)
		{
			PlayerPrefs.SetInt(GAME_ACTIVE,1);
		}
		else
		{
			PlayerPrefs.SetInt(GAME_ACTIVE,0);
		}
	}
	
	public static bool gameActive()
	{
		return true;
	}
	
	public static void updateFirstPlay(bool value)
	{
		firstPlay=value;
		PlayerPrefs.SetInt(FIRST_PLAY,value?1:0);
	}
	
	public static bool isKilledBoss()
	{
		if(killedBoss>0)
		{
			return true;
		}
		return false;
	}
	
	public static void updateKilledBoss(bool killed)
	{
		if(killed)
		{
			killedBoss=1;
		}
		else
		{
			killedBoss=0;
		}
		PlayerPrefs.SetInt(KILLED_BOSS,killedBoss);
	}
	
	/// <summary>
	/// Passing false marks the reward as taken: the day count advances and today's date is saved,
	/// so Init finds no reward due until a later date.
	/// </summary>
	public static void updateLoginReward(bool hasReward)
	{
		hasLoginReward=hasReward;
		if(!hasReward)
		{
			loginDay+=1;
			PlayerPrefs.SetInt(LOGIN_DAY,loginDay);
			PlayerPrefs.SetString(LOGIN_DATE,DateTime.Today.ToString(CultureInfo.InvariantCulture));
		}
	}
	
	public static void updateSoundOff(bool off)
	{
		soundOff=off;
		PlayerPrefs.SetInt(SOUND_OFF,off?1:0);
	}
	
	public static void updateMusicOff(bool off)
	{
		musicOff=off;
		PlayerPrefs.SetInt(MUSIC_OFF,off?1:0);
	}
	
	/// <summary>
	/// Unlike magnet and shield, this adds to the in-memory count.
	/// </summary>
	public static void updateMissile(int num)
	{
		missileCount+=num;
		if(missileCount<0)
		{
			missileCount=0;
		}
		PlayerPrefs.SetInt(MISSILE,missileCount);
	}
	
	public static void updateCarSkill2(int idx)
	{
		// Copies the id from the Global table; Init loads -1 for cars never set.
		carSkill2Id[idx]=Global.CAR_SKILL2_ID[idx];
		PlayerPrefs.SetInt(CAR_ACTIVE_SKILL2+idx,Global.CAR_SKILL2_ID[idx]);
	}
	
	public static void updateVipState(bool state)
	{
		vipState=state;
		if(state)
		{
			PlayerPrefs.SetInt(VIP_STATE,1);
		}
		else
		{
			PlayerPrefs.SetInt(VIP_STATE,0);
		}
		// Setting 0 and then calling updateVipDay leaves vipDay at 1, written to its key, before
		// save flushes all keys.
		vipDay=0;
		updateVipDay();
		save();
	}
	
	public static void updateGiftBagId()
	{
		curGiftBagId+=1;
		// The id rises to at most 4. Once car 5 is unlocked, 4 is replaced by 3, so 3 goes to 4
		// and back to 3. Global.TOTAL_CAR must exceed 5.
		if(curGiftBagId>=5)
		{
			curGiftBagId=4;
		}
		if(curGiftBagId==4&&carUnlocked[5])
		{
			curGiftBagId=3;
		}
		PlayerPrefs.SetInt(GIFT_BAG_ID,curGiftBagId);
	}
	
	public static void updateFreeLottery()
	{
		freeLotteryIdx+=1;
		PlayerPrefs.SetInt(FREE_LOTTERY,freeLotteryIdx);
	}
	
	public static void updateLevelTipIdx()
	{
		// For example, maxBigLevel 2 and maxSubLevel 3 give 23.
		levelTipIdx=maxBigLevel*10+maxSubLevel;
		PlayerPrefs.SetInt(LEVEL_TIP_ID,levelTipIdx);
	}
	
	public static void updateVipDay()
	{
		vipDay+=1;
		PlayerPrefs.SetInt(VIP_DAY,vipDay);
	}
	
	public static void startUnlockSceneTime(int sceneId)
	{
		countDownSceneId=sceneId;
		// Uses the same local-time seconds since 1970 as Init.
		unlockSceneStartTime=(int)(DateTime.Now-new DateTime(1970,1,1)).TotalSeconds;
		PlayerPrefs.SetInt(COUNT_DOWN_SCENE,countDownSceneId);
		PlayerPrefs.SetInt(TIME_STAMP,unlockSceneStartTime);
	}
	
	public static void unlockSceneTimeOver()
	{
		// Only scenes 1 to 3 unlock here, but the countdown is cleared in every case.
		if(countDownSceneId==1)
		{
			updateSceneUnlocked(1,true);
		}
		else if(countDownSceneId==2)
		{
			updateSceneUnlocked(2,true);
		}
		else if(countDownSceneId==3)
		{
			updateSceneUnlocked(3,true);
		}
		countDownSceneId=-1;
		unlockSceneStartTime=-1;
		PlayerPrefs.SetInt(COUNT_DOWN_SCENE,countDownSceneId);
		PlayerPrefs.SetInt(TIME_STAMP,unlockSceneStartTime);
	}
}
