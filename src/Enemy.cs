/*
 * Drives one tappable enemy sprite through a three-state life kept in status: 0 idles and wanders
 * at random, 1 follows a first tap, 2 follows a second tap. Setup picks the character and loads
 * its five frames, and it must run before any wandering or tap reaction, because those read
 * sprites and chibi. Each tap runs a per-stage coroutine chosen by UserData.instance.data.stage.
 * These coroutines move the player and the enemy through Main.instance and iTween. iTween
 * oncomplete messages call RandomWalkCompleteHandler or OnCompleteHandler, which clear the flags
 * the wandering and projectile steps wait on. The second tap also awards experience and saves
 * UserData.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// 0 means idle and wandering, 1 means the first tap has been handled, 2 means the second tap
	/// has been handled. onClickProc has no branch for 2, so later taps do nothing here.
	/// </summary>
	public int status;
	/// <summary>
	/// Blocks OnClick at its first check. Update keeps it in step with tapDisableTime while status
	/// is 1. onClickProc also sets it when the second tap is taken.
	/// </summary>
	public bool tapDisableFlg;
	
	/// <summary>
	/// Counts down only while status is 1. So a second tap is ignored for the first 0.5 s after the
	/// first tap. Nothing in this class puts the value back.
	/// </summary>
	public float tapDisableTime = 0.5f;
	
	/// <summary>
	/// Delay, in seconds of randomWalkTime, before the next wander starts. Awake parks it at 99999
	/// so no wander starts until updateRandomWalkTime picks a real delay.
	/// </summary>
	public float randomWalkStartTime;
	private float randomWalkTime;
	/// <summary>
	/// True from the start of RandomWalkProc until RandomWalkCompleteHandler runs. Update uses it
	/// to start only one wander at a time.
	/// </summary>
	private bool randomWalking;
	
	/// <summary>
	/// Character record chosen in Setup. Its charId names the sprite files and indexes gotRareChar,
	/// and its voice field picks which voice clips may play.
	/// </summary>
	private ChibiCharData chibi;
	
	/// <summary>
	/// While true, Update spins the transform around z every frame. Nothing here turns it off
	/// before the object is destroyed.
	/// </summary>
	private bool rotateFlg;
	
	private int enemyType;
	
	/// <summary>
	/// 1 while the walk loop should keep cycling frames. Drink, Stand and Yopparai set it to 0,
	/// which ends WalkProc at its next check.
	/// </summary>
	private int actionId;
	
	public SpriteRenderer mainSprite;
	/// <summary>
	/// Frames by how they are used: 0 standing, 1 and 2 walking, 3 drinking, 4 the Yopparai pose.
	/// </summary>
	public Sprite[] sprites;
	
	/// <summary>
	/// Set true just before a projectile tween starts and cleared by OnCompleteHandler.
	/// EnemyActionB0 and EnemyActionD0 poll it each frame to wait for the hit.
	/// </summary>
	private bool tweenFlg;
	
	/// <summary>
	/// Copy of the renderer's current sorting order, refreshed every Update.
	/// </summary>
	public int sortOrder;
	
    private void Awake()
    {
		randomWalkStartTime=99999f;
    }

    // Use this for initialization
    void Start ()
    {

	}
	
	/// <summary>
	/// Chooses the character for the current stage and loads its five frames. For example, charId 3
	/// loads mob_3_0 through mob_3_4 from Resources. A frame that fails to load still takes its
	/// slot in the list, so indices 0 to 4 keep their meaning. Resets status to 0 and shows the
	/// standing frame.
	/// </summary>
	public void Setup()
	{
		status=0;
		
		chibi=ChibiCharData.GetByStageAndTarget(UserData.instance.data.stage,2);
		
		// Stages 10 and 11 replace the default pick with a character id drawn from 0 to 4. The int
		// overload of Random.Range excludes its upper bound, so 5 never comes up.
		if(UserData.instance.data.stage==10||UserData.instance.data.stage==11)
		{
			chibi=ChibiCharData.GetByStageAndCharIdAndTarget(UserData.instance.data.stage,Random.Range(0,5),2);
			Debug.Log(chibi.id);
		}
		
		string findName="mob_"+chibi.charId;
		
		mainSprite=GetComponent<SpriteRenderer>();	
		
		var spList=new System.Collections.Generic.List<Sprite>();
		
		for(var i=0;i<5;i++)	
    	{
        	Sprite sp=Resources.Load<Sprite>(findName+"_"+i);
			
			spList.Add(sp);
    	}
		
		sprites=spList.ToArray();
		
		mainSprite.sprite=sprites[0];
	}
	
	/// <summary>
	/// Restarts the wander timer with a new delay between 1 and 4 seconds. Update starts
	/// RandomWalkProc once randomWalkTime passes that delay. RandomWalkCompleteHandler calls this
	/// after each wander, which keeps the idle loop going.
	/// </summary>
	public void updateRandomWalkTime()
	{
		randomWalkTime=0;
		randomWalkStartTime=Random.Range(1f,4f);
	}

    // Update is called once per frame
	void Update ()
	{
		// Nothing here runs until Main reports its data is loaded. Wander timers and the
		// tap-disable countdown stay frozen until then.
		if(!Main.instance.dataLoaded)return;
		
		sortOrder=GetComponent<SpriteRenderer>().sortingOrder;
		
		if(status==0)
		{
			// The timer keeps growing during a wander. The randomWalking check below stops it from
			// starting a second coroutine on every frame.
			randomWalkTime+=Time.deltaTime;
			
			if(randomWalkTime>randomWalkStartTime)
			{
				if(!randomWalking)
				{
					randomWalking=true;
					StartCoroutine(RandomWalkProc());
				}

			}
		}
		
		if(status==1)
		{
			// Example: after the first tap, about 0.5 s of frames must pass before tapDisableFlg
			// drops to false and a second tap is accepted.
			tapDisableTime-=Time.deltaTime;
			
			if(tapDisableTime>0)
			{
				tapDisableFlg=true;
			}
			else
			{
				tapDisableFlg=false;
			}
		}
		
		if(rotateFlg)
		{
			// The rate is -4000 degrees per second. At 60 frames per second that is about 66.7
			// degrees per frame, and it is scaled by deltaTime so the speed holds at any frame
			// rate.
			transform.Rotate(new Vector3(0,0,-4000f*Time.deltaTime));
		}
	}
    
    /// <summary>
    /// Setting actionId to 0 makes any running WalkProc stop before it can overwrite this frame.
    /// </summary>
    public void Drink()
    {
        mainSprite.sprite=sprites[3];
		
		actionId=0;
    }

    public void Stand()
    {
        mainSprite.sprite=sprites[0];
		
		actionId=0;
    }

    /// <summary>
    /// Starts a new WalkProc each time it is called. The loop keeps running until a pose method
    /// resets actionId.
    /// </summary>
    public void Walk()
    {
		actionId=1;
		
		StartCoroutine(WalkProc());
    }
	
	/// <summary>
	/// Alternates frames 1 and 2 every 0.25 s for as long as actionId stays 1. The check before
	/// frame 2 matters: without it, a Drink or Stand issued during the first wait would be covered
	/// by a walking frame.
	/// </summary>
	private IEnumerator WalkProc()
	{
		while(actionId==1)
		{
        	mainSprite.sprite=sprites[1];
			
			yield return new WaitForSeconds(0.25f);
			
			yield return null;
			
			if(actionId==1)
			{
        		mainSprite.sprite=sprites[2];
			}
			
			yield return new WaitForSeconds(0.25f);
		}
		
		yield return null;
	}
    
    /// <summary>
    /// Left restores the identity rotation. That also clears any z spin built up while rotateFlg
    /// was set.
    /// </summary>
    public void Left()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }
    
    /// <summary>
    /// Facing right is shown by turning 180 degrees about y, which mirrors the sprite instead of
    /// swapping frames.
    /// </summary>
    public void Right()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    /// <summary>
    /// Shows frame 4 and resizes the BoxCollider2D to 2.2 by 1.36, offset by (0.18, 0.37), so the
    /// tap area changes along with this pose.
    /// </summary>
    public void Yopparai()
    {
        mainSprite.sprite=sprites[4];
        BoxCollider2D bcol=GetComponent<BoxCollider2D>();
		bcol.size=new Vector2(2.2f,1.36f);
		bcol.offset=new Vector2(0.18f,0.37f);
		
		actionId=0;
    }
    
    /// <summary>
    /// Builds one wander. Each axis independently gets a 50% chance to change. A new x always lies
    /// on the other side of x = 0 and sets the facing to match. If neither axis changes, no walk
    /// animation starts. The tween still runs to the current spot, so its oncomplete still re-arms
    /// the timer. At speed 0.7, a move from x 2 to x -1 takes about 4.3 s.
    /// </summary>
    private IEnumerator RandomWalkProc()
    {
		float currentX=transform.localPosition.x;
		float currentY=transform.localPosition.y;
		bool moving=false;
		
		float targetX;
		if(Random.Range(0,2)==0)
		{
			if(currentX>0)
			{
				// Example: standing at x 1.8, the target falls between -2.6 and -0.5, and the
				// enemy faces left.
				targetX=Random.Range(-2.6f,-0.5f);
				Left();
			}
			else
			{
				targetX=Random.Range(0.5f,2.6f);
				Right();
			}
			moving=true;
		}
		else
		{
			targetX=currentX;
		}
		
		float targetY;
		if(Random.Range(0,2)==0)
		{
			targetY=Random.Range(-3.03f,1.58f);
			moving=true;
		}
		else
		{
			targetY=currentY;
		}
		
		if(moving)
		{
			Walk();
		}
		
		// With no oncompletetarget given, iTween sends the oncomplete message to the moving object
		// itself. That reaches RandomWalkCompleteHandler on this component.
		iTween.MoveTo(gameObject,iTween.Hash(
		"x",targetX,
		"y",targetY,
		"speed",0.7,
		"oncomplete","RandomWalkCompleteHandler",
		"easetype",iTween.EaseType.linear
		));
		
		yield return null;
	}

    /// <summary>
    /// Taps are turned down in a fixed order, and each refusal logs its own letter. The reasons
    /// are: the tap-disable window, Main turning taps off, the player already moving, an early
    /// tutorial where only the object named tutoenemy may be tapped, and any open object tagged
    /// window. A tap that passes all checks starts onClickProc.
    /// </summary>
    public void OnClick()
    {
		if(tapDisableFlg)
		{
			Debug.Log("enemy return A");
			return;
		}
		
		if(!Main.instance.TapEnableFlg)
		{
			Debug.Log("enemy return B");
			return;
		}
		
		if(Main.instance.playerMoving)
		{
			Debug.Log("enemy return C");
			return;
		}
		
		// While tutoProgress is 40 or less, every other enemy ignores taps. So the tutorial can
		// only go forward through the tutoenemy object.
		if(UserData.instance.data.tutoProgress<=40)
		{
			if(name!="tutoenemy")
			{
				Debug.Log("enemy return D");
				return;
			}
		}
			
		if(GameObject.FindGameObjectsWithTag("window").Length>0)	
		{
			Debug.Log("enemy return E:"+GameObject.FindGameObjectsWithTag("window").Length);
			return;
		}

		StartCoroutine(onClickProc());
    }

    /// <summary>
    /// Resets the player's wander timer on every accepted tap, then branches on status. The first
    /// tap moves status to 1 and plays the stage's approach action. The second tap plays the
    /// stage's finishing action, moves status to 2, awards experience and progress, and saves. A
    /// stage outside 1 to 11 matches no case in either switch, so no action plays, but the status
    /// and rewards still change.
    /// </summary>
    private IEnumerator onClickProc()
    {
		Main.instance.mainPlayer.GetComponent<PlayerAction>().updateRandomWalkTime();
		
		if(status==0)
		{
			status=1;

			switch(UserData.instance.data.stage)
			{
				case 1:StartCoroutine(EnemyActionA0());break;
				case 2:StartCoroutine(EnemyActionB0());break;
				case 3:StartCoroutine(EnemyActionA0());break;
				case 4:StartCoroutine(EnemyActionB0());break;
				case 5:StartCoroutine(EnemyActionA0());break;
				case 6:StartCoroutine(EnemyActionC0());break;
				case 7:StartCoroutine(EnemyActionB0());break;
				case 8:StartCoroutine(EnemyActionA0());break;
				case 9:StartCoroutine(EnemyActionA0());break;
				case 10:StartCoroutine(EnemyActionD0());break;
				case 11:StartCoroutine(EnemyActionA0());break;
			}
			
			Main.instance.lockObj=gameObject;
			
			yield return new WaitForSeconds(1f);
			
			// The wait means tutorial step 6 only moves on to 20 one second after the first-tap
			// action starts.
			if(UserData.instance.data.tutoProgress==6)UserData.instance.data.tutoProgress=20;
			
		}
		else if(status==1)
		{
			iTween.Stop(Main.instance.mainPlayer);
			
			Debug.Log("PlayerMoving:"+Main.instance.playerMoving);
			
			// Setting playerMoving makes OnClick refuse every enemy until the finishing action
			// clears it near its end.
			Main.instance.playerMoving=true;
			tapDisableFlg=true;
			
			switch(UserData.instance.data.stage)
			{
				case 1:StartCoroutine(EnemyActionA1());break;
				case 2:StartCoroutine(EnemyActionB1());break;
				case 3:StartCoroutine(EnemyActionC1());break;
				case 4:StartCoroutine(EnemyActionE1());break;
				case 5:StartCoroutine(EnemyActionA1());break;
				case 6:StartCoroutine(EnemyActionG1());break;
				case 7:StartCoroutine(EnemyActionC1());break;
				case 8:StartCoroutine(EnemyActionD1());break;
				case 9:StartCoroutine(EnemyActionD1());break;
				case 10:StartCoroutine(EnemyActionH1());break;
				case 11:StartCoroutine(EnemyActionF1());break;
			}
			
			// The action coroutine runs up to its first yield before this line. status becomes 2
			// right away, so any later tap falls through both branches.
			status=2;
			
			Debug.Log("********* status 1 ********");
			
			Main.instance.lockObj=gameObject;
			
			// Each finish gives 1 experience, or 2 with doubleExp or after a clear. Example:
			// currentExp 4 with doubleExp becomes 6.
			UserData.instance.data.currentExp++;
			
			if(UserData.instance.data.doubleExp||UserData.instance.data.clearCount>0)
			{
				UserData.instance.data.currentExp++;
			}
			
			Main.instance.UpdateExpArea();
			
			// On stage 1, reaching exactly 6 experience sets the tutorial mark. If clearCount is
			// above 0 without doubleExp, this sets 50 and the next block then overwrites it with
			// 999, so 999 wins. With doubleExp, only the 999 branch applies.
			if(UserData.instance.data.stage==1&&UserData.instance.data.currentExp==6&&!UserData.instance.data.doubleExp)
			{
				UserData.instance.data.tutoProgress=50;
			}
			
			if(UserData.instance.data.doubleExp||UserData.instance.data.clearCount>0)
			{
				if(UserData.instance.data.stage==1&&UserData.instance.data.currentExp==6)
				{
					UserData.instance.data.tutoProgress=999;
				}
			}
			
			Main.instance.CheckExp();
			
			yield return new WaitForSeconds(0.2f);
			
			// These counters change 0.2 s after the finish starts. All finishing actions run
			// longer than that, so the coroutine is still alive when it gets here.
			UserData.instance.data.movieRewardCount++;
			
			UserData.instance.data.gotRareChar[chibi.charId]++;
			
			// Adds one entry to enemyNextTime, 60 past TimeHelper.TickSec(), and then saves
			// UserData with all the changes above.
			UserData.instance.data.enemyNextTime.Add(TimeHelper.TickSec()+60);
			UserData.Save();
		}
		
		yield return null;
    }
	
	/// <summary>
	/// First-tap action used by stages 1, 3, 5, 8, 9 and 11. It stops this enemy's wander tween,
	/// turns both characters to face each other, and moves the player 0.1 s to a stage-dependent
	/// spot beside the enemy on the side toward x = 0. Then the enemy drinks, the stage sound and
	/// maybe a voice play, and after 0.5 s the enemy settles into Yopparai.
	/// </summary>
	private IEnumerator EnemyActionA0()
	{
		// Stopping the tween means RandomWalkCompleteHandler never fires for this wander.
		// randomWalking stays true, which does no harm once status is 1 because Update only
		// wanders at status 0.
		iTween.Stop(gameObject);
		
		float playerDest=0f;
		
		float destY=0f;
		if(UserData.instance.data.stage==8||UserData.instance.data.stage==9)
		{
			destY=0.41f;
		}
		
		if(UserData.instance.data.stage==5)
		{
			destY=-0.2f;
		}
		
		// Example: an enemy at x 1.2 on stage 8 puts the player at 0.1, facing right, and raised
		// by 0.41.
		if(transform.position.x>0f)
		{
			playerDest=transform.position.x-0.9f;
			
			if(UserData.instance.data.stage==11)playerDest=transform.position.x-1.5f;
			if(UserData.instance.data.stage==8||UserData.instance.data.stage==9)playerDest=transform.position.x-1.1f;
			
			if(UserData.instance.data.stage==5)playerDest=transform.position.x-0.85f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
			
			Left();
		}
		else
		{
			playerDest=transform.position.x+0.9f;
			
			if(UserData.instance.data.stage==11)playerDest=transform.position.x+1.5f;
			if(UserData.instance.data.stage==8||UserData.instance.data.stage==9)playerDest=transform.position.x+1.1f;
			
			if(UserData.instance.data.stage==5)playerDest=transform.position.x+0.85f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
			
			Right();
		}
			
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDest,"y",transform.position.y+destY,"time",0.1,"easetype",iTween.EaseType.easeInOutQuad));
	
		yield return new WaitForSeconds(0.1f);
		
		Drink();
		
		if(UserData.instance.data.stage==11)
		{
			GameObject aura=(GameObject)Instantiate(Resources.Load<GameObject>("MariaFlare"),new Vector3(transform.position.x,transform.position.y+0.5f,0),Quaternion.Euler(new Vector3(0,0,0)));
			
			Destroy(aura,3f);
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();
					
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE1, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		// There is a one-in-four chance of a voice. Characters with voice 1 pick between
		// voice_mob_0 and voice_mob_1, and all others between voice_mob_2 and voice_mob_3.
		if(Random.Range(0,4)==0)
		{
			Debug.Log("chibi.voice:"+chibi.voice);
			
			if(chibi.voice==1)
			{
				var voiceName="voice_mob_"+Random.Range(0,2);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        		AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
			else
			{
				var voiceName="voice_mob_"+Random.Range(2,4);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        		AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
		}

        yield return new WaitForSeconds(0.5f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Yopparai();
		
		yield return null;
	}
	
	/// <summary>
	/// First-tap action used by stages 2, 4 and 7. The player stays where it is and throws a copy
	/// of the chikuwa prefab at a point 0.8 above the enemy. The prefab's sprite is swapped per
	/// stage, and the coroutine waits for the hit before the enemy turns toward the player, drinks
	/// and falls into Yopparai.
	/// </summary>
	private IEnumerator EnemyActionB0()
	{
		iTween.Stop(gameObject);
		iTween.Stop(Main.instance.mainPlayer);

		if(transform.position.x>Main.instance.mainPlayer.transform.position.x)
		{
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
			
		}
		else
		{
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();
					
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE1, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject FlyingObj=(GameObject)Instantiate(Resources.Load<GameObject>("chikuwa"),Main.instance.mainPlayer.transform.position,Quaternion.Euler(Vector3.zero));
		
		if(UserData.instance.data.stage==2)
		{
			// Picks one of player_1_5 to player_1_9. The int upper bound 10 is excluded.
			string FlyingObjName="player_1_"+Random.Range(5,10);
			FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(FlyingObjName);
		}
		else if(UserData.instance.data.stage==4)
		{
			string FlyingObjName="player_3_"+Random.Range(5,10);
			FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(FlyingObjName);
		}
		else if(UserData.instance.data.stage==7)
		{
			string FlyingObjName="player_6_5";
			FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(FlyingObjName);
		}
		else if(UserData.instance.data.stage==9)
		{
			string FlyingObjName="player_8_5";
			FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(FlyingObjName);
		}
		
		// A very high sorting order keeps the thrown object drawn above the characters while it
		// flies.
		FlyingObj.GetComponent<SpriteRenderer>().sortingOrder=10010;
		
		tweenFlg=true;
		
		// At speed 16 the flight time depends on distance: 4 units takes a quarter of a second.
		// oncompletetarget sends the completion to this enemy, so OnCompleteHandler clears
		// tweenFlg and the loop below ends.
		iTween.MoveTo(FlyingObj,iTween.Hash(
		"x",transform.position.x,
		"y",transform.position.y+0.8f,
		"speed",16f,
		"oncomplete","OnCompleteHandler",
		"oncompletetarget",gameObject,
		"easetype",iTween.EaseType.linear
		));
		
		while(true)
		{
			if(!tweenFlg)break;
			yield return null;
		}
		
		if(transform.position.x>Main.instance.mainPlayer.transform.position.x)
		{
			Left();
			
		}
		else
		{
			Right();
		}
		
		if(Random.Range(0,4)==0)
		{
			if(chibi.voice!=1)
			{
				var voiceName="voice_mob_"+Random.Range(2,4);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        		AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
		}

		Drink();
		
		yield return new WaitForSeconds(0.2f);
		
		Destroy(FlyingObj);
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Yopparai();
		
		yield return null;
	}
	
	/// <summary>
	/// First-tap action for stage 6. The player walks to a point 2.98 from the enemy, toward x = 0,
	/// clamped to ±2.07. Two arm pieces then shoot out from the player and pull back while the
	/// enemy drinks and is knocked back into Yopparai.
	/// </summary>
	private IEnumerator EnemyActionC0()
	{
		iTween.Stop(gameObject);
		
		float playerDest=0f;
		float mirror=1f;
		
		
		// Example: an enemy at x -1.5 puts the player at 1.48, which is kept. An enemy at -0.5
		// would give 2.48, which is clamped to 2.07.
		if(transform.position.x>0f)
		{
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
			playerDest=transform.position.x-2.98f;
			
			if(playerDest<-2.07f)
			{
				playerDest=-2.07f;
			}
			
		}
		else
		{
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
			playerDest=transform.position.x+2.98f;
			
			if(playerDest>2.07f)
			{
				playerDest=2.07f;
			}
			
			// mirror is +1 when the enemy is right of centre and -1 when left. The arm offsets
			// below are multiplied by it so they always point from the player toward the enemy.
			// The pieces turn 180 degrees about y only when mirror is +1.
			mirror=-1f;
		}
			
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();

		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDest,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
	
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();
					
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE1, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject dahlarm1=(GameObject)Instantiate(Resources.Load<GameObject>("player_5_3_3"),new Vector3(playerDest+1.58f*mirror,Main.instance.mainPlayer.transform.position.y,0),Quaternion.Euler(new Vector3(0,mirror>0?180:0,0)));
		
		yield return new WaitForSeconds(0.1f);
		
		// The first piece jumps from 1.58 out to 3.54 past the player. That is what makes the arm
		// look extended.
		dahlarm1.transform.position=new Vector3(playerDest+3.54f*mirror,Main.instance.mainPlayer.transform.position.y,0);
		
		GameObject dahlarm2=(GameObject)Instantiate(Resources.Load<GameObject>("player_5_3_2"),new Vector3(playerDest+2.04f*mirror,Main.instance.mainPlayer.transform.position.y,0),Quaternion.Euler(new Vector3(0,mirror>0?180:0,0)));
		
		if(Random.Range(0,4)==0)
		{
			var voiceName="voice_mob_"+Random.Range(2,4);
			AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        	AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
		}
		
		Drink();
		
		Vector3 orgPosition=transform.position;
		
		// Two short linear tweens push the enemy up by 0.25 and then back down while it moves a
		// total of 0.55 along x, away from the player, giving a knock-back.
		iTween.MoveTo(gameObject,iTween.Hash("x",orgPosition.x+0.35f*mirror,"y",orgPosition.y+0.25f,"time",0.2f,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.1f);
		
		Destroy(dahlarm2);
		// The arm shrinks back. The middle piece is removed, and the first piece goes back to 1.58
		// before it too is destroyed 0.05 s later.
		dahlarm1.transform.position=new Vector3(playerDest+1.58f*mirror,Main.instance.mainPlayer.transform.position.y,0);
		
		yield return new WaitForSeconds(0.05f);
		
		Destroy(dahlarm1);
		
		iTween.MoveTo(gameObject,iTween.Hash("x",orgPosition.x+0.55f*mirror,"y",orgPosition.y,"time",0.2f,"easetype",iTween.EaseType.linear));

		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Yopparai();
		
		yield return new WaitForSeconds(0.5f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		yield return null;
	}
	
	/// <summary>
	/// First-tap action for stage 10. The player stays in place and throws a player_8_5 object from
	/// 0.8 above itself to 0.8 above the enemy at speed 20. It waits for OnCompleteHandler, then
	/// drinks and ends in Yopparai.
	/// </summary>
	private IEnumerator EnemyActionD0()
	{
		iTween.Stop(gameObject);
		iTween.Stop(Main.instance.mainPlayer);
		
		float playerDest=0f;
		
		if(transform.position.x>0f)
		{
			playerDest=transform.position.x-0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
			
			Left();
		}
		else
		{
			playerDest=transform.position.x+0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
			
			Right();
		}
			
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();

        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE1, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject FlyingObj=(GameObject)Instantiate(Resources.Load<GameObject>("chikuwa"),new Vector3(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y+0.8f,Main.instance.mainPlayer.transform.position.z),Quaternion.Euler(Vector3.zero));
		
		string FlyingObjName="player_8_5";
		
		FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(FlyingObjName);
		
		// The thrown object is turned so its local up axis points along the flight line. Flipping
		// x scale when the player is to the right of the enemy keeps the sprite from facing
		// backwards.
		Vector3 diff = ((new Vector3(gameObject.transform.position.x, gameObject.transform.position.y+0.8f, gameObject.transform.position.z))-(new Vector3(FlyingObj.transform.position.x, FlyingObj.transform.position.y, FlyingObj.transform.position.z))).normalized;
        FlyingObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, diff); 

		if(Main.instance.mainPlayer.transform.position.x>transform.position.x)
		{
			FlyingObj.transform.localScale=new Vector3(-1f,1f,1f);
		}
		
		tweenFlg=true;

		iTween.MoveTo(FlyingObj,iTween.Hash(
		"x",transform.position.x,
		"y",transform.position.y+0.8f,
		"speed",20f,
		"oncomplete","OnCompleteHandler",
		"oncompletetarget",gameObject,
		"easetype",iTween.EaseType.linear
		));
		
		while(true)
		{
			if(!tweenFlg)break;
			yield return null;
		}
		
		Drink();
		
		if(Random.Range(0,4)==0)
		{
			if(chibi.voice==1)
			{
				var voiceName="voice_mob_"+Random.Range(0,2);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);	
				AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
			else
			{
				var voiceName="voice_mob_"+Random.Range(2,4);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);	
				AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
		}
		
		yield return new WaitForSeconds(0.2f);
		
		yield return new WaitForSeconds(0.2f);
		
		Destroy(FlyingObj);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Yopparai();
		
		yield return null;
	}
	
	private IEnumerator EnemyActionE0()
	{
		iTween.Stop(gameObject);
		
		float playerDest=0f;
		
		foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
		{
			enemy.GetComponent<SpriteRenderer>().material=Resources.Load<Material>("Sprite-Nega");
			
			iTween.Stop(enemy);
			
			if(enemy.GetComponent<Enemy>().status==0)
			{
				enemy.GetComponent<Enemy>().Stand();
			}
		}
		
		Main.instance.BGImage.GetComponent<SpriteRenderer>().material=Resources.Load<Material>("Sprite-Nega");
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().BeforeEat();
					
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE1, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject doon=UGUITools.LoadAndAddChild(Main.instance.uiroot, "Doon");
		
		if(Random.Range(0,4)==0)
		{	
			if(chibi.voice==1)
			{
				var voiceName="voice_mob_"+Random.Range(0,2);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        		AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
			else
			{
				var voiceName="voice_mob_"+Random.Range(2,4);
				AudioClip voiceClip = Resources.Load<AudioClip>(voiceName);
        		AudioSource.PlayClipAtPoint(voiceClip, Camera.main.gameObject.transform.position);
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		Destroy(doon);

		foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
		{
			enemy.GetComponent<SpriteRenderer>().material=Resources.Load<Material>("Sprite-Def");
		}
		
		Main.instance.BGImage.GetComponent<SpriteRenderer>().material=Resources.Load<Material>("Sprite-Def");
		
		if(transform.position.x>0f)
		{
			playerDest=transform.position.x-0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			playerDest=transform.position.x+0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
			
		Main.instance.mainPlayer.transform.position=new Vector3(playerDest,transform.position.y,0);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Yopparai();
		
		yield return null;
	}
	
	////戦闘後
	private IEnumerator EnemyActionA1()
	{
		float playerDest=0f;
		
		if(transform.position.x>0f)
		{
			playerDest=transform.position.x-0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			playerDest=transform.position.x+0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
			
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDest,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
	
		yield return new WaitForSeconds(0.3f);
		
		var flyingPosX=(transform.position.x>0)?10f:-10f;
		
		var flyingPosY=transform.position.y+0.2f;
		
		if(UserData.instance.data.stage==5)
		{
			flyingPosY=7f;
			rotateFlg=true;
		}
		
		iTween.MoveTo(gameObject,iTween.Hash("x",flyingPosX,"y",flyingPosY,"time",1,"easetype",iTween.EaseType.linear));
		
		if(UserData.instance.data.stage==5)
		{
			GameObject aura=(GameObject)Instantiate(Resources.Load<GameObject>("FuneKickEffect"),new Vector3(transform.position.x,transform.position.y+0.5f,0),Quaternion.Euler(new Vector3(0,0,0)));
			
			Destroy(aura,3f);
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);

        yield return new WaitForSeconds(0.75f);
		
		// Tutorial step 21 moves to 40 here. That is still within the range where OnClick only
		// lets tutoenemy through.
		if(UserData.instance.data.tutoProgress==21)
	    {
	        UserData.instance.data.tutoProgress=40;
	    }
		
		// Alpha 0 hides the enemy for the last 0.2 s before it is destroyed, while its knock-back
		// tween is still running.
		GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
		
        yield return new WaitForSeconds(0.2f);
		
		Main.instance.BGImage.GetComponent<SpriteRenderer>().color=Color.white;
		
		// standCancelFlg is cleared before Stand in every finishing action. Stand is called right
		// after it.
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		// Clearing playerMoving lets OnClick accept taps on other enemies again.
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stage 2. The player is placed off screen at x ±6.8 on the far side from
	/// the enemy, at the enemy's height, and dashes onto it in 0.3 s. Smoke follows, and the enemy
	/// is thrown to x ±10 in 0.5 s with fire trailing 0.7 above it. About 0.97 s later the player
	/// stands and the enemy is destroyed.
	/// </summary>
	private IEnumerator EnemyActionB1()
	{
		float playerSide=0f;
		
		if(transform.position.x>0f)
		{
			playerSide=-1;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();

			Main.instance.mainPlayer.transform.position=new Vector3(-6.8f,transform.position.y,0);
		}
		else
		{
			playerSide=1;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
			
			Main.instance.mainPlayer.transform.position=new Vector3(6.8f,transform.position.y,0);
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",transform.position.x,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.18f);
		
		// The smoke is tilted and mirrored to match the dash direction; it is kept in sync through
		// playerSide's ±1.
		if(playerSide==-1)
		{
			GameObject smoke=(GameObject)Instantiate(Resources.Load<GameObject>("CycleSmoke"),new Vector3(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y,0),Quaternion.Euler(new Vector3(330,0,0)));
			
			Destroy(smoke,5f);
		}
		else
		{
			GameObject smoke=(GameObject)Instantiate(Resources.Load<GameObject>("CycleSmoke"),new Vector3(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y,0),Quaternion.Euler(new Vector3(-30,180,0)));
			
			Destroy(smoke,5f);
		}
		
		yield return new WaitForSeconds(0.02f);
		
        AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		var flyingPosX=(transform.position.x>0)?10f:-10f;
		
		iTween.MoveTo(gameObject,iTween.Hash("x",flyingPosX,"y",transform.position.y,"time",0.5,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.05f);
		
		GameObject bikeFire=(GameObject)Instantiate(Resources.Load<GameObject>("BikeFire"),new Vector3(transform.position.x,transform.position.y+0.7f,0),Quaternion.Euler(new Vector3(0,0,0)));
			
		Destroy(bikeFire,0.5f);
		
        yield return new WaitForSeconds(0.5f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		yield return new WaitForSeconds(0.2f);
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stages 3 and 7. The player walks up to 0.9 from the enemy, then the
	/// enemy disappears in a stage-specific way. Stage 7 shakes the player and shrinks the enemy to
	/// zero over 0.75 s before hiding it. Stage 3 hides it at once and waits 0.3 s. Both then wait
	/// 0.5 s, stand the player, free input and destroy the enemy.
	/// </summary>
	private IEnumerator EnemyActionC1()
	{
		float playerDestX=0f;

		if(transform.position.x>0f)
		{
			playerDestX=transform.position.x-0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			playerDestX=transform.position.x+0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDestX,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		if(UserData.instance.data.stage==7)
		{
			StartCoroutine(EnemyActionC1_2());
		
			iTween.ScaleTo(gameObject,iTween.Hash("x",0f,"y",0f,"time",0.75f,"easetype",iTween.EaseType.linear));
			
			yield return new WaitForSeconds(0.75f);
			
			GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
		}
		
		if(UserData.instance.data.stage==3)
		{
			GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
			
			yield return new WaitForSeconds(0.3f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Six alternating ±0.3 x tweens of 0.15 s each, every one measured from where the player is
	/// when it starts. Each waits out the one before, so the offsets cancel and the player ends
	/// near its start. Only x is given, so y is left alone. The whole shake lasts about 0.75 s, the
	/// same as the stage 7 shrink.
	/// </summary>
	private IEnumerator EnemyActionC1_2()
	{
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x+0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x-0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x+0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x-0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x+0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x-0.3,"time",0.15f,"easetype",iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Finishing action for stages 8 and 9. The player walks up to 0.5 from the enemy. The enemy
	/// then flies along a two-point path that ends at the fixed point (1.52, -1.9) in 0.3 s. It
	/// then shrinks to 0.7 while spinning as TopImage shakes, and is destroyed after 1 s.
	/// </summary>
	private IEnumerator EnemyActionD1()
	{
		float playerDestX=0f;

		if(transform.position.x>0f)
		{
			playerDestX=transform.position.x-0.5f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			playerDestX=transform.position.x+0.5f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDestX,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		// ZOrder2D is turned off before the sorting order is set to 10000, so the flying enemy
		// keeps that order for the rest of its life.
		GetComponent<ZOrder2D>().enabled=false;
		GetComponent<SpriteRenderer>().sortingOrder=10000;
		
		Vector3[] movepath=new Vector3[2];
		
		movepath[0].Set(transform.localPosition.x+playerDestX,transform.localPosition.y+2f,0);
		movepath[1].Set(1.52f,-1.9f,0);
		
		iTween.MoveTo(gameObject,iTween.Hash("path",movepath,"time",0.3f,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.3f);
		
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.7f,"y",0.7f,"time",1f,"easetype",iTween.EaseType.linear));
		rotateFlg=true;
		
		iTween.ShakeScale(Main.instance.TopImage,iTween.Hash("x",0.1f,"y",0.1f,"time",1f));
		
		yield return new WaitForSeconds(1f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stage 4. The player walks up and throws a player_3_10 object along an
	/// arc 1 unit above the enemy down onto it in 0.5 s. At 0.4 s fire appears on the enemy and the
	/// thrown object is destroyed. The enemy is then flung to one of six fixed spots while the fire
	/// fades and smoke rises.
	/// </summary>
	private IEnumerator EnemyActionE1()
	{
		float playerDestX=0f;

		if(transform.position.x>0f)
		{
			playerDestX=transform.position.x-0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			playerDestX=transform.position.x+0.9f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",playerDestX,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
			
		GameObject FlyingObj=(GameObject)Instantiate(Resources.Load<GameObject>("chikuwa"),Main.instance.mainPlayer.transform.position,Quaternion.Euler(Vector3.zero));
			
		FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("player_3_10");
		
		FlyingObj.transform.position=Main.instance.mainPlayer.transform.position;
		
		Vector3[] movepath=new Vector3[2];
		
		movepath[0].Set(transform.localPosition.x,transform.localPosition.y+1f,0);
		movepath[1].Set(transform.localPosition.x,transform.localPosition.y,0);
		
		if(Main.instance.mainPlayer.transform.position.x>transform.position.x)
		{
			FlyingObj.transform.rotation=Quaternion.Euler(new Vector3(0,180,0));
		}
		
		iTween.MoveTo(FlyingObj,iTween.Hash("path",movepath,"time",0.5,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.4f);
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject FireObj=(GameObject)Instantiate(Resources.Load<GameObject>("Fire"),transform.position,Quaternion.Euler(Vector3.zero));
		
		// Sorting the fire one step above the enemy's current order keeps it drawn on top of the
		// enemy.
		FireObj.GetComponent<SpriteRenderer>().sortingOrder=gameObject.GetComponent<SpriteRenderer>().sortingOrder+1;

		iTween.ScaleTo(FireObj,iTween.Hash("x",0.3f,"y",0.3f,"time",0.4f,"easetype",iTween.EaseType.linear));
	
		Destroy(FlyingObj);
		
		yield return new WaitForSeconds(0.15f);
		
		// Each row is an x target and a y offset added to the enemy's current y. Random.Range(0,6)
		// picks rows 0 to 5. Example: row 2 sends the enemy to x -6.81, 7.87 above where it
		// stands.
		float[,] destPos=new float[,]{{-9.05f,0},{-9.05f,1.26f},{-6.81f,7.87f},{3.30f,7.93f},{9f,8.23f},{10.49f,3.80f}};
		
		int posIndex=Random.Range(0,6);

		iTween.MoveTo(gameObject,iTween.Hash("x",destPos[posIndex,0],"y",destPos[posIndex,1]+transform.position.y,"time",0.35,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.1f);
		
		FireObj.GetComponent<FadeSpriteRenderer>().Fade(1,0,0.5f);
			
		GameObject SmokeObj=(GameObject)Instantiate(Resources.Load<GameObject>("BlackSmoke"),new Vector3(FireObj.transform.position.x,FireObj.transform.position.y+0.5f,0),Quaternion.Euler(new Vector3(-90,0,0)));
		Destroy(SmokeObj,1.5f);
		
		yield return new WaitForSeconds(0.55f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stage 11, and the player does not move. A transparent player_9_5 object
	/// starts at y -7 under the enemy, fades in and rises over 1.25 s to 1 above it. It and the
	/// enemy then rise off the top over 0.8 s. Input is freed about 2.75 s after the start, and the
	/// enemy is destroyed 2 s after that.
	/// </summary>
	private IEnumerator EnemyActionF1()
	{
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
		GameObject FlyingObj=(GameObject)Instantiate(Resources.Load<GameObject>("chikuwa"),new Vector3(transform.position.x,-7,0),Quaternion.Euler(Vector3.zero));
			
		FlyingObj.GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("player_9_5");
		FlyingObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
		
		FlyingObj.GetComponent<FadeSpriteRenderer>().Fade(0,1,1.5f);
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		GameObject AuraObj=(GameObject)Instantiate(Resources.Load<GameObject>("aura"),new Vector3(transform.position.x,transform.position.y,0),Quaternion.Euler(new Vector3(270,0,0)));
	 
		Destroy(AuraObj,3);
		
		iTween.MoveTo(FlyingObj,iTween.Hash("y",transform.position.y+1f,"time",1.25,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(1.25f);
		
		iTween.MoveTo(FlyingObj,iTween.Hash("y",8.10f,"time",0.8,"easetype",iTween.EaseType.linear));
		iTween.MoveTo(gameObject,iTween.Hash("y",7f,"time",0.8,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.3f);
		
		gameObject.GetComponent<FadeSpriteRenderer>().Fade(1,0.8f,0.5f);
		
		yield return new WaitForSeconds(0.4f);
		
		yield return new WaitForSeconds(0.8f);
		
		Main.instance.playerMoving=false;
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Destroy(FlyingObj);
		Destroy(gameObject,2);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stage 6. The player rises to y 15 over 0.3 s at its current x, then
	/// drops onto the enemy's position over 0.3 s. The camera shakes, smoke appears in front at z
	/// -6.9, and the enemy is hidden, then destroyed 0.7 s later.
	/// </summary>
	private IEnumerator EnemyActionG1()
	{
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",Main.instance.mainPlayer.transform.position.x,"y",15f,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",transform.position.x,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(0.3f);
		
		iTween.ShakePosition(Camera.main.gameObject,iTween.Hash("y",0.1f,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
	
		GameObject smoke=(GameObject)Instantiate(Resources.Load<GameObject>("smoke"),new Vector3(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y,-6.9f),Quaternion.Euler(new Vector3(270,0,0)));
		Destroy(smoke,1f);
		
		GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
		
		yield return new WaitForSeconds(0.7f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Finishing action for stage 10. The player walks up to 0.5 from the enemy and a cooking-fire
	/// effect starts. The enemy then follows a path 2 units up and over onto the player's position
	/// in 0.5 s, with the sound 0.3 s in. Finally it shrinks toward 0.7 while hidden and is
	/// destroyed after 1 s.
	/// </summary>
	private IEnumerator EnemyActionH1()
	{
		float offsetX=0f;
		if(transform.position.x>0)
		{
			offsetX=-0.5f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Right();
		}
		else
		{
			offsetX=0.5f;
			
			Main.instance.mainPlayer.GetComponent<PlayerAction>().Left();
		}
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Walk();
		
		iTween.MoveTo(Main.instance.mainPlayer,iTween.Hash("x",transform.position.x+offsetX,"y",transform.position.y,"time",0.3,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds(0.3f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Eating();

		GameObject smoke=(GameObject)Instantiate(Resources.Load<GameObject>("CookingFire"),new Vector3(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y,-6.9f),Quaternion.Euler(new Vector3(-90,180,0)));
		Destroy(smoke,1.5f);
		
		GetComponent<ZOrder2D>().enabled=false;
		GetComponent<SpriteRenderer>().sortingOrder=10000;
		
		Vector3[] movepath=new Vector3[2];
		
		movepath[0].Set(transform.localPosition.x+offsetX,transform.localPosition.y+2f,0);
		movepath[1].Set(Main.instance.mainPlayer.transform.position.x,Main.instance.mainPlayer.transform.position.y,0);
		
		iTween.MoveTo(gameObject,iTween.Hash("path",movepath,"time",0.5f,"easetype",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.3f);
		
		AudioClip clip = Resources.Load(StageData.MasterByID(UserData.instance.data.stage).attackSE2, typeof(AudioClip)) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Camera.main.gameObject.transform.position);
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.7f,"y",0.7f,"time",1f,"easetype",iTween.EaseType.linear));
		
		GetComponent<SpriteRenderer>().color=new Color(1,1,1,0);
		
		yield return new WaitForSeconds(1f);
		
		Main.instance.mainPlayer.GetComponent<PlayerAction>().standCancelFlg=false;
		Main.instance.mainPlayer.GetComponent<PlayerAction>().Stand();
		
		Main.instance.playerMoving=false;
		
		Destroy(gameObject);
		
		yield return null;
	}
    
    /// <summary>
    /// Receives the iTween oncomplete of thrown objects, which is routed here by oncompletetarget.
    /// Clearing the flag releases the wait loops in EnemyActionB0 and EnemyActionD0.
    /// </summary>
    private void OnCompleteHandler()
    {
        tweenFlg=false;
    }
    
    /// <summary>
    /// iTween sends this message when a wander tween reaches its target. Stand ends the walk loop,
    /// clearing randomWalking and re-arming the timer lets Update start the next wander 1 to 4 s
    /// later, but only while status is still 0.
    /// </summary>
    private void RandomWalkCompleteHandler()//随時歩行アニメ終了時
    {
		Stand();
		randomWalking=false;
		updateRandomWalkTime();
    }
}
