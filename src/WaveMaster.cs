/*
 * Runs an enemy wave loop. Update counts down NextWaveDelay and shows the wave banner. PlanWave
 * then fills a set of parallel per-slot arrays for the current wave. A second later, SpawnWave
 * creates one enemy or drone per slot, and CheckWave polls until no slot still holds an object
 * with an Enemy component, then advances CurrentWave. PlayerPrefs flags choose between a guard/dog
 * layout and a drone-only layout, and swap guard and dog types at spawn time. When the player's
 * health reaches zero, Update clears the remaining enemies once and records the score in a
 * ten-slot local high-score table before opening the menu.
 */
using UnityEngine;

/// <summary>
/// Depends on an object named Player that carries PC2, and on menuscr being assigned; both are read
/// every frame while a game runs.
/// </summary>
public class WaveMaster : MonoBehaviour {
	
	
	/// <summary>
	/// Read only by Refresh: when set, a restarted game begins at TestingWave instead of wave 1,
	/// while the very first game still starts from CurrentWave's initial value.
	/// </summary>
	public bool isTesting;
	public int TestingWave = 1;
	
	/// <summary>
	/// 1-based wave number; PlanWave has layouts for 1 to 19 and reuses its final layout for every
	/// wave from 20 on.
	/// </summary>
	public int CurrentWave = 1;
	/// <summary>
	/// Seconds left before PlanWave runs; it starts at 3 and is set to 5 after each cleared wave,
	/// and while it is below 3 the wave banner is shown.
	/// </summary>
	private float NextWaveDelay = 3.0f;
	
	public GameObject TeleportEffect;
	/// <summary>
	/// Holds only the most recently created teleport effect, since each SpawnTeleportEffect call
	/// overwrites it.
	/// </summary>
	private GameObject SpawnedTeleportEffect2;
	public VRMenu menuscr;
	
	/// <summary>
	/// DesignSpawn pairs SpawnNodesR[pos] with RunToNodesR[pos], and the L arrays likewise, so each
	/// pair is indexed by the same pos, which reaches 4 in PlanWave; side c uses the two center
	/// nodes.
	/// </summary>
	public Transform SpawnNodeCenter;
	public Transform RunToNodeCenter;
	public Transform[] SpawnNodesR;
	public Transform[] RunToNodesR;
	public Transform[] SpawnNodesL;
	public Transform[] RunToNodesL;
	public GameObject Guard;
	public GameObject ShotgunGuard;
	public GameObject ShieldGuard;
	public GameObject HelmetGuard;
	public GameObject HelmetShotgunGuard;
	public GameObject Orc;
	public GameObject Dog;
	public GameObject Drone;
	
	/// <summary>
	/// Parallel per-slot arrays for the planned wave: index i in NextWaveName, NextWavePos,
	/// NextWaveFormation, NextWaveRunTime, FreezeTime, NextWaveDroneNodes and WaveMembers all
	/// describe the same member, and SetArrayLength reallocates them together so they share one
	/// length.
	/// </summary>
	public string[] NextWaveName;
	public Transform[] NextWavePos;
	public Transform[] NextWaveFormation;
	public float[] NextWaveRunTime;
	/// <summary>
	/// Filled by the spawn methods with the created objects; CheckWave and the loss cleanup in
	/// Update read it.
	/// </summary>
	public GameObject[] WaveMembers;
	public float[] FreezeTime;
	/// <summary>
	/// IsWaveSpawned gates CheckWave polling, checkWaveDelay is the time until the next poll, and
	/// WaveSpawnDelay is the one-second gap between the teleport effects and SpawnWave.
	/// </summary>
	private bool IsWaveSpawned = false;
	private float checkWaveDelay = 0;
	private float WaveSpawnDelay = 0;
	private PC2 pcscr;
	
	public GameObject Loser;
	private bool pcIsLoser = false;
	/// <summary>
	/// Makes the loss handling in Update run once per game; Refresh clears it.
	/// </summary>
	private bool hasStoredLoss = false;
	
	public Transform[] TransitNodesOutR;
	public Transform[] TransitNodesInR;
	public Transform[] TransitNodesOutL;
	public Transform[] TransitNodesInL;
	
	/// <summary>
	/// Prefab carrying ActivateAfterDelay, used to reactivate a member that was spawned inactive
	/// once its FreezeTime has passed.
	/// </summary>
	public GameObject SpawnUnfreezer;
	
	public Transform[] OldDroneSpawnsR;
	public Transform[] OldDroneSpawnsC;
	public Transform[] OldDroneSpawnsL;
	public Transform[] OldDroneTransitR;
	public Transform[] OldDroneTransitC;
	public Transform[] OldDroneTransitL;
	/// <summary>
	/// Eight combat node sets selected by index 0 to 7 in SpawnDrone; each set needs at least four
	/// entries because a random index from 0 to 3 is read from it.
	/// </summary>
	public Transform[] DroneFightNodes1;
	public Transform[] DroneFightNodes2;
	public Transform[] DroneFightNodes3;
	public Transform[] DroneFightNodes4;
	public Transform[] DroneFightNodes5;
	public Transform[] DroneFightNodes6;
	public Transform[] DroneFightNodes7;
	public Transform[] DroneFightNodes8;
	/// <summary>
	/// Combat node set index per slot; it stays 0 for non-drone slots.
	/// </summary>
	public int[] NextWaveDroneNodes;
	/// <summary>
	/// Drone spawn and transit points indexed by DesignDrone's pos, which reaches 3 in PlanWave.
	/// </summary>
	public Transform[] DroneSpawnsR;
	public Transform[] DroneSpawnsL;
	public Transform[] DroneTransitR;
	public Transform[] DroneTransitL;
	
	
	void Awake () {
	// The lookup by name happens once; Update and MakeNoise then use pcscr throughout, so the
	// scene needs an object named Player carrying PC2.
	pcscr = GameObject.Find("Player").GetComponent<PC2>();
	// Links the EnemyNode graph once, before any wave is planned.
	SetTransitNodes();
	}
	
