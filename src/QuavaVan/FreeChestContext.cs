/*
 * Runs a free chest roulette: a horizontal strip of every coin entry, plus at most
 * MaxDecorateCount locked outfit pieces and MaxGunCount locked guns marked for reward, shuffled
 * and spun to a random stop. MainFuction builds the list, spawns one item per entry 500 local
 * units apart, and tweens the container left by 150 to 159 item spacings over 8 seconds with an
 * easing that slows at the end. While it moves, Update sends any item that passes a left threshold
 * to just right of its predecessor, so the strip loops. On completion the item at index steps
 * modulo count is the prize, and the claim button grants it, resets the free chest timer and pops
 * the context.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuameVik;
using DG.Tweening;
namespace QuavaVan
{
    //免费宝箱Context
    public class FreeChestContext : BaseContext
    {
        /// <summary>
        /// Context that opens the menu of type UIType.FreeChestMenu.
        /// </summary>
        public FreeChestContext() : base(UIType.FreeChestMenu) { }
    }

    //免费宝箱View
    public class FreeChestView : BaseView
    {
        /// <summary>
        /// Caps on how many outfit pieces and guns join the strip; every coin entry is added
        /// without a cap.
        /// </summary>
        public static int MaxDecorateCount = 5;  //最大装饰品数量
        public static int MaxGunCount = 5; //最大武器数量
        /// <summary>
        /// Local distance between neighbouring items. The container width and the tween distance
        /// are measured in these units.
        /// </summary>
        public static int ItemSpacing = 500; //Item间的间距

        public UnityEngine.UI.Button claimButton; //领取按键
        public RectTransform containerRT; //容器(存放滚轮)的矩形变换组件
        public GameObject roulettePrefab; //轮盘预制体
        public GameObject decorateItemPrefab; //装饰品的预制体
        public Transform xuanzhongkuangTransform;  //选中框的变换组件
        private List<FreeChestItem> freeChestList; //存放转盘
        private List<Transform> freeChestTransformList; //滚动的变换组件

        private List<DecorateObject> decorateList; //装饰品的集合
        /// <summary>
        /// World x below which Update wraps an item to the end of the strip. It is set to 5
        /// spacings left of item 0's start.
        /// </summary>
        private float minShift; //最小偏移位置
        private float moveDistance; //移动距离
        /// <summary>
        /// Set when the spin tween completes, and it stops Update from wrapping items.
        /// </summary>
        private bool stopRunning; //转盘是否停止


        /// <summary>
        /// The same spacing measured in world space. Update needs it because it compares and sets
        /// world positions.
        /// </summary>
        private float spacingInWorldSpace; //世界空间的间距

        //进入Context，就是打开窗口
        public override void OnEnter(BaseContext context)
        {
            //这两句话保证游戏继续
            Time.timeScale = 1f;
            base.OnEnter(context);
            gameObject.SetActive(true);
            //创建遮罩对象
            if (mask == null)
            {
                // On first entry this creates the mask and places the view one sibling index above
                // it, so the mask draws behind the view.
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
                // Reused view: clears the state of the last spin and destroys the spawned items
                // before MainFuction rebuilds them.
                stopRunning = false;
                freeChestList.Clear();
                decorateList.Clear();
                for (int i = 0; i < freeChestTransformList.Count; i++)
                {
                    Destroy(freeChestTransformList[i].gameObject);
                }
                // Resets the container to its origin, because the last tween left it far to the
                // left.
                containerRT.anchoredPosition = new Vector2(0, 0);
            }
            //开始
            MainFuction();
        }

        //退出Context，就是关闭窗口
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
        
            // Destroys the view object and its mask instead of only hiding them.
            Destroy(gameObject);
            Destroy(mask.gameObject);
            //点击完宝箱后，允许移动按键
            BaseView.isReward = true;
            //放到左边，让指针可用
            xuanzhongkuangTransform.SetSiblingIndex(xuanzhongkuangTransform.GetSiblingIndex() + 1);
        }

        //暂停
        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        //关闭暂停
        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        //每一帧都会调用它
        private void Update()
        {
            //判断转盘有没有停止
            if (!stopRunning)
            {
                for (int i = 0; i < freeChestList.Count; i++)
                {
                    // The item has passed the threshold, so it is placed one spacing right of the
                    // previous item in list order; for item 0 that is the last item. Example with
                    // 12 items: item 0 goes just after item 11, then item 1 goes after item 0, so
                    // the cyclic order holds.
                    if (freeChestTransformList[i].position.x < minShift)
                    {
                        //当前宝箱位置-1--->前一个宝箱
                        int preFreeChestIndex = i == 0 ? freeChestList.Count - 1 : i - 1;
                        // Only x changes, so each item keeps its own height.
                        freeChestTransformList[i].position = new Vector3(freeChestTransformList[preFreeChestIndex].position.x + spacingInWorldSpace,
                                                                         freeChestTransformList[i].position.y, 0);
                    }
                }
            }
        }

        //主函数
        private void MainFuction()
        {
            // Hidden until the spin stops and a prize is fixed.
            claimButton.gameObject.SetActive(false);
            //选中框停下
            xuanzhongkuangTransform.GetComponent<Animator>().Play("stop");

            FreeChestItem[] freeChestItemArray = DataCenter.Instance.GameData.freeChestItemArray;//金币道具列表
            DecorateObject[] hairArray = DataCenter.Instance.GameData.DecorateCollection.hairArray;
            DecorateObject[] upClothArray = DataCenter.Instance.GameData.DecorateCollection.upClothArray;
            DecorateObject[] pantsArray = DataCenter.Instance.GameData.DecorateCollection.pantsArray;
            DecorateObject[] shoseArray = DataCenter.Instance.GameData.DecorateCollection.shoseArray;
            DecorateObject[] eyeDecorateArray = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray;
            DecorateObject[] mouthDecorateArray = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray;

            GunInfo[] gunInfoArray = DataCenter.Instance.GameData.gunInfoArray;//武器列表
            int decorateCount = MaxDecorateCount; //装饰品的个数
            int gunCount = MaxGunCount;  //枪的个数

            //一个空间空间存放五种类型的大集合
            freeChestList = new List<FreeChestItem>();
            // Rebuilt for each spin. freeChestList and freeChestTransformList stay index-aligned,
            // which Update and the prize lookup rely on.
            freeChestTransformList = new List<Transform>();
            //随机排列的集合(包含所有类型的集合), DecorateObject--------------打扮用的最小类
            decorateList = new List<DecorateObject>();

            //将金币集合放入大集合
            for (int i = 0; i < freeChestItemArray.Length; i++)
            {
                // Each coin entry shows its coin count as its label.
                freeChestItemArray[i].tag = freeChestItemArray[i].coinCount + "";
                freeChestList.Add(freeChestItemArray[i]);
            }
            //将五种类型的集合放到随机排列的集合中
            decorateList.AddRange(hairArray);
            // Categories are joined in the order hair, upper cloth, pants, shoes, eye, mouth, so
            // the outfit cap is filled from the earliest categories first.
            decorateList.AddRange(upClothArray);
            decorateList.AddRange(pantsArray);
            decorateList.AddRange(shoseArray);
            decorateList.AddRange(eyeDecorateArray);
            decorateList.AddRange(mouthDecorateArray);

            //遍历随机排列的集合 -- 5个
            for (int i = 0; i < decorateList.Count && decorateCount > 0; i++)
            {
                //如果没有该装饰品 且 可以被奖励
                if (!decorateList[i].unlock && decorateList[i].forReward)
                {
                    // Each match becomes a FreeChestItem carrying the type, id, sprite, label and
                    // outfit category that the claim handler needs.
                    FreeChestItem freeChestItem = new FreeChestItem();
                    freeChestItem.type = ObjectType.Decorate; //配置类型是装饰品
                    freeChestItem.id = decorateList[i].id; //id
                    freeChestItem.profile = decorateList[i].profileSprite; //头像
                    freeChestItem.tag = decorateList[i].name; //名字
                    freeChestItem.decoreateType = decorateList[i].type; //装饰品类型
                    decorateCount--;
                    freeChestList.Add(freeChestItem);
                }
            }

            //遍历武器列表  5个
            for (int i = 0; i < gunInfoArray.Length && gunCount > 0; i++)
            {
                if (!gunInfoArray[i].unlock && gunInfoArray[i].forReward)
                {
                    FreeChestItem freeChestItem = new FreeChestItem();
                    freeChestItem.type = ObjectType.Gun;
                    freeChestItem.id = gunInfoArray[i].id;
                    freeChestItem.profile = gunInfoArray[i].profileSprite;
                    freeChestItem.tag = gunInfoArray[i].name;
                    gunCount--;
                    freeChestList.Add(freeChestItem);
                }
            }

            // Shuffled after all entries are added, so coins, outfits and guns are mixed along the
            // strip.
            GARSAVANHelper.Utility.ShuffleList<FreeChestItem>(freeChestList); //随机排列
            //转盘(滚动条)
            containerRT.sizeDelta = new Vector2((freeChestList.Count - 1) * ItemSpacing, containerRT.sizeDelta.y);

            // Item i is placed at local x i*500; this same index is used later to find the prize.
            for (int i = 0; i < freeChestList.Count; i++)
            {
                FreeChestItem freeChestItem = freeChestList[i]; //不同宝箱类型
                if (freeChestItem.type == ObjectType.Decorate)
                {
                    GameObject item = GameObject.Instantiate(decorateItemPrefab); //装饰品
                    item.transform.SetParent(containerRT);
                    // Outfit items use their own prefab at 1.5 scale and sit 10 units higher than
                    // the other items.
                    item.transform.localScale = Vector3.one * 1.5f;
                    item.transform.localPosition = new Vector3(i * ItemSpacing, 10, 0);
                    item.transform.Find("profile").GetComponent<Image>().sprite = freeChestItem.profile;
                    //标签命名
                    GameObject tag = item.transform.Find("tag").gameObject;
                    tag.SetActive(true);
                    tag.GetComponent<Text>().text = freeChestItem.tag;
                    this.freeChestTransformList.Add(item.transform);
                }
                else
                {
                    GameObject item = GameObject.Instantiate(roulettePrefab); //武器和金币
                    item.transform.SetParent(containerRT);
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = new Vector3(i * ItemSpacing, 0, 0);
                    Image img = item.transform.Find("img").GetComponent<Image>();
                    img.sprite = freeChestItem.profile;
                    if (freeChestItem.type == ObjectType.Gun)
                    {
                        // A gun item is halved to 0.5, and its image is doubled after
                        // SetNativeSize. The image therefore shows at native size while its label
                        // is drawn at half size.
                        item.transform.localScale = Vector3.one * 0.5f;
                    }
                    img.SetNativeSize();
                    item.transform.Find("tag").GetComponent<Text>().text = freeChestItem.tag;
                    if (freeChestItem.type == ObjectType.Gun)
                    {
                        img.transform.localScale *= 2;
                    }
                    this.freeChestTransformList.Add(item.transform);
                }
            }

            // Spacing is measured from the first two spawned items, so the strip needs at least
            // two entries.
            spacingInWorldSpace = Mathf.Abs(freeChestTransformList[0].position.x - freeChestTransformList[1].position.x);
            float spacingInLocalSpace = Mathf.Abs(freeChestTransformList[0].localPosition.x - freeChestTransformList[1].localPosition.x);


            //150--->159随机移动的个数
            int tempItemCount = UnityEngine.Random.Range(150, 160);
            //移动的距离
            moveDistance = tempItemCount * spacingInWorldSpace;
            // The threshold is 5 world spacings left of where item 0 starts.
            minShift = freeChestTransformList[0].position.x - spacingInWorldSpace * 5;
            //缓慢封顶转动命令(移动效果)
            containerRT.transform.DOLocalMoveX(-spacingInLocalSpace * tempItemCount, 8f, false).SetEase(Ease.OutQuart).OnComplete(delegate ()
            {
                //获取容器的中心位置所对应的宝箱
                stopRunning = true;
                // The container moved left by tempItemCount spacings, so the slot at local x 0
                // holds item tempItemCount counted cyclically. Example: 12 entries and 155 steps
                // give 155 % 12 = 11.
                int selectedIndex = tempItemCount % freeChestList.Count;
                FreeChestItem selectedFreeChest = freeChestList[selectedIndex];
                // The claim button appears only once the spin has ended.
                claimButton.gameObject.SetActive(true);
                //选中框变色
                xuanzhongkuangTransform.GetComponent<Animator>().Play("default");
                //放到右边，让转盘可用
                xuanzhongkuangTransform.SetSiblingIndex(xuanzhongkuangTransform.GetSiblingIndex() - 1);

                // The listener is added only after the spin, so the prize is fixed before any
                // click. The handler removes itself on the first click, so repeated clicks grant
                // only once.
                claimButton.onClick.AddListener(delegate ()
                {
                    AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                    //点击后清空监听
                    claimButton.onClick.RemoveAllListeners();
                    switch (selectedFreeChest.type)
                    {
                        case ObjectType.Coin:
                            // A coin prize adds the coinCount of the chosen entry.
                            DataCenter.Instance.CurrentProfile.CoinCount += selectedFreeChest.coinCount;
                            break;
                        case ObjectType.Decorate:
                            // Each case passes the same category through. A category that is not
                            // listed skips the unlock, but the achievement is still added.
                            switch (selectedFreeChest.decoreateType)
                            {
                                case DecorateType.Hair:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Hair, selectedFreeChest.id);
                                    break;
                                case DecorateType.UpperCloth:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.UpperCloth, selectedFreeChest.id);
                                    break;
                                case DecorateType.Pants:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Pants, selectedFreeChest.id);
                                    break;
                                case DecorateType.Shose:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Shose, selectedFreeChest.id);
                                    break;
                                case DecorateType.EyeDecorate:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.EyeDecorate, selectedFreeChest.id);
                                    break;
                                case DecorateType.MouthDecorate:
                                    DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.MouthDecorate, selectedFreeChest.id);
                                    break;
                                default:
                                    break;
                            }
                            DataCenter.Instance.AddAchievement(AchievementType.FashionInsider, 1);
                            break;
                        case ObjectType.Gun:
                            DataCenter.Instance.UnlockObject(ObjectType.Gun, DecorateType.none, selectedFreeChest.id);
                            DataCenter.Instance.AddAchievement(AchievementType.WeaponMaster, 1);
                            break;
                        default:
                            break;
                    }
                    //重置计时
                    ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.FreeChest).Claim();

                    // Closes the roulette half a second after claiming by popping the context in
                    // ReturnCallBack.
                    Invoke("ReturnCallBack", 0.5f);
                });
            });
        }

        //返回的回调函数
        public void ReturnCallBack()
        {
            Singleton<ContextManager>.Instance.Pop();
        }

    }

}
