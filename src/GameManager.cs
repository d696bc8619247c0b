/*
 * Runs one endless-driving session: it sets up shared run state, advances fuel, speed, the eco
 * boost and the double-coin timer, updates the HUD, and scores, stores and reports the run when
 * the car stops. Most run values are static fields wrapped in CodeStage obscured types and
 * RedundantType, so static methods such as AddCoins, AddGas, Hit and Instant can change them
 * without a reference to this component. Awake creates those wrappers and starts the repeating
 * timers. Update then drives UpdateGame each frame until HasCarStopped ends the run through
 * OnGameOver. ResetGame puts the static state back before a scene change.
 */
using UnityEngine;
using Mirage;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour
{
    public static ObscuredInt wayPointIndex = 0;
	public static ObscuredInt roadCount;
	public static RedundantType<ObscuredInt> coinCount;
    public static ObscuredInt coinCountHolder;
    public static RedundantType<ObscuredInt> Score;
	public static RedundantType<ObscuredFloat> speed, distance;
	/// <summary>
	/// Holds how far the effective speed lags behind speed.GameValue. The speedometer and the stop
	/// check both use speed minus slowDown, so 0 means full speed.
	/// </summary>
	public static ObscuredFloat slowDown = 0;
   

	public ObscuredBool gameOver = false;
    public ObscuredBool initialized = false;
	public static ObscuredFloat stageDistance = 0;
	public static ObscuredVector3 spawnPoint;
	public static Quaternion rot;

    public static ObscuredFloat speedUp = 0.6f;

	public GameObject[] road;
	/// <summary>
	/// A static copy of the road prefabs, filled in Awake, so the static Instant method can pick
	/// from them.
	/// </summary>
	public static GameObject[] road2;
	public GameObject[] straight, left, right, tunnel;

	public static ObscuredInt obj = 0;
	public static ObscuredInt objLimit = 10;

	public static ObscuredInt stage = 2;
	public static ObscuredInt stageCurrentlySpawned = 0;

	public GUIStyle style, text;
	public Texture2D hud;

	public AudioClip coin;
	public AudioClip bg;

    public static RedundantType<ObscuredFloat> gas;
    public static RedundantType<ObscuredBool> boost;
    [SerializeField]
    public static RedundantType<ObscuredFloat> ecometer;
	public static RedundantType<ObscuredFloat> multiplier;
	public static RedundantType<ObscuredFloat> acceleration;

	public static ObscuredFloat speedOMeterRotation = 100f;
    public static ObscuredFloat booster = 0f;

    public RedundantType<ObscuredInt> doubleCoinCounter;
    public static RedundantType<ObscuredBool> doubleCoin;

    [SerializeField]
    private Transform pauseWindow;
    [SerializeField]
    private Transform gameOverWindow;

    [SerializeField]
    private Transform distanceTxt;
    [SerializeField]
    private Transform coinTxt;
    [SerializeField]
    private Transform multiplierTxt;
    [SerializeField]
    private Transform scoreTxt;
    [SerializeField]
    private Transform hScoreTxt;
    [SerializeField]
    private Transform doubleCoinIndicator;
    [SerializeField]
    private Transform ecoParticle;
    [SerializeField]
    private Transform ecoParticleSmall;
    [SerializeField]
    private Transform ecoSpeedLine;
    [SerializeField]
    private Transform ecoSpeedLine2;
    [SerializeField]
    private Transform ecoGlow;
    [SerializeField]
    private Transform fuelRedGlow;
    [SerializeField]
    private Transform fuelGlow;
    [SerializeField]
    private AudioClip boostSound;

    [SerializeField]
    private tk2dTextMesh coinsText;
    [SerializeField]
    private tk2dTextMesh distanceText;
    [SerializeField]
    private tk2dTextMesh currentScoreText;

    /// <summary>
    /// Collects the states and counters of one run. It is initialised in Awake and passed to
    /// NetManager.ValidateScore at game over.
    /// </summary>
    public static GameplaySummary m_summary = new GameplaySummary();
    static System.DateTime dateTimeStarted;
    static System.DateTime dateTimeFinished;

    [SerializeField]
    private AudioClip retryClip;
    [SerializeField]
    private AudioClip mainMenuClip;
    [SerializeField]
    private ObscuredBool gameOverRetryPressed = false;
    [SerializeField]
    private ObscuredBool gameOverMainMenuPressed = false;

    [SerializeField]
    private GameObject registerPromptWindow;
    [SerializeField]
    private tk2dTextMesh registerPromptTextArea;
    [SerializeField]
    private TextAsset onHighScorePrompt;
    [SerializeField]
    private TextAsset regularPrompt;
    [SerializeField]
    private GameObject mainMenuPromptWindow;

    private ObscuredFloat formerSpeed = 0;

    /// <summary>
    /// After building the wrappers, MultiplierBonus overwrites speed, multiplier and acceleration
    /// with the current car's stats. slowDown is taken from that speed, so the run starts at half
    /// speed.
    /// </summary>
    void Awake () 
	{
        coinCount = new RedundantType<ObscuredInt> (0);
        Score = new RedundantType<ObscuredInt> (0);
        speed = new RedundantType<ObscuredFloat> (10f);
        distance = new RedundantType<ObscuredFloat> (0);
        gas = new RedundantType<ObscuredFloat> (100);
        boost = new RedundantType<ObscuredBool> (false);
        ecometer = new RedundantType<ObscuredFloat> (0);
        multiplier = new RedundantType<ObscuredFloat> (2.5f);
        acceleration = new RedundantType<ObscuredFloat> (0);
        doubleCoin = new RedundantType<ObscuredBool>(false);
        doubleCoinCounter = new RedundantType<ObscuredInt>(0);
        m_summary.Init();

		gas.Value = 100;
		acceleration.Value = 0.5f;
		speed.Value = 0;
        multiplier.Value = 1;
        MultiplierBonus();

		road2 = road;

		slowDown = speed.GameValue / 2f;
		speedOMeterRotation = 90;

        // Invoke timers run on scaled time, so these callbacks stop while Time.timeScale is 0 and
        // speed up with it.
        InvokeRepeating ("DecreaseGas",1f,1);
		InvokeRepeating ("Faster", 1f, 1f);
		InvokeRepeating ("SpeedLine", 0.2f, 0.2f);
		InvokeRepeating ("FuelGlowRed", 1f, 1);

		Time.timeScale = 1f;

        coinCountHolder = coinCount.UIValue;
        InvokeRepeating ("DoubleCoinCounter", 1f, 1f);

        // The detector calls OnSpeedHackFound when it fires. OnDestroy stops and disposes it.
        SpeedHackDetector.StartDetection (OnSpeedHackFound);
		
	}

    void OnDestroy()
    {
        SpeedHackDetector.StopDetection();
        SpeedHackDetector.Dispose();
    }

    void OnCheaterFound()
    {
        MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CHOICE, "Error: Cheat Engine Detected.", true);
        ObscuredPrefs.SetBool("CheatingDetected", true);
    }

    /// <summary>
    /// Raises the cheat message and stores the flag, then sets the time scale again. It is 0 if the
    /// pause window is open, otherwise 2.
    /// </summary>
    void OnSpeedHackFound()
    {
        OnCheaterFound();

        if (pauseWindow.gameObject.activeInHierarchy)
        {
            Time.timeScale = 0f;
        }
        else if (!pauseWindow.gameObject.activeInHierarchy)
        {
            Time.timeScale = 2f;
        }
    }

    /// <summary>
    /// Uses the same pause rule as OnSpeedHackFound when the component is enabled.
    /// </summary>
    void OnEnable()
    {
        if (pauseWindow.gameObject.activeInHierarchy)
        {
            Time.timeScale = 0f;
        }
        else if (!pauseWindow.gameObject.activeInHierarchy)
        {
            Time.timeScale = 2f;
        }
    }

    void Start()
    {
        NetManager.instance.ConnectToLeaderBoard();
    }

    void Update()
    {
        // Once gameOver is set, nothing here runs, so OnGameOver happens at most once per run.
        if (!gameOver)
        {
            if (HasCarStopped())
                OnGameOver();
            else
            {
                UpdateGame();

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnBackButton();
                }
            }
        }
    }

    /// <summary>
    /// The car counts as stopped only when both hold: gas has gone below zero, and slowDown has
    /// passed speed, making the effective speed negative.
    /// </summary>
    ObscuredBool HasCarStopped()
    {
        return (gas.GameValue < 0f && slowDown > speed.GameValue);
    }

    /// <summary>
    /// Calls the static ScanAll on each of the four RedundantType instantiations. UpdateGame calls
    /// it when an eco boost starts.
    /// </summary>
    public void Scan()
    {
        RedundantType<ObscuredFloat>.ScanAll();
        RedundantType<ObscuredInt>.ScanAll();
        RedundantType<ObscuredBool>.ScanAll();
        RedundantType<ObscuredString>.ScanAll();
    }

    void OnGameOver()
    {
        dateTimeFinished = System.DateTime.Now;

        // Copies distance and divides each element by 10 to get kilometres. For example, a
        // distance of 1234 becomes 123.4 km. Slots past distance's own length take WebValue / 10
        // instead.
        RedundantType<ObscuredFloat> km = new RedundantType<ObscuredFloat>(distance);

        for (int i = 0; i < km.Length; ++i)
        {
            if (i < distance.Length)
            {
                km.SetAt(i, (ObscuredFloat)(distance.GetAt(i) / 10f));
            }
            else
            {
                km.SetAt(i, (ObscuredFloat)(distance.WebValue / 10f));
            }
        }

        gameOver = true;
        Time.timeScale = 0f;

        ObscuredFloat x = Screen.width / 2;
        ObscuredFloat y = Screen.height / 2;

        // This must run before the high score is read below. It may store a new "hScore", and the
        // label then shows the score just set.
        ValidateScore (km, coinCount, multiplier);

        ObscuredInt highScore = ObscuredPrefs.GetInt("hScore");

        // Score = (km + coins) * multiplier, truncated as the stored high score. Example: 123.4 km,
        // 50 coins, multiplier 1.5 gives 260.1, shown as 260.
        Score.Value = (ObscuredInt)((km.UIValue + coinCount.UIValue) * multiplier.UIValue);

        pauseWindow.gameObject.SetActive(false);
        gameOverWindow.gameObject.SetActive(true);

        distanceTxt.transform.GetComponent<tk2dTextMesh>().text = "" + km.UIValue + "km";
        coinTxt.transform.GetComponent<tk2dTextMesh>().text = "" + coinCount.UIValue;
        multiplierTxt.transform.GetComponent<tk2dTextMesh>().text = "" + multiplier.UIValue + "x";
        scoreTxt.transform.GetComponent<tk2dTextMesh>().text = "" + Score.UIValue;
        hScoreTxt.transform.GetComponent<tk2dTextMesh>().text = "" + highScore;
        fuelRedGlow.gameObject.SetActive(false);

        // The register prompt also sets the time scale to 0, and it decides its text by comparing
        // against the "hScore" stored above.
        if (!NetManager.instance.PlayerIsRegistered())
        {
            ShowRegisterPrompt();
        }

    }

    void UpdateGame()
    {
        // This check runs every frame, so the game stays frozen while the pause window is visible.
        if(pauseWindow.gameObject.activeInHierarchy == true)
        {
            Time.timeScale = 0f;
        }

        // During the countdown, MultiplierBonus resets the car stats each frame before speed is
        // cut to 75%. The cut therefore does not compound: a speed bonus of 20 shows as 15. When
        // the countdown ends, full stats return, slowDown is set to half of speed, and the start
        // time is recorded for validation.
        if (!initialized)
        {
            if (CountDown.finishedCountdown == true)
            {
                MultiplierBonus();
                slowDown = speed.GameValue / 2f;
                initialized = true;

                dateTimeStarted = System.DateTime.Now;
            }
            else
            {
                MultiplierBonus();
                speed.Value = (ObscuredFloat)(speed.Value * 0.75f);
                acceleration.Value = 0 ;
            }
        }

		// The Jump button toggles between frozen and normal time without opening the pause window.
		if (Input.GetButtonDown ("Jump")) {
			if(Time.timeScale > 0){
				Time.timeScale = 0f;
			}
			else {
				Time.timeScale = 1f;
			}
		}

        if (boost.GameValue == true)
        {
            booster = 10;
        }
        else
        {
            booster = 0;
        }

        // While there is fuel, slowDown is held at speed, so the effective speed never drops below
        // zero. Once gas reaches 0 this clamp stops applying.
        if((float)slowDown >= speed.GameValue && gas.GameValue > 0)
        {
            slowDown = speed.GameValue;
        }

        // Below 1 gas, slowDown creeps toward speed + 1. With gas below zero, this is what lets
        // HasCarStopped become true.
        if (gas.GameValue < 1)
        {
            slowDown = Mathf.Lerp(slowDown, speed.GameValue + 1f, Time.deltaTime*0.5f);
        }

        // The needle target is (speed - slowDown) * 12. For example, speed 20 and slowDown 5 give
        // 180. During a boost slowDown is 0, so the target is a fixed 20 * 12 = 240.
        if(boost.GameValue){
			speedOMeterRotation = Mathf.Lerp(speedOMeterRotation, (20f -((float)slowDown) )* 12f, Time.deltaTime * 1f);
		}
		else {
			speedOMeterRotation = Mathf.Lerp(speedOMeterRotation, ((float)speed.GameValue - ((float)slowDown)) * 12f, Time.deltaTime * 1f);
		}

        coinsText.text = coinCount.UIValue.ToString();

        // The HUD shows the stored distance divided by 10 as km, the same scale OnGameOver uses.
        ObscuredFloat hDistance = distance.UIValue / 10;
        distanceText.text = "" + hDistance + "km";

        // The running score truncates by cast, as the final score does.
        Score.Value = (ObscuredInt)((hDistance + coinCount.UIValue) * multiplier.UIValue);

        currentScoreText.transform.GetComponent<tk2dTextMesh>().text = "" + Score.UIValue;

        // coinCountHolder keeps the last count seen, so the pickup sound plays once per change. It
        // is skipped if a sound is already playing.
        if (coinCount.UIValue != coinCountHolder)
        {
            audio.pitch = Random.Range(2.9f, 2.99f);
            if (!audio.isPlaying)
            {
                audio.PlayOneShot(coin);
            }
            coinCountHolder = coinCount.UIValue;
        }

        // A full ecometer starts a boost only when none is running. It sets speed to 26 and
        // slowDown to 0, and saves the previous speed for BoostOff. BoostOff runs 10 seconds later
        // and the large particles go off after 3 seconds, both in scaled time. Resetting ecometer
        // to 1 stops this block from running again until the meter is refilled.
        if (ecometer.GameValue > 1 && !boost.GameValue)
        {
            ecometer.Value = 1;
            audio.PlayOneShot(boostSound);
            Invoke("BoostOff",10);
            Invoke("EcoParticleOff", 3);
            ecoParticle.gameObject.SetActive(true);
            ecoSpeedLine.gameObject.SetActive(true);
            ecoGlow.gameObject.SetActive(true);
            ecoParticleSmall.gameObject.SetActive(false);
            formerSpeed = speed.GameValue;
            speed.Value = 26;
            slowDown = 0;
            boost.Value = true;

            m_summary.InsertNewState(GameplaySummary.State.ECO_BOOST_START, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
            m_summary.IncrementCounter(GameplaySummary.Counter.ECO_BOOSTS);

            Scan();
        }
        // For the whole boost, slowDown is held at 0 and the ecometer drains smoothly toward 0.
        if (boost.GameValue == true)
        {
            slowDown = 0;
            ecometer.Value = Mathf.Lerp(ecometer.GameValue, 0, Time.deltaTime * 1f);
        }
        if (gas.GameValue > 25)
        {
            fuelRedGlow.gameObject.SetActive(false);
        }
        // Gas is capped at 100, however much AddGas adds.
        if(gas.GameValue >= 100)
        {
            gas.Value = 100;
        }

        // The fuel glow's alpha fades toward 0 every frame. Whatever raises it shows a brief
        // flash.
        fuelGlow.transform.GetComponent<tk2dSprite>().color = new Vector4(1, 1, 1, Mathf.Lerp(fuelGlow.transform.GetComponent<tk2dSprite>().color.a, 0, Time.deltaTime * 2f));

        if (doubleCoin.UIValue == true)
        {
            doubleCoinIndicator.gameObject.SetActive(true);
        }
        else
        {
            doubleCoinIndicator.gameObject.SetActive(false);
        }

        // The DOUBLE_COIN_END state is logged only on the frame the flag turns off. The counter
        // keeps falling below zero, but that only leaves the flag false.
        if (doubleCoinCounter.GameValue < 1)
        {
            if (doubleCoin.Value)
            {
                m_summary.InsertNewState(GameplaySummary.State.DOUBLE_COIN_END, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
            }

            doubleCoin.Value = false;
        }
            
        if (doubleCoinCounter.GameValue > 0)
        {
            doubleCoin.Value = true;
        }
    }

    /// <summary>
    /// Random.Range with ints leaves out the upper bound, so this picks road index 0 to 4. Before
    /// CountDown.ready, index 4 is always used. Once stageDistance reaches 200, road2[5] is spawned
    /// and the stage distance starts again from 0. road2 must therefore hold at least six prefabs.
    /// </summary>
    public static void Instant()
	{
		ObscuredInt rand = Random.Range(0,5);

		if(CountDown.ready == false)
		{
			rand = 4;
		}

		if (stageDistance < 200) {
            Instantiate(road2[rand],  spawnPoint, rot);
        }
		else
		{
            Instantiate(road2[5],  spawnPoint, rot);
			stageDistance = 0;
		}
	}

	/// <summary>
	/// Runs each second. With gas above 1, slowDown drops by acceleration. For example, slowDown 10
	/// and acceleration 0.5 reach full speed after 20 ticks. speedUp always ends at 1.5, so each
	/// tick also sets the time scale back to 1.5.
	/// </summary>
	void Faster()
	{
		if (slowDown > 0 && gas.GameValue > 1) {
			slowDown = slowDown - (float) acceleration.GameValue;
		}

		speedUp = 2f;
		if (speedUp >= 2f) {
			speedUp = 1.5f;
		}

		if(slowDown <= 0)
			slowDown = 0;

		Time.timeScale = speedUp;
	}

	/// <summary>
	/// Gas burns only after the countdown and never during a boost. At game over, that leaves room
	/// for HasCarStopped to trigger.
	/// </summary>
	void DecreaseGas(){
		if(CountDown.finishedCountdown == true && boost.GameValue == false){
			gas.Value = gas.Value - 1.0638298f;
		}
        
    }

    /// <summary>
    /// Computes the total score the same way as ValidateScore. It deposits the coins, replaces the
    /// four stored high-score values only when the total beats "hScore", then sends the score.
    /// </summary>
    private void RecordScore(ObscuredFloat distance, ObscuredInt coins, ObscuredFloat multiplier)
    {
        ObscuredInt totalScore = (ObscuredInt)((distance + coins) * multiplier);

        GameSettingsManager.instance.DepositCoins(coins);

        if (totalScore > ObscuredPrefs.GetInt("hScore"))
        {
            ObscuredPrefs.SetInt("hScore", totalScore);
            ObscuredPrefs.SetFloat("hKM", distance);
            ObscuredPrefs.SetInt("hCoinCount", coins);
            ObscuredPrefs.SetFloat("hMultiplier", multiplier);
        }

        NetManager.instance.SendScore();
    }


    /// <summary>
    /// Scores the run from the GameValue of each argument and deposits the coins. If a CoinProvider
    /// exists, its generation counts are copied into the summary. The four high-score prefs are
    /// saved only when the total beats the stored one, and PostEquipment is retried if it has not
    /// yet succeeded. The start and finish times and the summary then go to the server check.
    /// </summary>
    private void ValidateScore(RedundantType<ObscuredFloat> p_distance, RedundantType<ObscuredInt> p_coins, RedundantType<ObscuredFloat> p_multiplier)
    {
        ObscuredInt totalScore = (ObscuredInt)((p_distance.GameValue + p_coins.GameValue) * p_multiplier.GameValue);

        GameSettingsManager.instance.DepositCoins(p_coins.GameValue);

        CoinProvider cp = GameObject.FindObjectOfType<CoinProvider>();

        if (cp)
        {
            m_summary.UpdateCounter(GameplaySummary.Counter.COINS_GENERATED, cp.generatedCoins);
            m_summary.UpdateCounter(GameplaySummary.Counter.DOUBLE_COIN_GENERATED, cp.generatedDoubleCoin);
            m_summary.UpdateCounter(GameplaySummary.Counter.BIG_COIN_GENERATED, cp.generatedBigCoin);
            m_summary.UpdateCounter(GameplaySummary.Counter.GAS_GENERATED, cp.generatedGas);
        }

        if (totalScore > ObscuredPrefs.GetInt("hScore"))
        {
            ObscuredPrefs.SetInt("hScore", totalScore);
            ObscuredPrefs.SetFloat("hKM", p_distance.GameValue);
            ObscuredPrefs.SetInt("hCoinCount", p_coins.GameValue);
            ObscuredPrefs.SetFloat("hMultiplier", p_multiplier.GameValue);
        }

        if (!NetManager.instance.NetCallSuccess(NetManager.NetCall.PostEquipment))
        {
            NetManager.instance.PostEquipment();
        }

        NetManager.instance.ValidateScore(p_distance, p_coins, p_multiplier, dateTimeStarted, dateTimeFinished, m_summary);
    }

    /// <summary>
    /// Any pickup worth 100 or more is logged as a big coin. The log is written before the add, so
    /// it records the count from before the pickup.
    /// </summary>
    public static void AddCoins(int p_coins)
	{
        if (p_coins >= 100)
        {
            m_summary.InsertNewState(GameplaySummary.State.BIG_COIN, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
            m_summary.IncrementCounter(GameplaySummary.Counter.BIG_COIN_COLLECTED);
        }
		coinCount.Value = coinCount.Value + p_coins;
        
    }

    /// <summary>
    /// p_timer becomes a count of the seconds ticked down by DoubleCoinCounter. UpdateGame turns
    /// the flag on while that count is above 0.
    /// </summary>
    public void DoubleCoinPowerUp(int p_timer)
    {
		doubleCoinCounter.Value = p_timer;

        m_summary.InsertNewState(GameplaySummary.State.DOUBLE_COIN_START, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
        m_summary.IncrementCounter(GameplaySummary.Counter.DOUBLE_COIN_COLLECTED);
    }

	/// <summary>
	/// The GAS state is logged after adding, so it includes the new gas. The 100 cap is applied
	/// later in UpdateGame.
	/// </summary>
	public static void AddGas(float p_gas){

		gas.Value = gas.Value + p_gas;

        m_summary.InsertNewState(GameplaySummary.State.GAS, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
        m_summary.IncrementCounter(GameplaySummary.Counter.GAS_COLLECTED);
    }

	/// <summary>
	/// An obstacle adds p_slow to the speed deficit and empties the ecometer, so a hit costs any
	/// boost progress.
	/// </summary>
	public static void Hit(float p_slow){

        m_summary.IncrementCounter(GameplaySummary.Counter.HIT_OBSTACLE_COUNT);

		slowDown = slowDown + p_slow;
		ecometer.Value = 0;
	}

	/// <summary>
	/// Fills the ecometer in 0.01 steps and caps it at 1.
	/// </summary>
	void EcoMeter(){
		ecometer.Value = ecometer.GameValue + 0.01f;
		if(ecometer.GameValue > 1){
			ecometer.Value = 1;
		}
	}

	/// <summary>
	/// Ends the boost and puts speed back to the value saved when the boost started. Turning off
	/// both speed lines also stops SpeedLine's toggling.
	/// </summary>
	void BoostOff(){
		boost.Value = false;
		gas.Value = gas.Value + 0.11695307f;
        ecoParticleSmall.gameObject.SetActive(true);
        ecoSpeedLine.gameObject.SetActive(false);
        ecoSpeedLine2.gameObject.SetActive(false);
        ecoGlow.gameObject.SetActive(false);
        speed.Value = formerSpeed;

        m_summary.InsertNewState(GameplaySummary.State.ECO_BOOST_END, distance.GameValue, System.DateTime.Now, speed.GameValue, coinCount.GameValue);
    }
    void EcoParticleOff()
    {
        ecoParticle.gameObject.SetActive(false);
    }

    public static void CoinSound(){
	}

    /// <summary>
    /// Every 0.2 seconds, the two speed-line objects swap. If neither is active, nothing changes,
    /// so the effect runs only after a boost turns on the first one.
    /// </summary>
    void SpeedLine()
    {
        if (ecoSpeedLine.gameObject.activeInHierarchy == true)
        {
            ecoSpeedLine2.gameObject.SetActive(true);
            ecoSpeedLine.gameObject.SetActive(false);
        }
        else if (ecoSpeedLine2.gameObject.activeInHierarchy == true)
        {
            ecoSpeedLine.gameObject.SetActive(true);
            ecoSpeedLine2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the current car's stats three times and overwrites speed, multiplier and acceleration
    /// with its bonuses.
    /// </summary>
    void MultiplierBonus()
    {
        speed.Value = CarPartManager.instance.GetCurrentCarStats().GetSpeedBonus();
        multiplier.Value = CarPartManager.instance.GetCurrentCarStats().GetMultiplierBonus();
        acceleration.Value = CarPartManager.instance.GetCurrentCarStats().GetAccelerationBonus();
    }

    public void DoubleCoinCounter()
    {
        doubleCoinCounter.Value = doubleCoinCounter.GameValue - 1;
    }

    /// <summary>
    /// Escape first closes the settings panel if one is open. Only otherwise does it toggle the
    /// pause menu.
    /// </summary>
    void OnBackButton()
    {
        SettingsUpdater su = GameObject.FindObjectOfType<SettingsUpdater>();

        if (su && su.active)
        {
            su.Hide();
        }
        else
        {
            PauseMenu();
        }
    }

    /// <summary>
    /// Unpausing sets the time scale to 2. Faster's next tick brings it back to 1.5. The music
    /// muting is updated even after game over.
    /// </summary>
    void PauseMenu()
    {
        //If player is alive and game is not yet finished
        if(!gameOver)
        {
            if (pauseWindow.gameObject.activeInHierarchy)
            {
                pauseWindow.gameObject.SetActive(false);
                Time.timeScale = 2f;
            }
            else if (!pauseWindow.gameObject.activeInHierarchy)
            {
                pauseWindow.gameObject.SetActive(true);
                Time.timeScale = 0f;
            }
        }

        BGMPlayer.instance.UpdateMuting();
    }

    /// <summary>
    /// ResetGame must come first: the static run state outlives the scene, so it is cleared before
    /// the in-game scene is loaded again.
    /// </summary>
    void Retry()
    {
        BGMPlayer.instance.PlayOneShot(retryClip);

        ResetGame();
        Time.timeScale = 2f;
        MenuManager.instance.ChangeScene(EnumCurrentScene.INGAME);
    }

    void MainMenu()
    {
        BGMPlayer.instance.PlayOneShot(mainMenuClip);

        ShowMainMenuPrompt();
    }

    void ShowMainMenuPrompt()
    {
        mainMenuPromptWindow.SetActive(true);

        BGMPlayer.instance.UpdateMuting();
    }

    /// <summary>
    /// This resets like Retry, but it resumes at normal time and loads the main menu.
    /// </summary>
    void ConfirmMainMenuPrompt()
    {
        ResetGame();
        Time.timeScale = 1f;
        HideMainMenuPrompt();
        MenuManager.instance.ChangeScene(EnumCurrentScene.MAINMENU);
    }

    void CancelMainMenuPrompt()
    {
        HideMainMenuPrompt();
    }

    void HideMainMenuPrompt()
    {
        BGMPlayer.instance.UpdateMuting();

        mainMenuPromptWindow.SetActive(false);
    }

    /// <summary>
    /// The total here is recomputed the same way as at game over. If it equals the stored "hScore",
    /// the run set or matched the high score, and the high-score text is shown.
    /// </summary>
    void ShowRegisterPrompt()
    {
        registerPromptWindow.SetActive(true);

        ObscuredInt totalScore = (ObscuredInt)((distance.GameValue / 10f + coinCount.GameValue) * multiplier.GameValue);

        if (totalScore == ObscuredPrefs.GetInt("hScore"))
            registerPromptTextArea.text = onHighScorePrompt.text;
        else
            registerPromptTextArea.text = regularPrompt.text;

        Time.timeScale = 0f;

        BGMPlayer.instance.UpdateMuting();
    }

    /// <summary>
    /// Time resumes only if the run is still going. After game over the scene stays frozen.
    /// </summary>
    void HideRegisterPrompt()
    {
        registerPromptWindow.SetActive(false);

        if (!gameOver)
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Clears the static run values and the countdown flags, and resets the spawner if one is
    /// found. The next run then starts its countdown from scratch.
    /// </summary>
    void ResetGame()
    {
        gameOver = false;
        initialized = false;

        Spawner spawner = GameObject.FindObjectOfType<Spawner>();
        if (spawner)
        {
            spawner.Reset();
        }

        CountDown.ready = false;
        CountDown.finishedCountdown = false;

        gas.Value = 100;

        speedUp = 0.6f;

        distance.Value = 0;
        coinCount.Value = 0;

        slowDown = 0;

        ecometer.Value = 0;

        acceleration.Value = 0.5f;
        speed.Value = 10;
        multiplier.Value = 1;

        boost.Value = false;

        doubleCoin.Value = false;
    }

    /// <summary>
    /// While gas is under 25, the red fuel glow flips on and off once per second, giving a blink.
    /// UpdateGame hides it again once gas is above 25.
    /// </summary>
    void FuelGlowRed()
    {
        if (gas.GameValue < 25)
        {
            if (fuelRedGlow.gameObject.activeInHierarchy)
            {
                fuelRedGlow.gameObject.SetActive(false);
            }
            else if (!fuelRedGlow.gameObject.activeInHierarchy)
            {
                fuelRedGlow.gameObject.SetActive(true);
            }
        }
    }

}
