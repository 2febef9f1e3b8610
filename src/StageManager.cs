/*
 * Runs one battle scene as a scene-wide singleton. It builds the level from DataCenter's current
 * map data and spawns the player, teammates, enemies or props according to the level mode. It
 * applies bomb knockback, decides win or loss when characters die or time runs out, and advances
 * the unlocked level id. Awake registers Instance, and Start then loads fallback data if needed,
 * runs Init, creates the UI and pushes the fight context. The public hasJudged flag is shared by
 * the victory, failure and timeout paths, and Target reads it, so a result is shown only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using PlatformerPro;
using UnityEngine;
using QuameVik;
//游戏关卡管理
public class StageManager : MonoBehaviour
{
    public Action<PowerUpPropsType> OnPowerUpEnd;

    public Action<PowerUpPropsType> OnPowerUpEat;

    //最多3人
    public const int MAX_CHARACTER = 3;
    //关卡ID
    public int clearances; 
    /// <summary>
    /// Set in Awake only when empty and cleared in OnDestroy, so it is valid only while this
    /// scene's manager lives.
    /// </summary>
    public static StageManager Instance;

    //角色对象
    public GameObject playerObj;

    //摇杆
    private GameObject joyStickObject;
    //地图数据
    private MapData mapdata;

    //当前关卡地图的Object实例
    private GameObject mapObject;

    //是否判断过胜负
    public bool hasJudged;

    //敌方团队
    [HideInInspector]
    public List<CharacterManager> enemyTeamList = new List<CharacterManager>();

    //玩家团队
    [HideInInspector]
    public List<CharacterManager> playerTeamList = new List<CharacterManager>();

    /// <summary>
    /// The first manager to wake keeps the slot; a later one leaves Instance pointing at the first.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Achievements are written out before the singleton is cleared, so they are saved on every
    /// scene teardown.
    /// </summary>
    void OnDestroy()
    {
        //更新成就信息
        DataCenter.Instance.UpdateAchievement();
        Instance = null;
    }

    void Start()
    {
        //find joy stick object
        joyStickObject = GameObject.Find("Canvas/Prefab_MobielInput");
        //测试 
        if (DataCenter.Instance.GameData == null)
        {
            //获取数据
            GameData gameData = Resources.Load("Data/GameData") as GameData;
            // Fallback when DataCenter has no GameData. Instantiate makes a runtime copy of the
            // loaded asset, so the asset itself can be unloaded right after Init receives the
            // copy.
            GameData gameDataInstance = GameObject.Instantiate(gameData);
            DataCenter.Instance.Init("0", gameDataInstance);
            //卸载
            Resources.UnloadAsset(gameData);
        }
        // Init runs before the UI and fight context are created. Every level mode assigns
        // playerObj before its first yield, so playerObj is set once Init returns.
        Init();
        QuavaVan.Singleton<QuavaVan.UIManager>.Create();            //创建战斗UI
        //开启准备开始Context
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Push(new QuavaVan.FightSceneContext());
    }

    /// <summary>
    /// 初始化战斗场景
    /// </summary>
    private void Init()
    {
        //展示地图
        mapdata = DataCenter.Instance.CurrentMapData;
        mapObject = GameObject.Instantiate(mapdata.mapPrefab, Vector3.zero, Quaternion.identity);
        // Bonus and Target levels run as coroutines because they keep refilling props for the rest
        // of the level. Normal, OnlyBoom and Boss levels share a one-shot enemy setup. A mode not
        // listed here spawns nothing.
        switch (mapdata.levelMod)
        {
            case LevelMod.Bonus:
                StartCoroutine(InitBonusLevel());
                break;
            case LevelMod.Normal:
            case LevelMod.OnlyBoom:
            case LevelMod.Boss:
                InitEnemyLevel();
                break;
            case LevelMod.Target:
                StartCoroutine(InitTargetLevel());
                break;


        }

    }

    /// <summary>
    /// 炸弹爆炸，击退敌人
    /// </summary>
    public void DoRepel(Transform boomTransform)
    {
        // The shake coroutine runs independently of the pushes below, which all start on the same
        // frame.
        StartCoroutine(CameraShake());

        AudioManager.Instance.PlayTone(ToneType.boom);

        for (int i = 0; i < enemyTeamList.Count; i++)
        {
            // Converting to Vector2 drops the z difference, so the push is computed in the 2D
            // plane only.
            Vector2 toCharacterVector =
                enemyTeamList[i].transform.position - boomTransform.position;
               
                // DOMove tweens each character to its pushed position over 0.3 seconds rather than
                // teleporting it.
                enemyTeamList[i].transform.DOMove(
                enemyTeamList[i].transform.position + CancuRepelDistance(toCharacterVector), 0.3f);
        }

        for (int i = 0; i < playerTeamList.Count; i++)
        {
            Vector2 toCharacterVector =
                playerTeamList[i].transform.position - boomTransform.position;

                playerTeamList[i].transform.DOMove(
                playerTeamList[i].transform.position + CancuRepelDistance(toCharacterVector), 0.3f);
        }
    }

    /// <summary>
    /// 相机震动 
    /// </summary>
    IEnumerator CameraShake()
    {
        //镜头震动
        CameraMove.Instance.SetCameraMode(CameraModel.Shake, null);
        // The shake lasts one second, then the camera goes back to following playerObj, so
        // playerObj must still exist by then.
        yield return new WaitForSeconds(1);
        CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer,
            playerObj.GetComponent<CharacterManager>().transform);
    }


    /// <summary>
    /// 根据触碰向量计算出偏移  
    /// </summary>
     Vector3 CancuRepelDistance(Vector3 toCharacterVector)
    {
        //base value
        float baseValue = 10f;
        Vector3 normalizedVector = toCharacterVector.normalized;
        float distance = toCharacterVector.magnitude;
        // Closer characters are pushed harder. Example: distance 0.5 gives 1/0.5 = 2, which clamps
        // to 2, for a push of 20 units. Distance 4 gives 0.25, which clamps up to 1, for a push of
        // 10. So anything at least 1 unit away gets 10, and anything nearer than 0.1 is capped at
        // 100. A zero vector normalizes to zero, so a character exactly at the bomb is not moved.
        distance = Mathf.Clamp(1 / distance, 1f, 10f);
        //final value
        return normalizedVector * distance * baseValue;
    }
    
    /// <summary>
    /// 目标关卡
    /// </summary>
    IEnumerator InitTargetLevel()
    {
        //Player Prefab ---> Character
        GameObject playerPrefab = Resources.Load("Prefab/Character/character") as GameObject;
        // Set on the playerObj field, which CameraShake and ResumeFightScene read.
        playerObj = GameObject.Instantiate(playerPrefab, PlatformData.Instance.GetRandomPosition(CharacterType.Player), Quaternion.identity);
        // Uses the same player setup as the bonus and enemy levels: life limit from the map, added
        // as the first entry of playerTeamList.
        CharacterManager playercm = playerObj.GetComponent<CharacterManager>();
        playercm.Init(CharacterType.Player, 0, mapdata.lifeLimit);

        playerTeamList.Add(playercm);
        DistanceInfo.create(playerObj, CharacterType.Player);

        //Camera 
        CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playercm.transform);

        // Targets spawn in waves, one per props born point, until the map's target amount has been
        // placed and all of them have been hit.
        GameObject prefab = Resources.Load("Prefab/Props/target") as GameObject;
        List<Transform> positionList = PlatformData.Instance.propsBornPoint;
        int targetSum = DataCenter.Instance.CurrentMapData.targetAmout;
        int currentSum = 0;
        // Example: 7 targets and 3 born points give waves of 3, 3 and 1. A new wave starts only
        // when currentSum falls to 0. Once targetSum is also 0, the level completes. A target
        // amount of 0 completes the level on the first pass.
        while (true)
        {
            if (currentSum <= 0)
            {
                if (targetSum > 0)
                {
                    if (positionList.Count >= targetSum)
                    {
                        currentSum = targetSum;
                        targetSum = 0;
                    }
                    else
                    {
                        currentSum = positionList.Count;
                        targetSum = targetSum - currentSum;
                    }
                }
                else
                {
                    // Here the victory coroutine starts before the level is advanced, and no check
                    // on hasJudged is made first.
                    StartCoroutine(MissonComplete());
                    AddCurrentLevel();
                    yield break;
                }

                // Each wave fills the first currentSum born points, so a short final wave always
                // uses the earliest points.
                for (int i = 0; i < currentSum; i++)
                {
                    GameObject prop = GameObject.Instantiate(prefab);
                    Target target = prop.GetComponent<Target>();
                    // The lambda captures the loop's local currentSum, so each hit directly lowers
                    // the count the loop is waiting on.
                    target.Init(() => {
                        //当目标被击中时回调 currentSum 当前场景的目标数量 -1
                        currentSum--;
                    });
                    prop.transform.position = positionList[i].position + new Vector3(0, 1, 0);
                    prop.transform.localScale = Vector3.one;
                }
            }
            else
            {
                // While targets remain, the loop only polls once a second; it never spawns
                // mid-wave.
                yield return new WaitForSeconds(1f);
            }
        }

    }
    /// <summary>
    /// 奖励关卡，只有玩家这一队人
    /// </summary>
    IEnumerator InitBonusLevel()
    {
        //Player Prefab ---> Character
        GameObject playerPrefab = Resources.Load("Prefab/Character/character") as GameObject;
        playerObj = GameObject.Instantiate(playerPrefab, PlatformData.Instance.GetRandomPosition(CharacterType.Player), Quaternion.identity);
        CharacterManager playercm = playerObj.GetComponent<CharacterManager>();
        playercm.Init(CharacterType.Player, 0, mapdata.lifeLimit);

        playerTeamList.Add(playercm);
        DistanceInfo.create(playerObj, CharacterType.Player);

        //Camera 
        CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playercm.transform);

        GameObject prefab = Resources.Load("Prefab/Props/bonus_props") as GameObject;
        List<Transform> positionList = PlatformData.Instance.propsBornPoint;
        // Flag index i stands for PowerUpPropsType value i, so only flagged types can appear in
        // boxes.
        bool[] flagArray = DataCenter.Instance.CurrentMapData.powerUpPropsFlagArray;

        List<PowerUpPropsType> powerUpTypeArray = new List<PowerUpPropsType>();
        for (int i = 0; i < flagArray.Length; i++)
        {
            if (flagArray[i])
            {
                powerUpTypeArray.Add((PowerUpPropsType)(i));
            }
        }

        // Every prop receives this list through Init. The loop refills all born points only once
        // the list is empty, so each box must leave the list for a new round to start.
        LinkedList<BonusProps> propsList = new LinkedList<BonusProps>();

        // Read as a percentage chance per box; see the check in the loop below.
        int limit = DataCenter.Instance.CurrentMapData.bonusLevelPropsRate;
        while (true)
        {
            if (propsList.Count <= 0)
            {
                for (int i = 0; i < positionList.Count; i++)
                {
                    // Range(0,100) yields 0..99 and the test is <, so the rate is the percentage:
                    // 0 gives none and 100 gives every box. With no power-up flag set no box has
                    // one.
                    bool hasPowerUp = powerUpTypeArray.Count > 0 && UnityEngine.Random.Range(0, 100) < limit;
                    GameObject prop = GameObject.Instantiate(prefab);
                    BonusProps bonusProp = prop.GetComponent<BonusProps>();
                    if (hasPowerUp)
                    {
                        bonusProp.Init(propsList,
                            powerUpTypeArray[UnityEngine.Random.Range(0, powerUpTypeArray.Count)]);
                    }
                    else
                    {
                        // PowerUpPropsType.MAX is passed as the value for a box with no power-up.
                        bonusProp.Init(propsList, PowerUpPropsType.MAX);
                    }
                    propsList.AddLast(bonusProp);
                    bonusProp.transform.position = positionList[i].position + new Vector3(0, 1, 0);
                    bonusProp.transform.localScale = Vector3.one;
                    // A random start phase keeps the boxes from animating in lockstep.
                    bonusProp.GetComponent<Animator>().Play("daoju", -1, UnityEngine.Random.Range(0f, 1f));
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// 怪物关卡
    /// </summary>
    public void InitEnemyLevel()
    {


        // The props generator is attached to the map's child named platform, which must exist in
        // every enemy-level map prefab.
        mapObject.transform.Find("platform").gameObject.AddComponent<PropsGenerator>();
        //Player Prefab ---> Character
        GameObject playerPrefab = Resources.Load("Prefab/Character/character") as GameObject;
        
        //Enemy Prefab ---> Enemy 
        GameObject enemyPrefab = null;
        // Boss levels use the boss prefab for enemies and for the teammate alike, since both are
        // built from enemyPrefab.
        if (mapdata.bossLevel)
        {
            enemyPrefab = Resources.Load("Prefab/Character/boss") as GameObject;
        }
        else
        {
            enemyPrefab = Resources.Load("Prefab/Character/enemy") as GameObject;
        }


        playerObj = GameObject.Instantiate(playerPrefab, PlatformData.Instance.GetRandomPosition(CharacterType.Player), Quaternion.identity);
        CharacterManager playercm = playerObj.GetComponent<CharacterManager>();
        playercm.Init(CharacterType.Player, 0, mapdata.lifeLimit);
        playerTeamList.Add(playercm);
        DistanceInfo.create(playerObj, CharacterType.Player);
        //Camera 
        CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playercm.transform);

        //是否招募队友
        if (mapdata.teammate)
        {
            // The teammate uses the enemy prefab but is initialized as a Player. SetLayerId then
            // moves it and all its children to the Character layer.
            GameObject teammate = GameObject.Instantiate(enemyPrefab, PlatformData.Instance.GetRandomPosition(CharacterType.Player), Quaternion.identity);
            CharacterManager teammatecm = teammate.GetComponent<CharacterManager>();
            teammatecm.Init(CharacterType.Player, 0, mapdata.lifeLimit);
            playerTeamList.Add(teammatecm);
            DistanceInfo.create(teammate, CharacterType.Player);
            SetLayerId(teammate.transform, LayerMask.NameToLayer("Character"));
        }

        // Each enemy takes a random enemy spawn point and the same life limit as the player. With
        // enemyAmount 0 no enemy spawns.
        for (int i = 0; i < mapdata.enemyAmount; i++)
        {
            GameObject enemy = GameObject.Instantiate(enemyPrefab, PlatformData.Instance.GetRandomPosition(CharacterType.Enemy), Quaternion.identity);
            CharacterManager enemycm = enemy.GetComponent<CharacterManager>();
            enemycm.Init(CharacterType.Enemy, 0, mapdata.lifeLimit);
            enemyTeamList.Add(enemycm);
            DistanceInfo.create(enemy, CharacterType.Enemy);
            if (mapdata.bossLevel)
            {
                enemycm.IsBoss = true;
            }
        }
        //初始化武器
        if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.OnlyBoom)
        {
            // In bomb-only levels, guns are switched off for the whole player team, but only the
            // first member (the player) gets an unlimited grenade count.
            for (int i = 0; i < playerTeamList.Count; i++)
            {
                playerTeamList[i].
                    GetComponentInChildren<BasicAttack_GunShoot>().enabled = false;
            }

            playerTeamList[0].
               GetComponentInChildren<BasicAttack_Grenade>().grenadeStartCount = int.MaxValue;
        }
    }

    /// <summary>
    /// 角色死亡
    /// 如果是玩家死亡且没有剩余生命，则关卡失败
    /// 如果敌人全部死亡，则关卡完成
    /// </summary>
    public IEnumerator CharacterDead(CharacterManager character)
    {
        // The shake is skipped while time is frozen. WaitForSeconds uses scaled time, so with
        // timeScale 0 the wait below does not finish until time resumes.
        if (Time.timeScale != 0)
        {
            //镜头震动
            CameraMove.Instance.SetCameraMode(CameraModel.Shake, null);
        }
        yield return new WaitForSeconds(1);
        //普通关卡
        if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Normal ||
            DataCenter.Instance.CurrentMapData.levelMod == LevelMod.OnlyBoom ||
            DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Boss)
        {
            //如果角色还活着，则继续盯着
            if (playerTeamList[0].LifeCount > 0)
            {
                // The camera returns to the player only while the player has lives left; otherwise
                // it stays as the shake left it.
                CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playerTeamList[0].transform);
            }
            if (character.CharacterType == CharacterType.Player)
            {//增加统计
                DataCenter.Instance.GameStatistic.Dead++;
                // Failure starts only once. A player death after a result has been given respawns
                // the player instead.
                if (character.LifeCount <= 0 && !hasJudged)
                {
                    StartCoroutine(MissonFailed());
                }
                else
                {
                    // A player with lives left respawns at a random player spawn point with its
                    // state reset.
                    character.transform.position = PlatformData.Instance.GetRandomPosition(CharacterType.Player);
                    character.Reset();
                }
            }
            else
            {//增加统计
                DataCenter.Instance.GameStatistic.Kill++;
                // An enemy with no lives left triggers a scan of all enemies; the level is won
                // only when none has a life left.
                if (character.LifeCount <= 0)
                {
                    //判断是否还有敌人存活
                    bool isMissonComplete = true;
                    for (int i = 0; i < enemyTeamList.Count; i++)
                    {
                        //一个敌人还存活
                        if (enemyTeamList[i].LifeCount >= 1)
                        {
                            //任务没有结束
                            isMissonComplete = false;
                            break;
                        }
                    }
                    // The level is advanced before the victory coroutine starts. A result already
                    // given (the fail popup) holds the win until a revive clears hasJudged.
                    if (isMissonComplete)
                    {
                        while (hasJudged) yield return null;
                        AddCurrentLevel();
                        StartCoroutine(MissonComplete());
                        //通关成就
                        if (DataCenter.Instance.CurrentProfile.CurrentFightLevel == clearances)
                        {
                            // Clearance counts only when the level just played equals the
                            // clearances field set on this component.
                            DataCenter.Instance.AddAchievement(AchievementType.Clearance, 1);
                            // Count 4 is a fixed check on the Clearance entry of the achievement table.
                            if (DataCenter.Instance.GameData.achievementArray[(int)AchievementType.Clearance].count == 4)
                            {
                                DataCenter.Instance.AddAchievement(AchievementType.ShootingStar, 1);
                            }
                        }
                        //击败关卡成就 
                        //bosslevel
                        if (DataCenter.Instance.CurrentMapData.bossLevel)
                        {
                            DataCenter.Instance.GameStatistic.KillBoss++;
                            // Every tenth boss kill adds a DemonHunter step: the 10th, 20th, 30th
                            // and so on.
                            if (DataCenter.Instance.GameStatistic.KillBoss % 10 == 0)
                            {
                                DataCenter.Instance.AddAchievement(AchievementType.DemonHunter, 1);
                            }
                        }
                    }

                }
                else
                {
                    // An enemy with lives left respawns at a player spawn position and is reset.
                    character.transform.position = PlatformData.Instance.GetRandomPosition(CharacterType.Player);
                    character.Reset();
                }
            }
        }
        //奖励关，目标关卡 角色死亡后重生
        else
        {
            //镜头继续跟随玩家
            CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playerTeamList[0].transform);
            // In bonus and target levels every death respawns the character, and dying never
            // decides the result.
            character.transform.position = PlatformData.Instance.GetRandomPosition(CharacterType.Player);
            character.Reset();
        }

    }

    /// <summary>
    /// 关卡任务完成
    /// </summary>
    IEnumerator MissonComplete()
    {
        // hasJudged is set before the one-second wait, so a timeout or death during that second
        // cannot start a second result.
        EffectManager.Instance.PlayEffect(EffectType.MissonComplete, transform.position, Quaternion.identity, transform);
        AudioManager.Instance.PlayTone(ToneType.UIshow);
        hasJudged = true;
        yield return new WaitForSeconds(1f);
        DisableCharacterMovement();
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Push(new QuavaVan.VictoryContext());
    }

    /// <summary>
    /// 关卡任务失败
    /// </summary>
    IEnumerator MissonFailed() {

        AudioManager.Instance.PlayTone(ToneType.UIshow);
        // A bonus level that runs out of time shows the completion effect but still opens the fail
        // popup below.
        if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
        {
            //奖励关卡时间耗尽播放完成特效
            EffectManager.Instance.PlayEffect(EffectType.MissonComplete, transform.position, Quaternion.identity, transform);
        }
        else
        {
            EffectManager.Instance.PlayEffect(EffectType.MissonFailed, transform.position, Quaternion.identity, transform);
        }
        hasJudged = true;
        yield return new WaitForSeconds(1f);
        DisableCharacterMovement();
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Push(new QuavaVan.FailPopupContext());
    }

    /// <summary>
    /// 战斗结束，Disable角色行为
    /// </summary>
    public void DisableCharacterMovement()
    {
        // Player-side members are stopped through their Character component and enemies through
        // MayhemEnemy. Every member must carry the matching component.
        foreach (CharacterManager cm in playerTeamList)
        {
            cm.GetComponent<Character>().enabled = false;
        }
        foreach (CharacterManager cm in enemyTeamList)
        {
            cm.GetComponent<MayhemEnemy>().enabled = false;
        }
    }

    /// <summary>
    /// Mirror of DisableCharacterMovement, turning the same components back on.
    /// </summary>
    public void EnableCharacterMovement()
    {
        foreach (CharacterManager cm in playerTeamList)
        {
            cm.GetComponent<Character>().enabled = true;
        }
        foreach (CharacterManager cm in enemyTeamList)
        {
            cm.GetComponent<MayhemEnemy>().enabled = true;
        }
    }

    /// <summary>
    /// Restarts play after a result: it re-enables movement, shows the joystick found in Start,
    /// respawns the player and adds one life. This method does not change hasJudged.
    /// </summary>
    public void ResumeFightScene()
    {
       
        //重玩
        EnableCharacterMovement();
        //修改位置
        joyStickObject.SetActive(true);
        playerObj.transform.position = PlatformData.Instance.GetRandomPosition(CharacterType.Player);
        CharacterManager playerCM = playerObj.GetComponent<CharacterManager>();
        CameraMove.Instance.SetCameraMode(CameraModel.MoveWithPlayer, playerTeamList[0].transform);
        // Reset runs before the extra life is added, so the added life is not undone by the reset.
        playerCM.Reset();
        //增加一条命
        playerCM.LifeCount++;
    }

    public void UIUsePowerUps(PowerUpPropsType type)
    {
        // Power-ups bought from the UI go only to the first player team member, and only while it
        // still has lives.
        if (playerTeamList.Count > 0 && playerTeamList[0].LifeCount > 0)
        {

            playerTeamList[0].OnCollectPowerUp(type);
        }
    }

    /// <summary>
    /// 增加一个有效地关卡
    /// </summary>
    public void AddCurrentLevel()
    {
        // The next level unlocks only when the level just played is the highest one unlocked.
        // Example: playing level 5 with currentLevelId 5 raises it to 6. Replaying level 3 leaves
        // it at 5.
        if (DataCenter.Instance.CurrentProfile.CurrentFightLevel == DataCenter.Instance.CurrentProfile.currentLevelId)
        {
            DataCenter.Instance.CurrentProfile.currentLevelId++;
        }
    }

    /// <summary>
    /// 时间耗尽调用
    /// </summary>
    public void TimeOver()
    {
        // A bonus level counts as cleared before the hasJudged check, so it advances even if a
        // result was already given.
        if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
        {
            //奖励关卡时间耗尽算作通关
            AddCurrentLevel();
        }
        if (hasJudged)
            return;
        hasJudged = true;
        StartCoroutine(MissonFailed());
    }

    /// <summary>
    /// Recurses depth-first so every descendant takes the layer, not just the root.
    /// </summary>
    private void SetLayerId(Transform tf, int layerId)
    {
        tf.gameObject.layer = layerId;
        foreach (Transform childTransform in tf)
        {
            SetLayerId(childTransform, layerId);

        }
    }

}