	void Update () {
		// Everything in this branch runs only while the player is alive; the else branch handles
		// the loss.
		if (pcscr.health > 0){

	// Timeline after a cleared wave: NextWaveDelay is 5, the banner and sound appear about 2 s
	// later when it drops below 3, PlanWave runs at 0 and shows teleport effects, SpawnWave
	// follows 1 s later, and the first CheckWave comes 1 s after that.
	if (NextWaveDelay > 0)
	{
		NextWaveDelay -= 1*Time.deltaTime;
		
		
			if (NextWaveDelay < 3)
			{
			// Checked every frame while the countdown is below 3, but the banner and its 2D sound
			// are triggered only while the banner object is inactive, so they are not restarted
			// while it is showing.
			if (!menuscr.NewWave.activeSelf){
			menuscr.ShowNewWave(CurrentWave);
			
			MakeNoise(gameObject.transform.position, false, 1, pcscr.sounds[12],0,0);
			}
			
			}
			
		// PlanWave sets NextWaveDelay to 0, so this countdown block stops running until CheckWave
		// sets a new delay.
		if (NextWaveDelay <= 0){
		PlanWave();
		}
	}
		// Counts down the one-second gap that PlanWave opened; SpawnWave sets it back to 0.
		if (WaveSpawnDelay > 0)
		{
			WaveSpawnDelay -= 1*Time.deltaTime;
			if (WaveSpawnDelay <= 0){
				SpawnWave();
			}
		}	
	
		// Polls CheckWave at the interval it chose rather than on every frame.
		if (IsWaveSpawned){
		checkWaveDelay -= 1*Time.deltaTime;
		if (checkWaveDelay <= 0){
			CheckWave();
		}
		}
		
		}
		else
		{
			// Runs once per loss: hasStoredLoss is set at once and stays true until Refresh.
			if (!pcIsLoser && !hasStoredLoss)
			{
				hasStoredLoss = true;
				for (int i = 0; i < WaveMembers.Length;i++)
				{
					// Only objects still carrying an Enemy component are destroyed; Unity's null
					// comparison also skips members that were already destroyed.
					if (WaveMembers[i] != null && WaveMembers[i].GetComponent<Enemy>() != null)
					{
						Destroy(WaveMembers[i]);
					}
				}
										
					int newScore = pcscr.Score;
					bool isHighScore = false;
					
					// The table is touched only when the LoggingScores preference is 1; otherwise
					// isHighScore stays false and the game-over screen opens.
					if (PlayerPrefs.GetInt("LoggingScores")== 1)
					{
					
					
					// Slots 0 to 9 are tested in order and the score takes the first slot it
					// strictly beats. Missing keys read as 0, so on an empty table any positive
					// score takes slot 0, while a score of 0 or a tie never enters. Example:
					// stored 900, 500, 300 with a score of 400 fails slots 0 and 1 and takes slot
					// 2, and the old 300 moves to slot 3.
					if (newScore > PlayerPrefs.GetInt("LocalHighScore0"))
					{
						// The shift must run before slot startNum is overwritten, or its old entry
						// would be lost.
						BumpScores(0,PlayerPrefs.GetInt("LocalHighScore0"));
						PlayerPrefs.SetInt("LocalHighScore0",newScore);
						PlayerPrefs.SetInt("LocalCrits0",pcscr.Crits);
						isHighScore = true;
						// HighScoreID tells the menu which slot received the new entry.
						menuscr.HighScoreID = 0;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore1"))
					{
						BumpScores(1,PlayerPrefs.GetInt("LocalHighScore1"));
						PlayerPrefs.SetInt("LocalHighScore1",newScore);
						PlayerPrefs.SetInt("LocalCrits1",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 1;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore2"))
					{
						BumpScores(2,PlayerPrefs.GetInt("LocalHighScore2"));
						PlayerPrefs.SetInt("LocalHighScore2",newScore);
						PlayerPrefs.SetInt("LocalCrits2",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 2;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore3"))
					{
						BumpScores(3,PlayerPrefs.GetInt("LocalHighScore3"));
						PlayerPrefs.SetInt("LocalHighScore3",newScore);
						PlayerPrefs.SetInt("LocalCrits3",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 3;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore4"))
					{
						BumpScores(4,PlayerPrefs.GetInt("LocalHighScore4"));
						PlayerPrefs.SetInt("LocalHighScore4",newScore);
						PlayerPrefs.SetInt("LocalCrits4",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 4;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore5"))
					{
						BumpScores(5,PlayerPrefs.GetInt("LocalHighScore5"));
						PlayerPrefs.SetInt("LocalHighScore5",newScore);
						PlayerPrefs.SetInt("LocalCrits5",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 5;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore6"))
					{
						BumpScores(6,PlayerPrefs.GetInt("LocalHighScore6"));
						PlayerPrefs.SetInt("LocalHighScore6",newScore);
						PlayerPrefs.SetInt("LocalCrits6",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 6;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore7"))
					{
						BumpScores(7,PlayerPrefs.GetInt("LocalHighScore7"));
						PlayerPrefs.SetInt("LocalHighScore7",newScore);
						PlayerPrefs.SetInt("LocalCrits7",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 7;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore8"))
					{
						BumpScores(8,PlayerPrefs.GetInt("LocalHighScore8"));
						PlayerPrefs.SetInt("LocalHighScore8",newScore);
						PlayerPrefs.SetInt("LocalCrits8",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 8;
					}
					else if (newScore > PlayerPrefs.GetInt("LocalHighScore9"))
					{
						// Last slot: there is nothing below it to shift, so the old slot 9 entry
						// is simply replaced.
						PlayerPrefs.SetInt("LocalHighScore9",newScore);
						PlayerPrefs.SetInt("LocalCrits9",pcscr.Crits);
						isHighScore = true;
						menuscr.HighScoreID = 9;
					}
					}
					// A new table entry opens the keyboard; any other outcome, including logging
					// being off, opens the game-over screen.
					if (isHighScore){menuscr.OpenKeyboard();}
					else{menuscr.OpenGameOverScreen();}
					
					menuscr.ItsClobberinTime = false;
					hasStoredLoss = true;
			}
		}				
	}
	
	/// <summary>
	/// Moves score, crits and name entries from slots startNum through 8 down one place and drops
	/// slot 9. It walks from 9 toward startNum so each slot is read before it is overwritten: for
	/// startNum 7 it copies 8 into 9, then 7 into 8. A startNum of 9 copies nothing.
	/// </summary>
	void BumpScores(int startNum,int OldHigh){
	for(int i = 9; i > startNum; i --)
	{
		int ConvertedID = i - 1;
		print("i: " + i + "upscore: " + ConvertedID);
		PlayerPrefs.SetInt("LocalHighScore" + i, PlayerPrefs.GetInt("LocalHighScore" + ConvertedID));
		PlayerPrefs.SetInt("LocalCrits" + i, PlayerPrefs.GetInt("LocalCrits" + ConvertedID));
		PlayerPrefs.SetString("ScoreName" + i, PlayerPrefs.GetString("ScoreName" + ConvertedID));
	}
	}
	/// <summary>
	/// Links EnemyNode neighbors into one chain running through the left nodes, the center node and
	/// the right nodes. Within each side, Out moves to the next higher index and In to the next
	/// lower one, with node 0's In being the center; the center's Out is R[0] and its In is L[0].
	/// Each link also gets the transit Transform for that move. Each transit array must be at least
	/// as long as its RunToNodes array, and the In arrays need at least two entries.
	/// </summary>
	void SetTransitNodes()
	{
	// The center node is linked first, using index 0 of each side array and of TransitNodesOutR
	// and TransitNodesOutL.
	EnemyNode CenterNode = RunToNodeCenter.gameObject.GetComponent<EnemyNode>();
	CenterNode.OutNeighbor = RunToNodesR[0].gameObject.GetComponent<EnemyNode>();
	CenterNode.InNeighbor = RunToNodesL[0].gameObject.GetComponent<EnemyNode>();
	CenterNode.OutNode = TransitNodesOutR[0];
	CenterNode.InNode = TransitNodesOutL[0];
	
	for(int i = 0; i < RunToNodesL.Length; i++)
	{
	
		// A null slot gets no links of its own, but lookups from adjacent slots still read it, so
		// those adjacent slots must be assigned.
		if (RunToNodesL[i] != null)
		{
		EnemyNode NodeScr = RunToNodesL[i].gameObject.GetComponent<EnemyNode>();
		NodeScr.Side = "Left";
		// NodeID is the node's index in its side array, the same pos that DesignSpawn uses.
		NodeScr.NodeID = i;
		// The last node of a side gets no Out link here.
		if (i+1 < RunToNodesL.Length){
		NodeScr.OutNeighbor = RunToNodesL[i+1].gameObject.GetComponent<EnemyNode>();
		NodeScr.OutNode = TransitNodesOutL[i+1];
		}
		
		// Node 0's inward link is the center node paired with TransitNodesInL[1]; deeper nodes are
		// paired with TransitNodesInL[i].
		if (i == 0){
		NodeScr.InNeighbor = RunToNodeCenter.gameObject.GetComponent<EnemyNode>();
		NodeScr.InNode = TransitNodesInL[1];
		}
		else{
		NodeScr.InNeighbor = RunToNodesL[i-1].gameObject.GetComponent<EnemyNode>();
		NodeScr.InNode = TransitNodesInL[i];
		}
		}
	}
	// Same linking for the right side, using the R arrays.
	for(int i = 0; i < RunToNodesR.Length; i++)
	{
		if (RunToNodesR[i] != null)
		{
		EnemyNode NodeScr = RunToNodesR[i].gameObject.GetComponent<EnemyNode>();
		NodeScr.Side = "Right";
		NodeScr.NodeID = i;
		if (i+1 < RunToNodesR.Length){
		NodeScr.OutNeighbor = RunToNodesR[i+1].gameObject.GetComponent<EnemyNode>();
		NodeScr.OutNode = TransitNodesOutR[i+1];
		}
		
		if (i == 0){
		NodeScr.InNeighbor = RunToNodeCenter.gameObject.GetComponent<EnemyNode>();
		NodeScr.InNode = TransitNodesInR[1];
		}
		else{
		NodeScr.InNeighbor = RunToNodesR[i-1].gameObject.GetComponent<EnemyNode>();
		NodeScr.InNode = TransitNodesInR[i];
		}
		}
	}
		
	}
	
	/// <summary>
	/// Fills the slot arrays for CurrentWave: waves 1 to 19 each match one block by equality, and
	/// 20 or more matches the last. The mixed layout is used if guards or dogs are enabled in
	/// PlayerPrefs, and the drone-only layout otherwise. DesignSpawn takes (slot, type, side r/l/c,
	/// node index, freeze seconds), and DesignDrone adds a combat node set. Afterwards it starts
	/// the one-second spawn gap and shows teleport effects.
	/// </summary>
	void PlanWave(){
	if (CurrentWave == 1)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		// SetArrayLength must come first, because it reallocates the arrays that the Design calls
		// write into, and its length must cover every slot index used below.
		SetArrayLength(1);
		DesignSpawn(0,"Guard","c",0,0);
		}
		else{
		SetArrayLength(1);
		DesignDrone(0,"Drone","r",0,0,0);
		}
	}
	if (CurrentWave == 2)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(3);
		DesignSpawn(0,"Guard","c",0,0);
		DesignSpawn(1,"Guard","r",2,1);
		DesignDrone(2,"Drone","r",0,0,0);
		}
		else{
		SetArrayLength(3);
		DesignDrone(0,"Drone","r",0,0,0);
		DesignDrone(1,"Drone","r",1,0,1);
		DesignDrone(2,"Drone","l",0,0,2);
		}
	}
	if (CurrentWave == 3)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(4);
		DesignSpawn(0,"Guard","r",1,1);
		DesignSpawn(1,"Guard","r",2,1.6f);
		DesignSpawn(2,"HelmetShotgunGuard","l",2,1f);
		DesignSpawn(3,"Guard","r",3,0);
		}
		else{
		SetArrayLength(4);
		DesignDrone(0,"Drone","r",0,0.3f,0);
		DesignDrone(1,"Drone","r",1,0,1);
		DesignDrone(2,"Drone","r",2,0.2f,2);
		DesignDrone(3,"Drone","l",0,0,3);
		}
	}
	if (CurrentWave == 4)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignDrone(0,"Drone","l",0,0,0);
		DesignSpawn(1,"Guard","r",0,1);
		DesignSpawn(2,"Guard","r",1,0);
		DesignSpawn(3,"Guard","r",2,2);
		DesignSpawn(4,"Guard","l",1,0);
		DesignDrone(5,"Drone","l",1,4,2);
		DesignDrone(6,"Drone","l",2,8,1);
		}
		else{
		SetArrayLength(7);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",2,1f,1);
		DesignDrone(2,"Drone","l",1,2f,2);
		DesignDrone(3,"Drone","l",0,6f,3);
		DesignDrone(4,"Drone","r",0,10f,2);
		DesignDrone(5,"Drone","r",1,12f,0);
		DesignDrone(6,"Drone","l",0,14f,1);
		}
	}
	if (CurrentWave == 5)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"HelmetGuard","c",0,1);
		DesignSpawn(1,"ShotgunGuard","r",0,1.3f);
		DesignSpawn(2,"Guard","r",1,0);
		DesignSpawn(3,"ShotgunGuard","l",0,0.75f);
		DesignSpawn(4,"HelmetGuard","l",1,1.5f);
		DesignDrone(5,"Drone","r",0,0,2);
		DesignDrone(6,"Drone","r",1,2,3);
		}
		else{
		SetArrayLength(7);
		DesignDrone(0,"Drone","l",0,0f,0);
		DesignDrone(1,"Drone","l",2,0f,1);
		DesignDrone(2,"Drone","l",3,1f,2);
		DesignDrone(3,"Drone","l",1,3f,3);
		DesignDrone(4,"Drone","r",0,10f,2);
		DesignDrone(5,"Drone","r",1,12f,1);
		DesignDrone(6,"Drone","r",2,11f,0);
		}
	}
	if (CurrentWave == 6)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"Guard","c",0,2f);
		DesignSpawn(1,"Guard","r",1,1f);
		DesignSpawn(2,"Guard","r",4,0f);
		DesignSpawn(3,"Guard","l",1,2f);
		DesignSpawn(4,"Guard","l",4,1.5f);
		DesignDrone(5,"Drone","l",0,0.2f,3);
		DesignDrone(6,"Drone","l",1,0.2f,2);
		}
		else{
		SetArrayLength(7);
		DesignDrone(0,"Drone","r",0,10f,0);
		DesignDrone(1,"Drone","r",2,10f,1);
		DesignDrone(2,"Drone","l",0,0f,2);
		DesignDrone(3,"Drone","l",1,0f,3);
		DesignDrone(4,"Drone","l",2,0f,1);
		DesignDrone(5,"Drone","l",0,5f,0);
		DesignDrone(6,"Drone","r",3,10f,3);
		}
	}
		if (CurrentWave == 7)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(6);
		DesignSpawn(0,"HelmetShotgunGuard","r",2,0f);
		DesignSpawn(1,"Guard","r",3,2);
		DesignSpawn(2,"HelmetGuard","r",4,1);
		DesignSpawn(3,"ShotgunGuard","l",2,0.5f);
		DesignSpawn(4,"Guard","l",3,2);
		DesignSpawn(5,"HelmetGuard","l",4,1);
		}
		else{
		SetArrayLength(8);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","r",3,0f,3);
		DesignDrone(4,"Drone","r",0,10f,0);
		DesignDrone(5,"Drone","r",1,10f,3);
		DesignDrone(6,"Drone","r",2,10f,1);
		DesignDrone(7,"Drone","r",3,10f,2);
		}
	}
		if (CurrentWave == 8)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(5);
		DesignSpawn(0,"Dog","c",0,2f);
		DesignSpawn(1,"ShotgunGuard","r",0,0f);
		DesignSpawn(2,"HelmetShotgunGuard","r",2,1f);
		DesignSpawn(3,"HelmetGuard","r",3,2);
		DesignSpawn(4,"HelmetGuard","l",4,0f);
		}
		else{
		SetArrayLength(8);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","l",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","l",0,10f,0);
		DesignDrone(5,"Drone","r",1,10f,3);
		DesignDrone(6,"Drone","l",2,11f,1);
		DesignDrone(7,"Drone","r",3,12f,2);
		}
	}
		if (CurrentWave == 9)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(8);
		DesignSpawn(0,"HelmetShotgunGuard","c",0,1f);
		DesignSpawn(1,"Dog","r",1,0f);
		DesignSpawn(2,"ShotgunGuard","r",3,2);
		DesignSpawn(3,"Guard","r",4,1);
		DesignSpawn(4,"ShotgunGuard","l",3,2);
		DesignDrone(5,"Drone","l",0,0.2f,3);
		DesignDrone(6,"Drone","l",1,0.2f,2);
		DesignDrone(7,"Drone","l",2,0.2f,1);
		}
		else{
		SetArrayLength(10);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","l",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","l",0,10f,0);
		DesignDrone(5,"Drone","r",1,10f,3);
		DesignDrone(6,"Drone","l",2,11f,1);
		DesignDrone(7,"Drone","r",3,12f,2);
		DesignDrone(8,"Drone","r",1,20f,0);
		DesignDrone(9,"Drone","r",2,21f,2);
		}
	}
		if (CurrentWave == 10)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(9);
		DesignSpawn(0,"Guard","c",0,0f);
		DesignSpawn(1,"Dog","r",0,2f);
		DesignSpawn(2,"HelmetShotgunGuard","r",1,0f);
		DesignSpawn(3,"HelmetGuard","r",2,1);
		DesignSpawn(4,"Dog","r",4,2f);
		DesignSpawn(5,"Guard","l",0,1);
		DesignSpawn(6,"HelmetShotgunGuard","l",1,2f);
		DesignSpawn(7,"HelmetGuard","l",3,1f);
		DesignDrone(8,"Drone","l",1,8,2);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 11)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(5);
		DesignSpawn(0,"HelmetShotgunGuard","c",0,0f);
		DesignSpawn(1,"Dog","r",1,1f);
		DesignSpawn(2,"Guard","r",2,4f);
		DesignSpawn(3,"Dog","l",1,1f);
		DesignSpawn(4,"Guard","l",2,4f);
		}
		else{
		SetArrayLength(9);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		}
	}
		if (CurrentWave == 12)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"Dog","c",0,0f);
		DesignSpawn(1,"Dog","r",1,1f);
		DesignSpawn(2,"Dog","l",1,1f);
		DesignSpawn(3,"Guard","r",2,4f);
		DesignSpawn(4,"Guard","r",3,10f);
		DesignSpawn(5,"Guard","l",2,4f);
		DesignSpawn(6,"Guard","l",3,10f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 13)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"Dog","r",4,0f);
		DesignSpawn(1,"Guard","r",3,1f);
		DesignSpawn(2,"Guard","r",2,1.5f);
		DesignSpawn(3,"Guard","r",1,2f);
		DesignSpawn(4,"Guard","r",0,2.5f);
		DesignDrone(5,"Drone","r",0,4,2);
		DesignDrone(6,"Drone","r",1,4,1);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 14)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"Dog","c",0,0f);
		DesignSpawn(1,"HelmetGuard","r",2,3f);
		DesignSpawn(2,"HelmetGuard","r",3,2f);
		DesignSpawn(3,"HelmetGuard","r",4,1f);
		DesignSpawn(4,"HelmetGuard","l",2,3f);
		DesignSpawn(5,"HelmetGuard","l",3,2f);
		DesignSpawn(6,"HelmetGuard","l",4,1f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 15)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(10);
		DesignDrone(0,"Drone","r",0,0,0);
		DesignDrone(1,"Drone","r",1,2f,1);
		DesignDrone(2,"Drone","l",0,3f,2);
		DesignDrone(3,"Drone","l",1,1f,3);
		DesignDrone(4,"Drone","r",2,12f,0);
		DesignDrone(5,"Drone","r",3,10f,1);
		DesignDrone(6,"Drone","l",2,11f,2);
		DesignDrone(7,"Drone","l",3,13f,3);
		DesignSpawn(8,"Guard","c",0,8f);
		DesignSpawn(9,"Guard","l",1,16f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 16)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(7);
		DesignSpawn(0,"Dog","r",2,2f);
		DesignSpawn(1,"HelmetShotgunGuard","r",0,0f);
		DesignSpawn(2,"HelmetGuard","r",1,2.5f);
		DesignSpawn(4,"HelmetShotgunGuard","l",0,3f);
		DesignSpawn(5,"HelmetGuard","l",1,1f);
		DesignSpawn(6,"Dog","l",2,4f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 17)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(4);
		DesignSpawn(0,"Dog","r",4,0f);
		DesignSpawn(1,"Dog","l",2,.5f);
		DesignSpawn(2,"Dog","r",1,1f);
		DesignSpawn(3,"Dog","c",0,1.5f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 18)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(6);
		DesignSpawn(0,"Dog","r",2,5f);
		DesignSpawn(1,"Dog","l",2,5f);
		DesignDrone(2,"Drone","r",0,0,3);
		DesignDrone(3,"Drone","r",2,2f,1);
		DesignDrone(4,"Drone","l",0,0f,2);
		DesignDrone(5,"Drone","l",2,3f,0);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		if (CurrentWave == 19)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(9);
		DesignSpawn(0,"ShotgunGuard","c",0,0f);
		DesignSpawn(1,"Guard","r",1,1f);
		DesignSpawn(2,"Guard","r",2,2f);
		DesignSpawn(3,"Guard","r",3,3f);
		DesignSpawn(4,"Guard","l",1,1f);
		DesignSpawn(5,"Guard","l",2,2f);
		DesignSpawn(6,"Guard","l",3,3f);
		DesignSpawn(7,"ShotgunGuard","r",4,5f);
		DesignSpawn(8,"ShotgunGuard","l",4,5f);
		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
		// With guards or dogs enabled, this is the largest layout: 13 slots, two of them drones.
		if (CurrentWave >= 20)
	{
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs")== 1){
		SetArrayLength(13);
		DesignSpawn(0,"HelmetShotgunGuard","c",0,0f);
		DesignSpawn(1,"Dog","r",0,4f);
		DesignSpawn(2,"HelmetShotgunGuard","r",1,10f);
		DesignSpawn(3,"Dog","r",2,11f);
		DesignSpawn(4,"HelmetShotgunGuard","r",3,2f);
		DesignSpawn(5,"HelmetShotgunGuard","r",4,7f);
		DesignSpawn(6,"Dog","l",0,8f);
		DesignSpawn(7,"HelmetShotgunGuard","l",1,6f);
		DesignSpawn(8,"HelmetShotgunGuard","l",2,3f);
		DesignSpawn(9,"HelmetShotgunGuard","l",3,9f);
		DesignSpawn(10,"HelmetShotgunGuard","l",4,5f);
		DesignDrone(11,"Drone","l",0,6,1);
		DesignDrone(12,"Drone","l",1,8,2);

		}
		else{
		SetArrayLength(12);
		DesignDrone(0,"Drone","r",0,0f,0);
		DesignDrone(1,"Drone","r",1,0f,1);
		DesignDrone(2,"Drone","r",2,0f,2);
		DesignDrone(3,"Drone","l",3,0f,3);
		DesignDrone(4,"Drone","r",0,12f,0);
		DesignDrone(5,"Drone","l",1,12f,1);
		DesignDrone(6,"Drone","l",2,13f,2);
		DesignDrone(7,"Drone","r",3,13f,3);
		DesignDrone(8,"Drone","r",0,25f,0);
		DesignDrone(9,"Drone","r",1,26f,1);
		DesignDrone(10,"Drone","r",2,25f,2);
		DesignDrone(11,"Drone","l",3,25f,3);
		}
	}
	
	// SpawnWave runs when this reaches 0 in Update, one second after the teleport effects appear.
	WaveSpawnDelay = 1;

	NextWaveDelay = 0;
	
	// Effects are placed at each planned spawn position, so this call must follow the Design
	// calls.
	SpawnTeleports();
	}
	
	/// <summary>
	/// Creates one member per fully described slot and skips any slot whose name, position or
	/// formation is null, such as a side other than c, r or l. Drone slots also reach Spawn, where
	/// no branch matches Drone, so each drone is created only once. Afterwards it arms the first
	/// CheckWave one second out.
	/// </summary>
	void SpawnWave()
	{
		for(int i = 0; i < NextWaveName.Length; i++)
		{
			if (NextWaveName[i] != null && NextWavePos[i] != null && NextWaveFormation[i] != null){
				if (NextWaveName[i] == "Drone"){
				SpawnDrone(NextWavePos[i],NextWaveFormation[i],NextWaveDroneNodes[i],i,FreezeTime[i]);
				}
				Spawn(NextWaveName[i],NextWavePos[i],NextWaveFormation[i],NextWaveRunTime[i],i,FreezeTime[i]);
			}
		}
		WaveSpawnDelay = 0;
		checkWaveDelay = 1;
		IsWaveSpawned = true;
	}
	
	/// <summary>
	/// Creates a drone at the spawn node itself, with no height offset, but only when SpawnDrones
	/// is 1. It is recorded in WaveMembers and given a combat node set and a random starting node.
	/// With the preference off, the slot stays null and CheckWave ignores it.
	/// </summary>
	void SpawnDrone(Transform spawnNode, Transform transit, int fightNodes, int MemberNumber, float delay)
	{
			if (PlayerPrefs.GetInt("SpawnDrones")== 1){
			GameObject dr = Instantiate(Drone, spawnNode.position , spawnNode.rotation) as GameObject;
			dr.name = "Drone";
			Drone NewD = dr.GetComponent<Drone>();
			NewD.MoveToFromSpawn = transit;
			NewD.action = 0;
			WaveMembers[MemberNumber] = dr;
			// Set numbers 0 to 7 map to DroneFightNodes1 through DroneFightNodes8; any other value
			// leaves CombatNodes unassigned here.
			if (fightNodes == 0){NewD.CombatNodes = DroneFightNodes1; }
			else if (fightNodes == 1){NewD.CombatNodes = DroneFightNodes2; }
			else if (fightNodes == 2){NewD.CombatNodes = DroneFightNodes3; }
			else if (fightNodes == 3){NewD.CombatNodes = DroneFightNodes4; }
			else if (fightNodes == 4){NewD.CombatNodes = DroneFightNodes5; }
			else if (fightNodes == 5){NewD.CombatNodes = DroneFightNodes6; }
			else if (fightNodes == 6){NewD.CombatNodes = DroneFightNodes7; }
			else if (fightNodes == 7){NewD.CombatNodes = DroneFightNodes8; }
			
			// Integer Random.Range excludes its upper bound, so the index is 0 to 3 and the chosen
			// set needs at least four nodes.
			int NewFormIndex = Random.Range(0,4);
			
			NewD.FormationNode = NewD.CombatNodes[NewFormIndex];
			
			// currentNode gets the same index that chose FormationNode.
			NewD.currentNode = NewFormIndex;
			
			// A delayed drone is deactivated, and an ActivateAfterDelay object is left at the
			// spawn point holding the delay and the drone, so the drone appears later; a zero
			// delay leaves it active at once.
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = dr.gameObject;
			dr.SetActive(false);
			}
			}
	}
	
	/// <summary>
	/// Plays a clip by creating PC2's 2D or 3D sound prefab at spot, and creates nothing while
	/// SoundOn is false. The volume is vol scaled by PC2's soundvol and mastervol, for example 1 ×
	/// 0.5 × 0.8 = 0.4. The unscaled vol is kept on an added SoundEffectVolume component, and the
	/// object is tagged SoundEffect.
	/// </summary>
	public void MakeNoise(Vector3 spot, bool is3D, float vol, AudioClip theSound, float minDist, float maxDist)
	{
	if (pcscr.SoundOn){		
		if (!is3D){
		GameObject Sound = Instantiate(pcscr.Sound2D, spot, transform.rotation) as GameObject;
		Sound.GetComponent<AudioSource>().clip = theSound;
		Sound.GetComponent<AudioSource>().volume = vol * pcscr.soundvol * pcscr.mastervol;
		Sound.GetComponent<AudioSource>().Play();
		Sound.AddComponent<SoundEffectVolume>();
		Sound.GetComponent<SoundEffectVolume>().vol = vol;
		Sound.gameObject.tag = "SoundEffect";
		}
		else{
		GameObject Sound = Instantiate(pcscr.Sound3D, spot, transform.rotation) as GameObject;
		AudioSource NewSound = Sound.GetComponent<AudioSource>();
		NewSound.clip = theSound;
		// A minDist of 0 keeps the prefab's distance settings; any other value replaces both min
		// and max.
		if (minDist != 0){NewSound.minDistance = minDist; NewSound.maxDistance = maxDist;}
		NewSound.volume = vol * pcscr.soundvol * pcscr.mastervol;
		NewSound.Play();
		Sound.AddComponent<SoundEffectVolume>();
		Sound.GetComponent<SoundEffectVolume>().vol = vol;
		Sound.gameObject.tag = "SoundEffect";
		}
		}
	}
	
	/// <summary>
	/// Creates the enemy named by enemy 200 units above spawnNode and sets formationNode,
	/// continueRunningDelay and action -2. It then either defers the enemy through the unfreezer or
	/// plays the arrival sound. PlayerPrefs decide whether guard names produce guards or dogs, and
	/// whether Dog produces a dog or a ShotgunGuard.
	/// </summary>
	void Spawn(string enemy, Transform spawnNode, Transform target, float runTime, int MemberNumber, float delay)
	{
		float SkyHeight = 200;
		// && binds tighter than ||, so this reads as guards enabled, or both dogs and drones
		// disabled. Example: SpawnGuards 0 with SpawnDogs 1 fails it, so a Guard slot falls to the
		// else branch and becomes an AttackDog.
		if (PlayerPrefs.GetInt("SpawnGuards")== 1 || PlayerPrefs.GetInt("SpawnDogs") == 0 && PlayerPrefs.GetInt("SpawnDrones")== 0){
		if (enemy == "Guard")
		{
			GameObject guar = Instantiate(Guard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = enemy;
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			// With zero delay, sounds[10] is played twice at the node with a 3D range of 50 to
			// 500; a delayed member gets no sound here.
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		if (enemy == "HelmetGuard")
		{
			GameObject guar = Instantiate(HelmetGuard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = enemy;
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		if (enemy == "ShotgunGuard")
		{
			GameObject guar = Instantiate(ShotgunGuard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = enemy;
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		if (enemy == "HelmetShotgunGuard")
		{
			GameObject guar = Instantiate(HelmetShotgunGuard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = enemy;
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		if (enemy == "ShieldGuard")
		{
			GameObject guar = Instantiate(ShieldGuard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = enemy;
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		}
		else
		if (enemy == "Guard" || enemy == "HelmetGuard" || enemy == "ShotgunGuard" || enemy == "HelmetShotgunGuard" || enemy == "ShieldGuard")
		{
		if (PlayerPrefs.GetInt("SpawnDogs")== 1){
			GameObject gdog = Instantiate(Dog, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			gdog.name = "AttackDog";
			Dog NewD = gdog.GetComponent<Dog>();
			NewD.formationNode = target;
			NewD.continueRunningDelay = runTime;
			NewD.action = -2;
			WaveMembers[MemberNumber] = gdog;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = gdog.gameObject;
			gdog.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		}
		// Checked separately from the branches above, so Dog slots are handled the same way
		// whether or not guards are enabled.
		if (enemy == "Dog" && PlayerPrefs.GetInt("SpawnDogs")== 1)
		{
			GameObject dog = Instantiate(Dog, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			dog.name = enemy;
			Dog NewD = dog.GetComponent<Dog>();
			NewD.formationNode = target;
			NewD.continueRunningDelay = runTime;
			NewD.action = -2;
			WaveMembers[MemberNumber] = dog;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = dog.gameObject;
			dog.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		else if (enemy == "Dog" && PlayerPrefs.GetInt("SpawnDogs") == 0 && PlayerPrefs.GetInt("SpawnGuards")== 1){
			GameObject guar = Instantiate(ShotgunGuard, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			guar.name = "ShotgunGuard";
			Guard NewG = guar.GetComponent<Guard>();
			NewG.formationNode = target;
			NewG.continueRunningDelay = runTime;
			NewG.action = -2;
			WaveMembers[MemberNumber] = guar;
			if (delay > 0){
			GameObject unfreezer = Instantiate(SpawnUnfreezer, spawnNode.position+Vector3.up*SkyHeight, spawnNode.rotation) as GameObject;
			unfreezer.GetComponent<ActivateAfterDelay>().Delay = delay;
			unfreezer.GetComponent<ActivateAfterDelay>().Target = guar.gameObject;
			guar.SetActive(false);
			}
			else{
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			MakeNoise(spawnNode.position, true, 1f, pcscr.sounds[10],50,500);
			}
		}
		
		
		
	}
	
	/// <summary>
	/// Places a teleport effect on every planned spawn position that is not null.
	/// </summary>
	void SpawnTeleports()
	{
		for(int i = 0; i < NextWavePos.Length; i++){
			if (NextWavePos[i] != null){
			SpawnTeleportEffect(NextWavePos[i]);
			}
		}
	}
	
	/// <summary>
	/// Does nothing without a TeleportEffect prefab. When the effect has a FadeOutParticle, its
	/// lifetime is set to 3 and its sound source object, if any, is activated.
	/// </summary>
	public void SpawnTeleportEffect(Transform node)
	{
		if (TeleportEffect != null){
		SpawnedTeleportEffect2 = Instantiate(TeleportEffect, node.position, node.rotation) as GameObject;
		if (SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null){
		FadeOutParticle FOP = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
		FOP.lifeTime = 3;
		if (FOP.soundSource != null)
		{
		FOP.soundSource.gameObject.SetActive(true);
		}
		}
		}
	}
	
	/// <summary>
	/// Replaces all seven slot arrays with new, default-filled ones of the given length: names and
	/// Transforms are null, floats are 0 and drone sets are 0. WaveMembers is replaced too, so
	/// references to the previous wave's objects are dropped without destroying them.
	/// </summary>
	void SetArrayLength(int length)
	{
	NextWavePos = new Transform[length];
	NextWaveName = new string[length];
	NextWaveFormation = new Transform[length];
	NextWaveRunTime = new float[length];
	WaveMembers = new GameObject[length];
	FreezeTime = new float[length];
	NextWaveDroneNodes = new int[length];
	}
	
	/// <summary>
	/// Writes one guard or dog slot. Side c uses the center pair and ignores pos, r and l index the
	/// side arrays with pos, and any other side leaves position and formation null so SpawnWave
	/// skips the slot. The run time is always -5.
	/// </summary>
	void DesignSpawn(int num,string nam, string side, int pos, float delay)
	{
	NextWaveName[num] = nam;
	NextWaveRunTime[num] = -5;
	FreezeTime[num] = delay;
	if (side == "c"){NextWaveFormation[num] = RunToNodeCenter; NextWavePos[num] = SpawnNodeCenter;}
	else if(side == "r"){NextWaveFormation[num] = RunToNodesR[pos]; NextWavePos[num] = SpawnNodesR[pos];}
	else if(side == "l"){NextWaveFormation[num] = RunToNodesL[pos]; NextWavePos[num] = SpawnNodesL[pos];}
	}
	
	/// <summary>
	/// Writes one drone slot from the drone spawn and transit arrays. Only r and l are handled, and
	/// the slot's run time stays 0.
	/// </summary>
	void DesignDrone(int num,string nam, string side, int pos, float delay, int droneNodes)
	{
	NextWaveName[num] = nam;
	FreezeTime[num] = delay;
	NextWaveDroneNodes[num] = droneNodes;
	if(side == "r"){NextWaveFormation[num] = DroneTransitR[pos]; NextWavePos[num] = DroneSpawnsR[pos];}
	else if(side == "l"){NextWaveFormation[num] = DroneTransitL[pos]; NextWavePos[num] = DroneSpawnsL[pos];}
	}
	
	/// <summary>
	/// Single-field setters for slot num; the arrays must already be sized by SetArrayLength.
	/// </summary>
	void SetName(int num, string nam)
	{
	NextWaveName[num] = nam;	
	}
	void SetFormation(int num, Transform formation)
	{
	NextWaveFormation[num] = formation;	
	}
	void SetPos(int num, Transform pos)
	{
	NextWavePos[num] = pos;	
	}
	void SetRunTime(int num, float runtime)
	{
	NextWaveRunTime[num] = runtime;	
	}
	
	/// <summary>
	/// Resets score, health to 3, crits and all wave state for a new game; a NextWaveDelay of 3
	/// restarts the countdown, so the banner and PlanWave follow. Remaining enemies are not
	/// destroyed here.
	/// </summary>
	public void Refresh()
	{
		pcscr.Score = 0;
		pcscr.health = 3;
		pcscr.Crits = 0;
		CurrentWave = 1;
		if (isTesting){
		CurrentWave = TestingWave;
		}
		IsWaveSpawned = false;
		checkWaveDelay = 0;
		NextWaveDelay = 3;
		WaveSpawnDelay = 0;
		pcIsLoser = false;
		hasStoredLoss = false;
	}
	
	/// <summary>
	/// A wave counts as cleared when no slot holds an object with an Enemy component, and destroyed
	/// objects compare equal to null in Unity. The loop stops at the first remaining enemy. On a
	/// clear it advances CurrentWave and sets a 5-second NextWaveDelay; otherwise it retries after
	/// 0.5 to 0.75 seconds.
	/// </summary>
	void CheckWave()
	{
		bool isEnemyLeft = false;
		for(int i = 0; i < WaveMembers.Length && isEnemyLeft == false; i++)
		{
			if(WaveMembers[i] != null)
			{
				if (WaveMembers[i].GetComponent<Enemy>() != null){
				isEnemyLeft = true;
				}
			}
		}
		
		if (!isEnemyLeft)
		{
			CurrentWave ++;
			NextWaveDelay = 5;
			IsWaveSpawned = false;
			// Setting IsWaveSpawned to false already stops polling; this negative delay is reset
			// only by the next SpawnWave.
			checkWaveDelay = -5;
		}
		else
		{
			checkWaveDelay = Random.Range(0.5f,0.75f);
		}
	}
}
