/*
 * Pre-level briefing panel for the map held in DataCenter.Instance.CurrentMapData. On entry it
 * raises a dimming mask under itself. Init then shows the goal and limit containers that match the
 * level mode and fills in the goal count, the time and life limits and the seven power-up counts.
 * Each prop tap pushes a BuyPropContext and points BuyPropView at that prop, and OnResume re-reads
 * limits and counts so that purchases show when the panel comes back. The mask is created on the
 * first OnEnter and reused afterwards, so OnExit and OnPause expect OnEnter to have run, while
 * Start clears the whole context stack and loads the fight scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class GamePassTipsView : BaseView
    {

        /// <summary>
        /// Init toggles these per level mode: time shows for Bonus and Target, and life shows for
        /// Boss, Normal and OnlyBoom, so across the five handled modes the two limit containers are
        /// never on together.
        /// </summary>
        [Header("容器")]
        public GameObject bonusBarrierObject;
        public GameObject targetBarrierObject;
        public GameObject bossBarrierObject;
        public GameObject normalBarrierObject;
        public GameObject onlyBoomObject;
        public GameObject lifeObject;
        public GameObject timeObject;

        /// <summary>
        /// targetNumText gets targetAmout, while bossNumText and normalNumText both get
        /// enemyAmount; which one is filled depends on the mode.
        /// </summary>
        [Header("关卡目标")]
        public Text targetNumText;
        public Text bossNumText;
        public Text normalNumText;

        /// <summary>
        /// Init and OnResume write these in every mode, even when their container is hidden; the
        /// time value gets an s suffix.
        /// </summary>
        [Header("关卡限制")]
        public Text timeNumText;
        public Text lifeNumText;

        /// <summary>
        /// Each count is read from powerUpPropsArray at the index given by casting PowerUpPropsType
        /// to int, so the array order must follow the enum values; for example, the entry at
        /// (int)PowerUpPropsType.Shield feeds shieldNumText.
        /// </summary>
        [Header("道具数量")]
        public Text transparentNumText;
        public Text threejumpNumText;
        public Text minimizeNumText;
        public Text speedupNumText;
        public Text shieldNumText;
        public Text jetpackNumText;
        public Text addlifeNumText;

        [Header("道具数量")]
        public Button transparentButton;
        public Button threejumpButton;
        public Button minimizeButton;

        public Button speedupButton;
        public Button shieldButton;
        public Button jetpackButton;
        public Button addlifeButton;

        [Header("开始游戏")]
        public Button startButton;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            this.gameObject.SetActive(true);
            // The mask is made only on the first entry, and placing this view at the mask's
            // sibling index plus one draws it directly above the mask in UI order.
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
            }
            // Init reads CurrentMapData, so the map must already be loaded when this context is
            // pushed, as GamePassTipsCallBack does through InitMapData.
            Init();
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            this.gameObject.SetActive(false);
            // Hiding the mask relies on OnEnter having created it.
            mask.gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            this.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

     
        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            this.gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
            // This repeats Init's limit and count updates but not the mode layout, which stays as
            // Init left it; it is what makes prop counts changed while a pushed buy popup was on
            // top appear here.
            timeNumText.text = DataCenter.Instance.CurrentMapData.timeLimit + "s";
            lifeNumText.text = DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;
            transparentNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count + string.Empty;
            threejumpNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count + string.Empty;
            minimizeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count + string.Empty;
            speedupNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count + string.Empty;
            shieldNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count + string.Empty;
            jetpackNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count + string.Empty;
            addlifeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count + string.Empty;
        }

        public void ReturnCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            // Pops this panel off the context stack, returning to whatever context lies beneath
            // it.
            Singleton<ContextManager>.Instance.Pop();
        }

        private void Init()
        {
            // Five modes are handled and there is no default branch, so any other value leaves the
            // containers in their previous state and only the limit and count texts below are
            // updated.
            switch (DataCenter.Instance.CurrentMapData.levelMod)
            {
                // Bonus shows only its own container and the time limit, and no goal count text is
                // set for it.
                case LevelMod.Bonus:
                    bonusBarrierObject.SetActive(true);
                    timeObject.SetActive(true);

                    targetBarrierObject.SetActive(false);
                    bossBarrierObject.SetActive(false);
                    normalBarrierObject.SetActive(false);
                    onlyBoomObject.SetActive(false);
                    lifeObject.SetActive(false);
                    bonusBarrierObject.GetComponent<Image>().enabled = false;//bonus关卡时，第一个障碍先隐藏
                    break;
                // Target pairs a goal count of targetAmout with a time limit and no life display.
                case LevelMod.Target:
                    bonusBarrierObject.SetActive(false);
                    targetBarrierObject.SetActive(true);
                    timeObject.SetActive(true);

                    bossBarrierObject.SetActive(false);
                    normalBarrierObject.SetActive(false);
                    onlyBoomObject.SetActive(false);
                    lifeObject.SetActive(false);
                    targetNumText.text = DataCenter.Instance.CurrentMapData.targetAmout + string.Empty;

                    break;
                // Boss and Normal swap the time display for lives and show enemyAmount as the goal
                // count.
                case LevelMod.Boss:
                    bonusBarrierObject.SetActive(false);
                    targetBarrierObject.SetActive(false);
                    timeObject.SetActive(false);
                    bossBarrierObject.SetActive(true);

                    normalBarrierObject.SetActive(false);
                    onlyBoomObject.SetActive(false);

                    lifeObject.SetActive(true);

                    bossNumText.text = DataCenter.Instance.CurrentMapData.enemyAmount + string.Empty;
                    break;
                case LevelMod.Normal:
                    bonusBarrierObject.SetActive(false);
                    targetBarrierObject.SetActive(false);
                    timeObject.SetActive(false);
                    bossBarrierObject.SetActive(false);

                    normalBarrierObject.SetActive(true);
                    onlyBoomObject.SetActive(false);

                    lifeObject.SetActive(true);
                    normalNumText.text = DataCenter.Instance.CurrentMapData.enemyAmount + string.Empty;
                    break;
                // OnlyBoom reuses the normal container and normalNumText, and adds the onlyBoom
                // overlay on top.
                case LevelMod.OnlyBoom:
                    bonusBarrierObject.SetActive(false);
                    targetBarrierObject.SetActive(false);
                    timeObject.SetActive(false);
                    bossBarrierObject.SetActive(false);

                    normalBarrierObject.SetActive(true);
                    onlyBoomObject.SetActive(true);

                    lifeObject.SetActive(true);
                    normalNumText.text = DataCenter.Instance.CurrentMapData.enemyAmount + string.Empty;
                    break;
            }
            // For example, timeLimit 90 shows 90s and lifeLimit 3 shows 3; concatenating
            // string.Empty only turns the number into text.
            timeNumText.text = DataCenter.Instance.CurrentMapData.timeLimit + "s";
            lifeNumText.text = DataCenter.Instance.CurrentMapData.lifeLimit + string.Empty;

            transparentNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count + string.Empty;
            threejumpNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count + string.Empty;
            minimizeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count + string.Empty;
            speedupNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count + string.Empty;
            shieldNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count + string.Empty;
            jetpackNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count + string.Empty;
            addlifeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count + string.Empty;
        }

        /// <summary>
        /// All seven prop handlers share one order: click tone, push the buy context, call PropInit
        /// with the handler's own prop type, then re-read that prop's count straight away.
        /// </summary>
        public void OnTransparentButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            // PropInit is called after Push on the static BuyPropView.Instance and selects which
            // prop the buy view offers.
            BuyPropView.Instance.PropInit(PowerUpPropsType.Transparent);
            // This read happens right after the push, and OnResume reads the count again when this
            // panel becomes active again.
            transparentNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count + string.Empty;
        }
        public void OnThreejumpButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.ThreeJump);
            threejumpNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count + string.Empty;
        }
        public void OnMinimizeButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.MiniMize);
            minimizeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count + string.Empty;
        }
        public void OnSpeedupButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.SpeedUp);
            speedupNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count + string.Empty;
        }
        public void OnShieldButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.Shield);
            shieldNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count + string.Empty;
        }
        public void OnJetpackButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.JetPack);
            jetpackNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count + string.Empty;
        }
        public void OnAddlifeButton()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyPropContext());
            BuyPropView.Instance.PropInit(PowerUpPropsType.AddLife);
            addlifeNumText.text = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count + string.Empty;
        }

        /// <summary>
        /// ClearStack, unlike Pop, removes every stacked context, so no home-scene popup is left on
        /// the stack when the fight scene loads.
        /// </summary>
        public void StartFightScene()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.ClearStack();
            SceneLoader.Instance.LoadFightScene();
        }
    }
}
