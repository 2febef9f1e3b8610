/*
 * Runs one fighter, player or enemy, during a stage. Init stores the type, team index and lives,
 * and Start then builds the weight, sorting layer, outfit sprites, gun callbacks and combo counter
 * from that data. Gun pickups change weight, which recomputes ground and air speed, and recoil and
 * bullet hits push the transform less the heavier it is. Outside Bonus mode each power-up applies
 * an effect and keeps a per-type countdown in propsTimeArray, ticked each second, until
 * OnDropPowerUp undoes it. A once-per-second check calls Remove when the fighter falls below
 * DEAD_POSITION_Y, which costs a life and notifies StageManager.
 */
using UnityEngine;
using System.Collections;
using PlatformerPro;
using DG.Tweening;
using QuameVik;
using LitJson;
/// <summary>
/// 玩家人物信息，优先做Player！
/// </summary>
public class CharacterManager : MonoBehaviour {
    /// <summary>
    /// Player base weight; enemies take aiWeight from the map data instead. With weight 5 and no
    /// guns, speed is (2 - 5/20) * 3 = 5.25.
    /// </summary>
    public const float DEFAULT_WEIGHT = 5;
    /// <summary>
    /// CheckDeadPosition treats any y at or below this as a fall out of the stage.
    /// </summary>
    public const float DEAD_POSITION_Y = -13;
    public SpriteRenderer headSlot;     //头部
    public SpriteRenderer clothSlot;    //上衣
    public SpriteRenderer pantSlot;     //裤子
    public SpriteRenderer leftShoseSlot;    //鞋子
    public SpriteRenderer rightShoseSlot;    //鞋子
    public SpriteRenderer eyeDecorateSlot;     //眼部装饰
    public SpriteRenderer mouthDecorateSlot;    //嘴部装饰

    /// <summary>
    /// Used to build the default sorting layer name, for example enemy index 2 gives "Enemy2".
    /// Start applies the profile outfit only to a Player whose index is 0.
    /// </summary>
    private int teamListIndex;  //如果是玩家是固定的0
    private CharacterType characterType;
    /// <summary>
    /// Fires on every write through LifeCount, including the decrement in Remove and the AddLife
    /// increments. Init writes the field directly, so no event fires there.
    /// </summary>
    public System.Action lifeCountChange;
    private int lifeCount;
    /// <summary>
    /// Set in Start, then raised or lowered by each gun's configured weight through the GunOn and
    /// GunOff callbacks. It drives speed, recoil distance and hit knockback.
    /// </summary>
    private float weight;
    /// <summary>
    /// If this is still empty when Start runs, it is filled from the type and index. The
    /// Transparent power-up swaps it for the length of the effect.
    /// </summary>
    private string sortingLayerName;
    private GunManager gunManager;
    private bool isBoss;
    /// <summary>
    /// Cleared after a fall is handled so CheckDeadPosition removes the fighter only once. Reset
    /// sets it back.
    /// </summary>
    public bool isActive;
    public System.Action CharacterDeadEvent;

