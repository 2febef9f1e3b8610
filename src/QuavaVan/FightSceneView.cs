/*
 * Runs the in-fight screen. When the view is entered, it builds one info card per fighter in a row
 * across the top, ties each card's lives label to that fighter's lifeCountChange callback on
 * StageManager, and wires the seven power-up buttons so that each click spends one stored item.
 * StageManager events come back in through two handlers: OnButtonEnable unlocks a button after its
 * power-up ends, and DisplayPropsNum adds a picked-up item to the stock. Stored counts live in
 * DataCenter's power-up array, and each change made here is also passed to ChangePropsCount. Bonus
 * and Target levels also run a countdown coroutine that ticks once a second and calls
 * StageManager.TimeOver when it reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuameVik;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace QuavaVan
{
    public class FightSceneView : BaseView {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before this view wakes and after it
        /// is destroyed; any code that reaches the view through it must allow for that.
        /// </summary>
        public static FightSceneView Instance;
        /// <summary>
        /// Card prefab that OnEnter clones once per fighter. It must contain
        /// PlayerInfo/Avatarbox/Avatarboxup/crown, PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar
        /// with an Image, and PlayerInfo/lives/Text with a Text. Transform.Find returns null for a
        /// missing path, and the calls chained after it would then throw.
        /// </summary>
        public GameObject characterPrefab;
        /// <summary>
        /// Cards are parented here and placed by localPosition, so the card coordinates in OnEnter
        /// are relative to this transform.
        /// </summary>
        public Transform parent;
        public Transform onePlayerInfoTransform;
        public Transform twoPlayerInfoTransform;
        public Transform threePlayerInfoTransform;
        public Transform fourPlayerInfoTransform;
        /// <summary>
        /// Each label shows the stored count of one power-up; OnEnter, the click handlers and
        /// DisplayPropsNum all write to these labels.
        /// </summary>
        public Text transparentNumText;
        public Text threejumpNumText;
        public Text minimizeNumText;
        public Text speedupNumText;
        public Text shieldNumText;
        public Text jetpackNumText;
        public Text addlifeNumText;
        /// <summary>
        /// A button's enabled flag works as a one-use-at-a-time lock: a click turns it off, and
        /// only OnButtonEnable turns it back on, and only while stock remains.
        /// </summary>
        public Button transparentButton;
        public Button threejumpButton;
        public Button minimizeButton;
        public Button speedupButton;
        public Button shieldButton;
        public Button jetpackButton;
        public Button addlifeButton;
        /// <summary>
        /// Number of fighters on the player's side. OnEnter sets it to 2 when the map has a
        /// teammate and otherwise keeps its current value. It is added to the map's enemy amount to
        /// choose the card layout.
        /// </summary>
        public int playerNum;
        /// <summary>
        /// The same sprite goes on every card's avatar, enemy cards included.
        /// </summary>
        public Sprite playerProfile;
        public Transform timeTransform;
        public Text fightTimerText;
        /// <summary>
        /// Countdown length in seconds, copied from the map's timeLimit in Bonus and Target levels
        /// before the coroutine starts.
        /// </summary>
        [HideInInspector]public int fightTimeLimit;
        /// <summary>
        /// Seconds left in the running countdown; it is reset to fightTimeLimit each time the
        /// coroutine starts.
        /// </summary>
        [HideInInspector]public int fightTimerRemind;
        /// <summary>
        /// Entries cached from the power-up array in OnEnter. The enable checks, the labels in
        /// DisplayPropsNum and the counts handed to ChangePropsCount read from these fields, while
        /// increments and decrements are written to the array slot by index.
        /// </summary>
        private PowerUpProps powerUpPropsAddLife;
        private PowerUpProps powerUpPropsTransparent;
        private PowerUpProps powerUpPropsThreeJump;
        private PowerUpProps powerUpPropsMiniMize;
        private PowerUpProps powerUpPropsSpeedUp;
        private PowerUpProps powerUpPropsShield;
        private PowerUpProps powerUpPropsJetPack;
        /// <summary>
        /// Mobile input object found by scene path in OnEnter. PauseCallBack hides it and OnResume
        /// shows it again, so it must have been found before either of them runs.
        /// </summary>
        private GameObject joyStickObject;
        /// <summary>
        /// Cards in creation order. Index 0 is the local player's card in every layout, and the
        /// lifeCountChange closures capture this list and index into it when they run.
        /// </summary>
        private List<GameObject> characterList = new List<GameObject>();
        public Action FightTimeOut;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Stops the fight music started in OnEnter and clears the static handle, so other code
        /// cannot reach this view through Instance after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            AudioManager.Instance.StopMusic();
            Instance = null;
        }

	    /// <summary>
	    /// Adds each handler only while that StageManager event is empty, so enabling the view
	    /// again cannot subscribe it twice; if another listener is already attached, this view does
	    /// not join that event. StageManager.Instance must exist by the time this view is enabled.
	    /// </summary>
	    private void OnEnable()
	    {
	        if (StageManager.Instance.OnPowerUpEnd == null)
	        {
	            StageManager.Instance.OnPowerUpEnd += OnButtonEnable;
	        }

	        if (StageManager.Instance.OnPowerUpEat == null)
	        {
	            StageManager.Instance.OnPowerUpEat += DisplayPropsNum;
	        }
	    }

	    /// <summary>
	    /// Removes the handlers when the view is disabled, which leaves the events empty again so
	    /// the next OnEnable can subscribe. Removing a handler that is not attached leaves a C#
	    /// delegate unchanged.
	    /// </summary>
	    private void OnDisable()
	    {
	        if (StageManager.Instance.OnPowerUpEnd != null)
	        {
	            StageManager.Instance.OnPowerUpEnd -= OnButtonEnable;
	        }

	        if (StageManager.Instance.OnPowerUpEat != null)
	        {
	            StageManager.Instance.OnPowerUpEat -= DisplayPropsNum;
	        }
	    }

        /// <summary>
        /// Escape freezes game time and pushes the quit dialog onto the context stack. With
        /// timeScale at 0, the countdown's WaitForSeconds also stops advancing until something sets
        /// the scale back.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Time.timeScale = 0f;
                Singleton<ContextManager>.Instance.Push(new QuitGameContext());
            }
        }

	    /// <summary>
	    /// Sets up the fight screen in a fixed order: music and countdown first, then base entry,
	    /// then the fighter cards and their life bindings, and finally the power-up labels,
	    /// starting button states and click handlers.
	    /// </summary>
	    public override void OnEnter(BaseContext context)
	    {
	        // GameObject.Find searches by path and returns null when the object is missing or
	        // inactive.
	        joyStickObject = GameObject.Find("Canvas/Prefab_MobielInput");
	        AudioManager.Instance.PlayRandomMusic(MusicType.fight1, 5);
            // Only Bonus and Target levels are timed. The limit must be copied before
            // StartCoroutine, because the coroutine runs at once up to its first yield and reads
            // fightTimeLimit right away.
            if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus ||
                DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Target)
	        {
                fightTimeLimit = DataCenter.Instance.CurrentMapData.timeLimit;
                // The coroutine is started by name on this view, so it runs only while the view's
                // GameObject is active.
                StartCoroutine("FightTimeCountDown");
            }
            base.OnEnter(context);

	        if (DataCenter.Instance.CurrentMapData.teammate)
	        {
	            playerNum = 2;
	        }
	        // Total number of cards to build. For example, 2 enemies plus a teammate (playerNum 2)
	        // gives 4. Only totals from 1 to 4 match a case; any other total leaves characterList
	        // empty and binds no callbacks.
	        int playerAmount = DataCenter.Instance.CurrentMapData.enemyAmount + playerNum;
	        switch (playerAmount)
            {
                // In Bonus and Target modes the single-fighter case breaks before creating
                // anything, so characterList stays empty for that level.
                case 1:
                    if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus ||
                        DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Target)
                    {
                        break;
                    }
                    // Each layout sets up its cards the same way: the crown only on the player's
                    // card, the shared avatar sprite, and a lives label seeded from the map's
                    // lifeLimit rather than from a fighter's live LifeCount.
                    GameObject player0 = Instantiate(characterPrefab);
                    player0.transform.SetParent(parent);
                    player0.transform.localScale = Vector3.one;
                    characterList.Add(player0);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/crown").gameObject.SetActive(true);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text = 
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    // Cards sit in one row at y 364, 126 units apart and centred on the parent: x
                    // = (i - (n - 1) / 2) * 126. With n = 4 the cards land at -189, -63, 63 and
                    // 189; a single card sits at 0.
                    characterList[0].transform.localPosition = new Vector3(0, 364, 0);
                    // The closure reads LifeCount when StageManager invokes it, so the label shows
                    // the value at that moment rather than the value at set-up.
                    StageManager.Instance.playerTeamList[0].lifeCountChange = () =>
                    {
                        characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                            StageManager.Instance.playerTeamList[0].LifeCount + string.Empty;
                    };
                    break;
                case 2:
                    // All cards are created before any is configured, so the fixed indexes below
                    // already exist.
                    for (int i = 0; i < playerAmount; i++)
                    {
                        GameObject player = Instantiate(characterPrefab);
                        player.transform.SetParent(parent);
                        player.transform.localScale = Vector3.one;
                        characterList.Add(player);
                    }
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/crown").gameObject.SetActive(true);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[0].transform.localPosition = new Vector3(-63, 364, 0);
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[1].transform.localPosition = new Vector3(63, 364, 0);
                    // In this layout card 0 follows player 0 and card 1 follows enemy 0.
                    StageManager.Instance.playerTeamList[0].lifeCountChange = () =>
                    {
                        characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                            StageManager.Instance.playerTeamList[0].LifeCount + string.Empty;
                    };
                    StageManager.Instance.enemyTeamList[0].lifeCountChange = () =>
                    {
                        characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                            StageManager.Instance.enemyTeamList[0].LifeCount + string.Empty;
                    };
                    break;
                case 3:
                    for (int i = 0; i < playerAmount; i++)
                    {
                        GameObject player = Instantiate(characterPrefab);
                        player.transform.SetParent(parent);
                        player.transform.localScale = Vector3.one;
                        characterList.Add(player);
                    }
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/crown").gameObject.SetActive(true);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[0].transform.localPosition = new Vector3(-126, 364, 0);
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[1].transform.localPosition = new Vector3(0, 364, 0);
                    characterList[2].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[2].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[2].transform.localPosition = new Vector3(126, 364, 0);
                    // Player 0 always goes to card 0; the teammate flag decides who owns the
                    // middle card.
                    StageManager.Instance.playerTeamList[0].lifeCountChange = () =>
                    {
                        characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                            StageManager.Instance.playerTeamList[0].LifeCount + string.Empty;
                    };
                    // With a teammate, card 1 follows the second player and card 2 the single
                    // enemy; without one, cards 1 and 2 follow enemies 0 and 1. StageManager's
                    // team lists must already hold that many entries, or the indexing throws.
                    if (DataCenter.Instance.CurrentMapData.teammate)
                    {
                        StageManager.Instance.playerTeamList[1].lifeCountChange = () =>
                        {
                            characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.playerTeamList[1].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[0].lifeCountChange = () =>
                        {
                            characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[0].LifeCount + string.Empty;
                        };
                    }
                    else
                    {
                        StageManager.Instance.enemyTeamList[0].lifeCountChange = () =>
                        {
                            characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[0].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[1].lifeCountChange = () =>
                        {
                            characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[1].LifeCount + string.Empty;
                        };
                    }
                    break;
                case 4:
                    for (int i = 0; i < playerAmount; i++)
                    {
                        GameObject player = Instantiate(characterPrefab);
                        player.transform.SetParent(parent);
                        player.transform.localScale = Vector3.one;
                        characterList.Add(player);
                    }
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/crown").gameObject.SetActive(true);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/crown").gameObject.SetActive(true);
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[0].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[0].transform.localPosition = new Vector3(-189, 364, 0);
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[1].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[1].transform.localPosition = new Vector3(-63, 364, 0);
                    characterList[2].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[2].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[2].transform.localPosition = new Vector3(63, 364, 0);
                    characterList[3].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().sprite = playerProfile;
                    characterList[3].transform.Find("PlayerInfo/Avatarbox/Avatarboxup/mask/Avatar").
                        GetComponent<Image>().SetNativeSize();
                    characterList[3].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
                    characterList[3].transform.localPosition = new Vector3(189, 364, 0);
                    StageManager.Instance.playerTeamList[0].lifeCountChange = () =>
                    {
                        characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                            StageManager.Instance.playerTeamList[0].LifeCount + string.Empty;
                    };
                    // The same split applies with four cards: with a teammate, cards 1 to 3 follow
                    // player 1 and then enemies 0 and 1; without one, they follow enemies 0 to 2.
                    if (DataCenter.Instance.CurrentMapData.teammate)
                    {
                        StageManager.Instance.playerTeamList[1].lifeCountChange = () =>
                        {
                            characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.playerTeamList[1].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[0].lifeCountChange = () =>
                        {
                            characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[0].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[1].lifeCountChange = () =>
                        {
                            characterList[3].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[1].LifeCount + string.Empty;
                        };
                    }
                    else
                    {
                        StageManager.Instance.enemyTeamList[0].lifeCountChange = () =>
                        {
                            characterList[1].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[0].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[1].lifeCountChange = () =>
                        {
                            characterList[2].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[1].LifeCount + string.Empty;
                        };
                        StageManager.Instance.enemyTeamList[2].lifeCountChange = () =>
                        {
                            characterList[3].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                                StageManager.Instance.enemyTeamList[2].LifeCount + string.Empty;
                        };
                    }
                    break;
            }

            // Each label indexes the array by the enum value cast to int, so the array order must
            // match PowerUpPropsType.
            transparentNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count + string.Empty;
            threejumpNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count + string.Empty;
            minimizeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count + string.Empty;
            speedupNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count + string.Empty;
            shieldNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count + string.Empty;
            jetpackNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count + string.Empty;
            addlifeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count + string.Empty;

            // These cached entries feed the starting checks below and the later handlers.
            powerUpPropsAddLife = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife];
            powerUpPropsTransparent = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent];
            powerUpPropsThreeJump = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump];
            powerUpPropsMiniMize = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize];
            powerUpPropsSpeedUp = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp];
            powerUpPropsShield = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield];
            powerUpPropsJetPack = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack];

            // A button starts off when none are stored or the level is Bonus. For example, a count
            // of 0 in a Target level disables it, and so does a count of 2 in a Bonus level.
            if (powerUpPropsAddLife.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                addlifeButton.enabled = false;
            }

            if (powerUpPropsTransparent.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                transparentButton.enabled = false;
            }

            if (powerUpPropsThreeJump.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                threejumpButton.enabled = false;
            }

            if (powerUpPropsMiniMize.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                minimizeButton.enabled = false;
            }

            if (powerUpPropsSpeedUp.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                speedupButton.enabled = false;
            }

            if (powerUpPropsShield.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                shieldButton.enabled = false;
            }

            if (powerUpPropsJetPack.count <= 0 || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
            {
                jetpackButton.enabled = false;
            }

            // Every power-up click follows the same steps: play the click sound, ask StageManager
            // to apply the power-up, lock the button, take one from the stored count, refresh the
            // label, pass the cached entry's count to ChangePropsCount, and count the use in the
            // game statistics.
            addlifeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.AddLife);
                addlifeButton.enabled = false;
                // The decrement goes to the array slot. With a stored count of 1, the label then
                // shows 0, and OnButtonEnable will not unlock the button again.
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count -= 1;
                addlifeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.AddLife, powerUpPropsAddLife.count);
                // Add life changes the player's lives at once, so card 0 is refreshed here as well
                // as through lifeCountChange. A lone fighter in a timed level has no card.
                if (characterList.Count > 0)
                    characterList[0].transform.Find("PlayerInfo/lives/Text").GetComponent<Text>().text =
                        StageManager.Instance.playerTeamList[0].LifeCount + string.Empty;
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as AddLife, without the lives refresh.
            transparentButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.Transparent);
                transparentButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count -= 1;
                transparentNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Transparent, powerUpPropsTransparent.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as Transparent.
            threejumpButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.ThreeJump);
                threejumpButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count -= 1;
                threejumpNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.ThreeJump, powerUpPropsThreeJump.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as Transparent.
            minimizeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.MiniMize);
                minimizeButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count -= 1;
                minimizeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.MiniMize, powerUpPropsMiniMize.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as Transparent.
            speedupButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.SpeedUp);
                speedupButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count -= 1;
                speedupNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.SpeedUp, powerUpPropsSpeedUp.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as Transparent.
            shieldButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.Shield);
                shieldButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count -= 1;
                shieldNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Shield, powerUpPropsShield.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
            // Same steps as Transparent.
            jetpackButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                StageManager.Instance.UIUsePowerUps(PowerUpPropsType.JetPack);
                jetpackButton.enabled = false;
                DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count -= 1;
                jetpackNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count + string.Empty;
                DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.JetPack, powerUpPropsJetPack.count);
                DataCenter.Instance.GameStatistic.Props++;
            });
        }

	    public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        /// <summary>
        /// Reverses PauseCallBack: the joystick reappears, the base resume runs, and then the
        /// view's GameObject is activated again.
        /// </summary>
        public override void OnResume(BaseContext context)
        {
            joyStickObject.SetActive(true);
            base.OnResume(context);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Bound to the pause control. It pushes the pause dialog and hides the joystick until
        /// OnResume shows it again. Unlike Escape, it does not change timeScale here.
        /// </summary>
        public void PauseCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new PauseContext());
            joyStickObject.SetActive(false);
        }

        /// <summary>
        /// Handler for StageManager.OnPowerUpEnd. When a power-up of the given type finishes, its
        /// button is enabled only if the cached entry still has a count above 0; after the last
        /// item is used, the count is 0 and the button stays off. Types not listed leave every
        /// button as it is.
        /// </summary>
        public void OnButtonEnable(PowerUpPropsType propsType)
        {
            switch (propsType)
            {
                case PowerUpPropsType.AddLife:
                    if (powerUpPropsAddLife.count > 0)
                    {
                        addlifeButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.Transparent:
                    if (powerUpPropsTransparent.count > 0)
                    {
                        transparentButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.ThreeJump:
                    if (powerUpPropsThreeJump.count > 0)
                    {
                        threejumpButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.MiniMize:
                    if (powerUpPropsMiniMize.count > 0)
                    {
                        minimizeButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.SpeedUp:
                    if (powerUpPropsSpeedUp.count > 0)
                    {
                        speedupButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.Shield:
                    if (powerUpPropsShield.count > 0)
                    {
                        shieldButton.enabled = true;
                    }
                    break;
                case PowerUpPropsType.JetPack:
                    if (powerUpPropsJetPack.count > 0)
                    {
                        jetpackButton.enabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handler for StageManager.OnPowerUpEat. A picked-up item adds one to the stored count in
        /// the array slot, and the cached entry's count is passed to ChangePropsCount and shown on
        /// the label. Only the count and label change: a button locked by a running power-up, or
        /// one disabled at start for lack of stock, stays off until OnButtonEnable runs for that
        /// type.
        /// </summary>
        public void DisplayPropsNum(PowerUpPropsType propsType)
        {
            switch (propsType)
            {
                case PowerUpPropsType.AddLife:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.AddLife, powerUpPropsAddLife.count);
                    addlifeNumText.text = powerUpPropsAddLife.count + string.Empty;
                    break;
                case PowerUpPropsType.Transparent:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Transparent, powerUpPropsTransparent.count);
                    transparentNumText.text = powerUpPropsTransparent.count + string.Empty;
                    break;
                case PowerUpPropsType.ThreeJump:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.ThreeJump, powerUpPropsThreeJump.count);
                    threejumpNumText.text = powerUpPropsThreeJump.count + string.Empty;
                    break;
                case PowerUpPropsType.MiniMize:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.MiniMize, powerUpPropsMiniMize.count);
                    minimizeNumText.text = powerUpPropsMiniMize.count + string.Empty;
                    break;
                case PowerUpPropsType.SpeedUp:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.SpeedUp, powerUpPropsSpeedUp.count);
                    speedupNumText.text = powerUpPropsSpeedUp.count + string.Empty;
                    break;
                case PowerUpPropsType.Shield:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Shield, powerUpPropsShield.count);
                    shieldNumText.text = powerUpPropsShield.count + string.Empty;
                    break;
                case PowerUpPropsType.JetPack:
                    DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count += 1;
                    DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.JetPack, powerUpPropsJetPack.count);
                    jetpackNumText.text = powerUpPropsJetPack.count + string.Empty;
                    break;
            }
        }

	    /// <summary>
	    /// Starts a new countdown from the full fightTimeLimit, not from the time that was left.
	    /// </summary>
	    public void ReStartTime()
	    {
	        StartCoroutine("FightTimeCountDown");
	    }

        /// <summary>
        /// Sets timeScale to 1 first, so a restart also unfreezes the game, then shows the timer.
        /// Trace with a limit of 3: the label reads 2 at once, then 1 and 0 a second apart. One
        /// second after 0 is shown, the inner loop ends and TimeOver is called, 3 scaled seconds
        /// after the start.
        /// </summary>
        public IEnumerator FightTimeCountDown()
        {
            Time.timeScale = 1;
            timeTransform.gameObject.SetActive(true);
            bool counting = true;
            while (counting)
            {
                // The outer loop runs one pass, because the inner loop always ends at zero or
                // below and clears counting. With a limit of 0 or less, TimeOver fires at once without
                // a wait.
                fightTimerRemind = fightTimeLimit;
                while (fightTimerRemind > 0)
                {
                    fightTimerRemind -= 1;
                    fightTimerText.text = Utility.GetFormatTime(fightTimerRemind);
                    yield return new WaitForSeconds(1);
                }
                if (fightTimerRemind <= 0)
                {
                    counting = false;
                    StageManager.Instance.TimeOver();
                }
                // Writes the final value again after TimeOver. For a limit of 0 or less, this is
                // the only label update, and it shows the limit itself.
                fightTimerText.text = Utility.GetFormatTime(fightTimerRemind);
            }
        }
    }
}