    /// <summary>
    /// Uniform scale saved by MiniMize and restored when it drops.
    /// </summary>
    protected float lastScale;
    /// <summary>
    /// Local position of the "character" child, saved before MiniMize moves it down.
    /// </summary>
    protected Vector3 characterPosition;
    protected GameObject shield;
    /// <summary>
    /// Speed that is restored when SpeedUp ends. SetSpeedByWeightChange also overwrites it.
    /// </summary>
    protected float lastSpeed;
    /// <summary>
    /// MiniMize scale factor, for example scale 1 becomes 0.7.
    /// </summary>
    protected float miniNum = 0.7f;
    protected bool[] isPropsActive = new bool[7];  //判断是否处于道具增益状态中，推金币模式
    protected SpriteRenderer[] characterSprites;
    /// <summary>
    /// Only while this is true do bullet hits push the fighter. It also stops a second shield from
    /// being created.
    /// </summary>
    protected bool noShield = true;
    protected bool noTransparent = true;
    private float activeTimeTemp;   //判断角色状态的倒计时，5秒内再次吃道具状态延长
    /// <summary>
    /// Seconds left for each power-up, indexed by the PowerUpPropsType value, so those values must
    /// fall within 0 to 6. A value above zero means the effect is running.
    /// </summary>
    protected float[] propsTimeArray;  //计时数组
    /// <summary>
    /// Last power-up collected. ActiveTime reads its duration from this value, not from a
    /// parameter.
    /// </summary>
    public PowerUpPropsType currentPropsType;
    private string lastSortingLayerName;
    public float activeTime;
    /// <summary>
    /// True from a JetPack pickup until it drops. It is exposed read-only through ActiveJetpack.
    /// </summary>
    private bool activeJetpack;
    #region 添加combo算连击次数的字段
    /// <summary>
    /// Hits counted since the last reset. It falls back to 0 once comboTimer seconds pass without a
    /// hit.
    /// </summary>
    private int comboNumber;
    private float comboTimer = 0.3f;
    /// <summary>
    /// Kept so that each new hit can stop the pending reset and start a new one.
    /// </summary>
    private Coroutine comboCoroutine;
    protected GameObject comboPrefab;    //combo的预制对象
    /// <summary>
    /// GetComponentsInChildren includes the "number" transform itself at index 0, so indexes 1 to 3
    /// are its digit children.
    /// </summary>
    protected Transform[] comboNumberTransforms;      //数字三个孩子
    /// <summary>
    /// The "number" node, shifted left as the count gains digits and moved back to its saved
    /// position when the count resets.
    /// </summary>
    protected Transform comboNumberTransform;       //两个10位的数字
    protected Vector3 comboNumberOriginPosition;
    /// <summary>
    /// Digit renderers in hierarchy order. Index 0 always shows the leading digit.
    /// </summary>
    protected SpriteRenderer[] comboNumberSprites;//“连击”图片上数字
    protected SpriteRenderer comboHit;//"连击"图片
    protected Animator comboAnimator; 
    #endregion

    public int TeamListIndex
    {
        get
        {
            return teamListIndex;
        }
    }
    public CharacterType CharacterType
    {
        get
        {
            return characterType;
        }
    }
    public int LifeCount
    {
        get
        {
            return lifeCount;
        }
        set
        {
            lifeCount = value;
            if (lifeCountChange != null)
            {
                lifeCountChange();
            }
        }
    }
    public float Weight
    {
        get
        {
            return weight;
        }
    }
    /// <summary>
    /// The setter only stores the name. Start and the Transparent code apply it to each
    /// SpriteRenderer themselves.
    /// </summary>
    public string SortingLayerName
    {
        get
        {
            return sortingLayerName;
        }
        set
        {
            sortingLayerName = value;
        }
    }
    /// <summary>
    /// Must be set before Start runs, because a boss skips the random enemy outfit.
    /// </summary>
    public bool IsBoss
    {
        get
        {
            return isBoss;
        }
        set
        {
            isBoss = value;
        }
    }
    /// <summary>
    /// 这里在Stagemanager中调用，初始化人物,然后start里面再具体设置属性
    /// </summary>
    /// <param name="type"></param>
    /// <param name="index"></param>
    /// <param name="life"></param>
    public void Init(CharacterType type, int index, int life)
    {
        characterType = type;
        teamListIndex = index;
        lifeCount = life;
        this.characterType = type;
    }
    void Start()
    {
        isActive = true;
        // One slot per power-up type, all starting at zero so that no effect counts as running.
        propsTimeArray = new float[7] { 0, 0, 0, 0, 0, 0, 0 };
        MapData md = DataCenter.Instance.CurrentMapData;
        GameData gameData = DataCenter.Instance.GameData;
        //weight赋值
        if (characterType == CharacterType.Player)
        {
            weight = DEFAULT_WEIGHT;
        }
        else
        {
            // Enemy weight comes from the current map's aiWeight.
            weight = md.aiWeight;
        }
        //层级赋值
        if (string.IsNullOrEmpty(sortingLayerName))
        {
            // For example, Player index 1 gives "Player1" and Enemy index 0 gives "Enemy0".
            sortingLayerName = characterType == CharacterType.Player ? ("Player" + teamListIndex) : ("Enemy" + teamListIndex);
        }
        // Passing true includes inactive children, so parts that are hidden now still draw on the
        // right layer later.
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
        {
            sr.sortingLayerName = sortingLayerName;
        }

        // Start assumes a GunManager exists among the children, and the assignments below fail
        // with a null reference if there is none.
        gunManager = GetComponentInChildren<GunManager>();
        // For example, a player at weight 5 who gains a gun of weight 15 reaches 20, and speed
        // becomes (2 - 1) * 3 = 3.
        gunManager.GunOn = (gunId) =>
        {
            weight += gameData.gunInfoArray[gunId].weight;
            SetSpeedByWeightChange();
        };
        gunManager.GunOff = (gunId) =>
        {
            weight -= gameData.gunInfoArray[gunId].weight;
            SetSpeedByWeightChange();
        };
        gunManager.OnRecoil = OnRecoil;

        //初始化这一轮角色装饰
        if (characterType == CharacterType.Player && teamListIndex == 0)
        {
            //玩家
            ChangeDecoreateHelper(gameData.DecorateCollection.hairArray, DecorateType.Hair);
            ChangeDecoreateHelper(gameData.DecorateCollection.upClothArray, DecorateType.UpperCloth);
            ChangeDecoreateHelper(gameData.DecorateCollection.pantsArray, DecorateType.Pants);
            ChangeDecoreateHelper(gameData.DecorateCollection.shoseArray, DecorateType.Shose);
            ChangeDecoreateHelper(gameData.DecorateCollection.eyeDecorateArray, DecorateType.EyeDecorate);
            ChangeDecoreateHelper(gameData.DecorateCollection.mouthDecorateArray, DecorateType.MouthDecorate);
        }
        else if (!isBoss)
        {
            //敌人
            int upClothId = Random.Range(0, gameData.DecorateCollection.upClothArray.Length);
            ChangeDecoreateHelper(gameData.DecorateCollection.hairArray, DecorateType.Hair, true, upClothId);
            ChangeDecoreateHelper(gameData.DecorateCollection.upClothArray, DecorateType.UpperCloth, true, upClothId);
            ChangeDecoreateHelper(gameData.DecorateCollection.pantsArray, DecorateType.Pants, true, upClothId);
            ChangeDecoreateHelper(gameData.DecorateCollection.shoseArray, DecorateType.Shose, true, upClothId);
            ChangeDecoreateHelper(gameData.DecorateCollection.eyeDecorateArray, DecorateType.EyeDecorate, true, upClothId);
            ChangeDecoreateHelper(gameData.DecorateCollection.mouthDecorateArray, DecorateType.MouthDecorate, true, upClothId);
        }

        StartCoroutine(CheckDeadPosition());

        #region 添加combo连击次数效果的代码2
        // Spawned as a child 1 unit above the fighter and tilted -15 degrees about z, so it moves
        // with the fighter.
        comboPrefab = Instantiate<GameObject>(DataCenter.Instance.GameData.comboSprites.comboPrefab, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.Euler(0,0,-15),transform);
        comboNumberTransforms = comboPrefab.transform.Find("number").GetComponentsInChildren<Transform>();
        comboNumberTransform = comboPrefab.transform.Find("number").GetComponent<Transform>();
        comboNumberOriginPosition = comboNumberTransform.localPosition;
        comboNumberSprites = comboPrefab.transform.Find("number").GetComponentsInChildren<SpriteRenderer>();
        comboHit= comboPrefab.transform.Find("hit").GetComponent<SpriteRenderer>();
        // Hides the three digit children and clears the hit image until the first hit.
        comboNumberTransforms[1].GetComponent<SpriteActive>().SetDeActive();
        comboNumberTransforms[2].GetComponent<SpriteActive>().SetDeActive();
        comboNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
        comboHit.sprite = null;
        comboAnimator = comboPrefab.transform.GetComponent<Animator>();
        #endregion
    }

    /// <summary>
    /// Checks once a second rather than every frame, so a fall is noticed up to a second late. The
    /// loop runs for the life of the component, and isActive blocks a repeat removal until Reset.
    /// </summary>
    public IEnumerator CheckDeadPosition()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (isActive)
            {
                if (transform.position.y <= DEAD_POSITION_Y)
                {
                    Remove();
                    isActive = false;
                }
            }
        }
    }

    /// <summary>
    /// 根据装备类型和编号，穿上装备
    /// </summary>
    /// <param name="dtype"></param>
    /// <param name="id"></param>
    public void ChangeDecorate(DecorateType dtype, int id)
    {
        switch (dtype)
        {
            case DecorateType.Hair:
                headSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.hairArray[id].profileSprite;
                break;
            case DecorateType.UpperCloth:
                clothSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.upClothArray[id].profileSprite;
                break;
            case DecorateType.Pants:
                pantSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.pantsArray[id].profileSprite;
                break;
            case DecorateType.Shose:
                leftShoseSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.shoseArray[id].profileSprite;
                rightShoseSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.shoseArray[id].profileSprite;
                break;
            case DecorateType.EyeDecorate:
                eyeDecorateSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[id].profileSprite;
                break;
            case DecorateType.MouthDecorate:
                mouthDecorateSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[id].profileSprite;
                break;
        }
    }

    /// <summary>
    /// Scans each collection for entries marked inUse. If several are marked, the last one wins,
    /// and if none are, the slot keeps its current sprite. It then rebuilds the gun from the
    /// profile's Weapenid.
    /// </summary>
    public void ChangeAllDecorate()
    {
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.upClothArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.upClothArray[i].inUse)
                clothSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.upClothArray[i].profileSprite;
        }
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.hairArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.hairArray[i].inUse)
                headSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.hairArray[i].profileSprite;
        }
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.pantsArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.pantsArray[i].inUse)
                pantSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.pantsArray[i].profileSprite;
        }
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.shoseArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.shoseArray[i].inUse)
            {
                leftShoseSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.shoseArray[i].profileSprite;
                rightShoseSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.shoseArray[i].profileSprite;
            }
        }
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[i].inUse)
                eyeDecorateSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[i].profileSprite;
        }
        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray.Length; i++)
        {
            if (DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[i].inUse)
                mouthDecorateSlot.sprite = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[i].profileSprite;
        }
        gunManager.CreateGun(DataCenter.Instance.CurrentProfile.Weapenid);
    }

    /// <summary>
    /// 角色换装处理方法
    /// </summary>
    /// <param name="darray">某装备数组</param>
    /// <param name="type">装备类型</param>
    /// <param name="forEnemy">是否是敌人</param>
    /// <param name="id">敌人穿戴漂亮衣服则生效</param>
    public void ChangeDecoreateHelper(DecorateObject[] darray, DecorateType type, bool forEnemy = false, int id = 0)
    {
        if (forEnemy)
        {
            if (id >= darray.Length)
            {
                id = Random.Range(0, darray.Length);
            }
            ChangeDecorate(type, id);
        }
        else
        {
            for (int i = 0; i < darray.Length; i++)
            {
                if (darray[i].inUse)
                    ChangeDecorate(type, i);
            }
        }
    }
    /// <summary>
    /// 死亡
    /// </summary>
    public void Remove()
    {
        LifeCount--;
        StageManager.Instance.StartCoroutine(StageManager.Instance.CharacterDead(this));
        AudioManager.Instance.PlayTone(ToneType.dead);
        AudioManager.Instance.PlayRandomTone(ToneType.manyell1, 3);
        if (CharacterDeadEvent != null)
        {
            CharacterDeadEvent();
        }
    }

    /// <summary>
    /// Makes the fighter active again, ends every running power-up by undoing its effect, and hides
    /// each ParticleWrapper child.
    /// </summary>
    public void Reset()
    {
        isActive = true;
        gunManager.CreateGun(-1);
        ResetPropsTimeArray();
        ParticleWrapper[] pws = transform.GetComponentsInChildren<ParticleWrapper>();
        foreach (var p in pws)
        {
            p.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 道具效果有效时间
    /// </summary>
    public float ActiveTime
    {
        get
        {
            switch (currentPropsType)
            {
                case PowerUpPropsType.AddLife:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].activeTime;
                    return activeTime;
                case PowerUpPropsType.JetPack:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].activeTime;
                    return activeTime;
                case PowerUpPropsType.MiniMize:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].activeTime;
                    return activeTime;
                case PowerUpPropsType.Shield:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].activeTime;
                    return activeTime;
                case PowerUpPropsType.SpeedUp:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].activeTime;
                    return activeTime;
                case PowerUpPropsType.ThreeJump:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].activeTime;
                    return activeTime;
                case PowerUpPropsType.Transparent:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].activeTime;
                    return activeTime;
                default:
                    return 10;
            }
        }
    }

    /*检测是否处于道具增益状态有效时间*/
    public float ActiveTimeTemp
    {
        get
        {
            switch (currentPropsType)
            {
                case PowerUpPropsType.AddLife:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].activeTime;
                    return activeTime;
                case PowerUpPropsType.JetPack:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].activeTime;
                    return activeTime;
                case PowerUpPropsType.MiniMize:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].activeTime;
                    return activeTime;
                case PowerUpPropsType.Shield:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].activeTime;
                    return activeTime;
                case PowerUpPropsType.SpeedUp:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].activeTime;
                    return activeTime;
                case PowerUpPropsType.ThreeJump:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].activeTime;
                    return activeTime;
                case PowerUpPropsType.Transparent:
                    activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].activeTime;
                    return activeTime;
                default:
                    return 10;
            }
        }
    }

    public bool ActiveJetpack
    {
        get
        {
            return activeJetpack;
        }
    }

    public void OnCollectGun(int gunId)
    {
        gunManager.CollectGun(gunId);
    }

    /// <summary>
    /// In Bonus mode the pickup is only forwarded to StageManager.OnPowerUpEat, with no local
    /// effect or timer. Otherwise the first pickup of a type applies its effect and starts a
    /// countdown.
    /// </summary>
    public void OnCollectPowerUp(PowerUpPropsType type)
    {
        if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus)
        {
            if (StageManager.Instance.OnPowerUpEat != null)
            {
                StageManager.Instance.OnPowerUpEat(type);
            }
        }
        else
        {
            // Must be set before ActiveTime is read, both in the repeat branch and in
            // DoEventForCollect.
            currentPropsType = type;
            // A repeat pickup while the same power-up runs only adds its duration to the remaining
            // time, for example 3 seconds left plus a 10 second config gives 13, and no second
            // coroutine starts; a repeat AddLife still gives its life.
            if (propsTimeArray[(int)type]>0)
            {
                propsTimeArray[(int)type] += ActiveTime;
                if (type == PowerUpPropsType.AddLife) LifeCount++;
                return;
            }
            switch (type)
            {
                case PowerUpPropsType.AddLife:
                    LifeCount++;
                    break;

                case PowerUpPropsType.JetPack:
                    activeJetpack = true;

                    // Two flames sit 1.6 below the fighter, 0.3 to the left and 0.4 to the right,
                    // and are parented so they follow it.
                    EffectManager.Instance.PlayEffect(EffectType.JetpackFire, new Vector3(transform.position.x - 0.3f, transform.position.y - 1.6f, transform.position.z), Quaternion.identity, transform);
                    EffectManager.Instance.PlayEffect(EffectType.JetpackFire, new Vector3(transform.position.x + 0.4f, transform.position.y - 1.6f, transform.position.z), Quaternion.identity, transform);
                    break;

                case PowerUpPropsType.MiniMize:
                    // Scale is saved from x alone and applied to all three axes. The "character"
                    // child must exist, and it moves down 55 local units.
                    lastScale = transform.localScale.x;
                    characterPosition = transform.Find("character").transform.localPosition;
                    transform.Find("character").transform.localPosition = new Vector3(characterPosition.x, characterPosition.y - 55, characterPosition.z); 
                    transform.localScale = new Vector3(lastScale*miniNum, lastScale * miniNum, lastScale * miniNum);
                    break;

                case PowerUpPropsType.Shield:
                    // If the prefab is missing, only a log is written and noShield stays true, so
                    // hits still push the fighter.
                    UnityEngine.Object shieldPrefab = Resources.Load("Prefab/Props/shield");
                    if (shieldPrefab != null)
                    {
                        if (noShield)
                        {
                            shield = Instantiate(shieldPrefab, transform.position, Quaternion.identity) as GameObject;
                            shield.transform.SetParent(transform);
                            shield.transform.localPosition = new Vector3(0, 0, 0);
                        }
                        noShield = false;

                    }
                    else
                    {
                        Debug.Log("没有找到保护罩图片");
                    }

                    break;

                case PowerUpPropsType.SpeedUp:
                    if (characterType == CharacterType.Player)
                    {
                        // Stores the speed before doubling so the drop restores it; a weight
                        // change during the boost recomputes speed (and lastSpeed) and the boost
                        // is lost.
                        lastSpeed = transform.GetComponent<GroundMovement_MultiIdle>().speed;
                        // For example, 5.25 becomes 10.5.
                        transform.GetComponent<GroundMovement_MultiIdle>().speed= lastSpeed *2;
                    }
                    else
                    {
                        lastSpeed = transform.GetComponent<EnemyGroundMovement>().speed;
                        transform.GetComponent<EnemyGroundMovement>().speed = lastSpeed * 2;
                    }
                    break;

                case PowerUpPropsType.ThreeJump:
                    if (characterType == CharacterType.Player)
                    {
                        // Raises the jump limit to 3. The drop sets it back to 2.
                        transform.GetComponent<AirMovement_DoubleJump>().maxDoubleJumpCount=3;
                    }
                    else
                    {
                        transform.GetComponent<EnemyAirMovement>().maxDoubleJumpCount = 3;
                    }
                    break;

                case PowerUpPropsType.Transparent:
                    // Drawing on "Background" puts the fighter behind the others until the drop
                    // restores the saved sorting layer.
                    lastSortingLayerName = SortingLayerName;
                    SortingLayerName = "Background";
                    characterSprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
                    foreach (SpriteRenderer sr in characterSprites)
                    {
                        sr.sortingLayerName = SortingLayerName;
                    }
                    noTransparent = false;
                
                    break;
            }
            // Started only on a first pickup, because repeats return earlier after extending the
            // timer.
            StartCoroutine(DoEventForCollect(type));
        }
    }

    /// <summary>
    /// 吃到道具后延长状态的计时处理协程
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    protected IEnumerator DoEventForCollect(PowerUpPropsType type)
    {
            propsTimeArray[(int)type] += ActiveTime;
            while (true)
            {
                yield return new WaitForSeconds(1f);
                propsTimeArray[(int)type]--;
                if (propsTimeArray[(int)type] <= 0)
                {
                    propsTimeArray[(int)type] = 0;
                    break;
                }
            }
            OnDropPowerUp(type);
            if (StageManager.Instance.OnPowerUpEnd != null)
            {
                StageManager.Instance.OnPowerUpEnd(type);
            }
    }

    /// <summary>
    /// Undoes each effect using the values saved at pickup, so call it only for a type that was
    /// applied. AddLife has nothing to undo, because the life is kept.
    /// </summary>
    public void OnDropPowerUp(PowerUpPropsType type)
    {
        switch (type)
        {
            case PowerUpPropsType.AddLife:
                break;

            case PowerUpPropsType.JetPack:
                if (characterType == CharacterType.Player)
                {
                    activeJetpack = false;
                }
                else
                {
                    activeJetpack = false;
                }
                break;

            case PowerUpPropsType.MiniMize:
                transform.Find("character").transform.localPosition = characterPosition;
                transform.localScale = new Vector3(lastScale, lastScale, lastScale);
                break;

            case PowerUpPropsType.Shield:
                // Hits push the fighter again once the shield is gone.
                noShield = true;
                Destroy(shield);

                break;

            case PowerUpPropsType.SpeedUp:
                if (characterType == CharacterType.Player)
                {
                    transform.GetComponent<GroundMovement_MultiIdle>().speed = lastSpeed;
                }
                else
                {
                    transform.GetComponent<EnemyGroundMovement>().speed = lastSpeed;
                }
                break;

            case PowerUpPropsType.ThreeJump:
                if (characterType == CharacterType.Player)
                {
                    transform.GetComponent<AirMovement_DoubleJump>().maxDoubleJumpCount = 2;
                }
                else
                {
                    transform.GetComponent<EnemyAirMovement>().maxDoubleJumpCount = 2;
                }
                break;

            case PowerUpPropsType.Transparent:
                // Restores the saved layer on every renderer, including inactive ones.
                characterSprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (SpriteRenderer sr in characterSprites)
                {
                    sr.sortingLayerName = lastSortingLayerName;
                    SortingLayerName = lastSortingLayerName;
                }
                noTransparent = true ;

                break;
        }
    }

    /// <summary>
    /// Only types with time left are undone and zeroed, so effects that were never applied are not
    /// reverted.
    /// </summary>
    public void ResetPropsTimeArray()
    {
        for (int i = 0; i < propsTimeArray.Length; i++)
        {
            if (propsTimeArray[i] > 0)
            {
                OnDropPowerUp((PowerUpPropsType)i);
                propsTimeArray[i] = 0;
            }
        }
    }
  
    /// <summary>
    /// 武器重量影响速度
    /// </summary>
    public void SetSpeedByWeightChange()
    {
        if (SceneLoader.Instance.CurrentSceneType == SceneType.fight_scene)
        {
            if (characterType == CharacterType.Player)
            {
                transform.GetComponent<GroundMovement_MultiIdle>().speed = Mathf.Clamp((2 - weight / 20) * 3, 2, 6f);
                lastSpeed = transform.GetComponent<GroundMovement_MultiIdle>().speed;
                transform.GetComponent<AirMovement_DoubleJump>().airSpeed = Mathf.Clamp((2 - weight / 20) * 3, 2, 6f);
            }
            else
            {
                transform.GetComponent<EnemyGroundMovement>().speed = Mathf.Clamp((2 - weight / 20) * 3, 1, 5f);
                lastSpeed = transform.GetComponent<EnemyGroundMovement>().speed;
                transform.GetComponent<EnemyAirMovement>().speed = Mathf.Clamp((2 - weight / 20) * 3, 1, 5f);
            }

        }
    }

    /// <summary>
    /// 武器重量影响平移效果
    /// </summary>
    /// <param name="pushDirection">推动方向</param>
    public void OnRecoil(int pushDirection, float recoil)
    {
        Vector3 recoilDirection = new Vector3(pushDirection, 0, 0);
        transform.DOBlendableMoveBy(recoil * recoilDirection * (1 - weight / 30) * 0.2f, 0.2f);
    }

    /// <summary>
    /// 中弹效果
    /// </summary>
    public void OnBulletHit(float damage,int bulletDirection)
    {
        Vector3 bulletHitDirection = new Vector3(bulletDirection, 0, 0);
        float clampWeight=1;
        if (characterType == CharacterType.Player)
        {
            clampWeight = Mathf.Clamp(0.45f+DataCenter.Instance.CurrentProfile.currentLevelId*0.05f,0.5f,1);
        }
        else
        {
            clampWeight *=1.3f;
        }
        if (noShield)
        {
            transform.DOBlendableMoveBy(damage * bulletHitDirection * (1 - weight / 30) * clampWeight, 0.2f);
        }
        PlayComboEffect();
        //播放中弹的血
        Vector3 po = this.transform.position;
        Quaternion q = Quaternion.FromToRotation(Vector3.right, -1 * bulletHitDirection);//-1骨骼是仙女时乘
        EffectManager.Instance.PlayEffect(EffectType.Bleed, new Vector3(po.x, po.y -0.5f, po.z), q, transform);
        AudioManager.Instance.PlayRandomTone(ToneType.bodyhit1,3);
        AudioManager.Instance.PlayRandomTone(ToneType.manyell1, 3);
    }

    /// <summary>
    /// 播放连击次数效果方法
    /// </summary>
    public void PlayComboEffect()
    {
        comboNumber++;
        if (comboCoroutine != null)
        {
            StopCoroutine(comboCoroutine);
        }
        comboCoroutine = StartCoroutine(CountComboNumber());
        comboAnimator.SetBool("ComboAni", true);
        InitNunber(comboNumber);
    }
    IEnumerator CountComboNumber()
    {
        yield return new WaitForSeconds(comboTimer);
        comboNumber = 0;
        InitNunber(comboNumber);
    }
    /// <summary>
    /// At 0, hides the digits, clears the hit image and moves the number back. At 1, shows only the
    /// first hit image. From 2 to 9, shows one digit sprite indexed by the count, so that sprite
    /// table needs entries 0 to 9. For 47 it shows 4 and 7, and for 305 it shows 3, 0 and 5. Counts
    /// of 1000 or more leave the display unchanged.
    /// </summary>
    private void InitNunber(int comboCount)
    {
        if (comboCount == 0)
        {
            comboNumberTransforms[1].GetComponent<SpriteActive>().SetDeActive();
            comboNumberTransforms[2].GetComponent<SpriteActive>().SetDeActive();
            comboNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            comboHit.sprite = null;
            comboNumberTransform.localPosition = comboNumberOriginPosition;
        }
        if (comboCount == 1)
        {
            comboNumberTransforms[1].GetComponent<SpriteActive>().SetDeActive();
            comboNumberTransforms[2].GetComponent<SpriteActive>().SetDeActive();
            comboNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            comboHit.sprite = DataCenter.Instance.GameData.comboSprites.comboHitSprites[0];
        }
        if (comboCount > 1 && comboCount < 10)
        {
            comboNumberTransforms[2].GetComponent<SpriteActive>().SetDeActive();
            comboNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            comboNumberSprites[0].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[comboCount];
            comboHit.sprite = DataCenter.Instance.GameData.comboSprites.comboHitSprites[1];
        }
        else if (comboCount >= 10 && comboCount < 100)
        {
            // The shift is relative and happens only as the count reaches exactly 10. It adds to
            // the later shift at 100 for -0.75 in total, which is undone only when the count
            // returns to 0.
            if (comboCount == 10) comboNumberTransform.localPosition = new Vector3(comboNumberTransform.localPosition.x-0.25f, comboNumberTransform.localPosition.y, comboNumberTransform.localPosition.z);
            comboNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            comboNumberSprites[0].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[comboCount / 10];
            comboNumberSprites[1].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[comboCount % 10];
            comboHit.sprite = DataCenter.Instance.GameData.comboSprites.comboHitSprites[1];
        }
        else if (comboCount >= 100 && comboCount < 1000)
        {
            if (comboCount == 100) comboNumberTransform.localPosition = new Vector3(comboNumberTransform.localPosition.x-0.5f, comboNumberTransform.localPosition.y, comboNumberTransform.localPosition.z);
            comboNumberSprites[0].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[comboCount / 100];
            comboNumberSprites[1].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[(comboCount / 10) % 10];
            comboNumberSprites[2].sprite = DataCenter.Instance.GameData.comboSprites.comboNumberSprites[comboCount % 10];
            comboHit.sprite = DataCenter.Instance.GameData.comboSprites.comboHitSprites[1];
        }
    }
}
