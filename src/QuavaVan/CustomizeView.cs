/*
 * Drives the customization screen, a UI view that shows a scrollable list of clothing, hair,
 * decoration or gun items beside a live preview of the player character. The first OnEnter builds
 * the mask, the decoration table and the tab listeners; every OnEnter then picks the active tab
 * and spawns a fresh preview. OnPause, OnResume and OnExit only hide or reshow the view, and
 * ReturnCallBack destroys the preview and pops the context. The active tab is kept in the static
 * currentShowType, and each tab change sets the list's cell count and redraws it, while
 * ChangeDecorate and ChangeGun pass item picks to the preview's managers.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;
using UnityEngine.Events;
using DG.Tweening;
using PlatformerPro;
using UnityEngine.SceneManagement;
using LitJson;

namespace QuavaVan
{
    /// <summary>
    /// One live instance is reachable through the static Instance, so other code can reach it
    /// without holding a reference; its static tab state survives the view being destroyed and
    /// recreated.
    /// </summary>
    public class CustomizeView : BaseView
    {
        /// <summary>
        /// Selected tab, kept static so it outlives this object; when isShoppingEnter is set, the
        /// next OnEnter reopens this tab instead of resetting to CLOTHES. DisplayChangeButton
        /// handles PLAYER like CLOTHES and WEAPON like OTHER_GUN.
        /// </summary>
        public static ShowType currentShowType;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null whenever no view object exists.
        /// </summary>
        public static CustomizeView Instance;
        public Transform parent;
        public GameObject itemPrefab;
        public Button playerButton;
        public Button weaponButton;
        public Button clothesButton;
        public Button trouserButton;
        public Button hairButton;
        public Button shoeButton;
        public Button decrateButton;
        public Button handGunButton;
        public Button smgButton;
        public Button shotGunButton;
        public Button assaultRifleButton;
        public Button sniperButton;
        /// <summary>
        /// buttonChangeSprite marks the selected tab and buttonNormalSprite the others; each tab
        /// handler sets all five buttons of its group, so exactly one of them is marked.
        /// </summary>
        public Sprite buttonNormalSprite;
        public Sprite buttonChangeSprite;
        public Sprite buttonChooseSprite;
        /// <summary>
        /// Backgrounds and cut pages are toggled in pairs: the player pair is shown for the
        /// clothing, hair, shoe and decoration tabs, the weapon pair for the gun tabs.
        /// </summary>
        public GameObject playerBackGround;
        public GameObject weaponBackGround;
        public GameObject playerCutPage;
        public GameObject weaponCutPage;
        /// <summary>
        /// Prefab spawned as the preview on each OnEnter; it needs a CharacterManager on its root
        /// and a GunManager on character/trunk/gun_root, or the lookups in CreatePlayerCharacter
        /// come back empty.
        /// </summary>
        public GameObject CharacterPrefab;
        /// <summary>
        /// Parent of the preview; its world y also feeds the preview's local y in
        /// CreatePlayerCharacter.
        /// </summary>
        public Transform characterparent;

        private GameObject obj;
        private GameObject characterObject;
        
        /// <summary>
        /// The preview's managers, set by CreatePlayerCharacter; ChangeDecorate and ChangeGun need
        /// them, so those calls are only valid after an OnEnter.
        /// </summary>
        private CharacterManager cm;
        private GunManager gm;
        private GameObject mapObj;
        
        /// <summary>
        /// The item list, looked up once by path on the first OnEnter; its totalCount is the number
        /// of cells for the current tab.
        /// </summary>
        private LoopVerticalScrollRect loopVerticalScrollRect;
        /// <summary>
        /// Seven decoration entries, with eye items from slot 0 and mouth items from slot 3; the
        /// length matches the DECORATE tab's count of 7 cells.
        /// </summary>
        [HideInInspector]
        public DecorateObject[] decorateArray;

        /// <summary>
        /// Read by OnEnter: false resets the screen to the CLOTHES tab, and true keeps whatever tab
        /// currentShowType still holds.
        /// </summary>
        [HideInInspector]
        public static bool isShoppingEnter;
        /// <summary>
        /// Both flags are rewritten on every tab change and then always hold opposite values: the
        /// gun tabs set isEnterGunView, and every other tab sets isEnterDecorateView.
        /// </summary>
        [HideInInspector]
        public bool isEnterGunView;
        [HideInInspector]
        public bool isEnterDecorateView;

        private void Awake()
        {
            Instance = this;
        }


        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Hides the map UI whenever this view becomes active; ReturnCallBack is what shows it
        /// again. The null check covers the case where no map UI exists.
        /// </summary>
        private void OnEnable()
        {
            if (MapUILogic.Instance != null)
            {
                MapUILogic.Instance.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Runs each time the view is entered. A null mask marks the first entry, so the one-time
        /// setup (mask, decoration table, list lookup, button listeners) happens only then, and
        /// later entries reuse it without adding listeners a second time.
        /// </summary>
        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                // Putting the view one sibling after the mask draws it on top of the mask, because
                // later siblings render later in a Unity UI hierarchy.
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex()+1);
                
                // Mouth entries are offset by 3, so with three eye items and four mouth items the
                // slots fill as eye 0–2 and mouth 3–6.
                decorateArray = new DecorateObject[7];
                for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray.Length; i++)
                {
                    decorateArray[i] = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[i];
                }

                for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray.Length; i++)
                {
                    decorateArray[i + 3] = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[i];
                }
                
                // The list is found by a fixed child path; if any object on that path is renamed,
                // Find returns null and the GetComponent call throws.
                loopVerticalScrollRect = transform.Find("bg/background/bg_down/scrollrect").GetComponent<LoopVerticalScrollRect>();
                
                // Listeners are attached only inside this first-entry branch, so each button gets
                // one handler for the life of the view.
                AddButtonClickListener();
            }
            else
            {
                // Later entries only need the existing mask shown again, because OnExit and
                // OnPause hide it.
                mask.gameObject.SetActive(true);
            }
            // Unless isShoppingEnter is set, the screen always opens on the clothing tab with the
            // decoration flag on.
            if (!isShoppingEnter)
            {
                isEnterGunView = false;
                isEnterDecorateView = true;
                currentShowType = ShowType.CLOTHES;
            }
            
            // Each case syncs the tab visuals and sets that tab's cell count, for example 28 for
            // HAIR and 18 for SNIPER_GUN. These counts must match the ones in OnResume and in the
            // button handlers, or reopening a tab would show a different number of items than
            // clicking it.
            switch (currentShowType)
            {
                // PLAYER shows the clothing list, so it has the same 29 cells as CLOTHES; WEAPON
                // likewise matches the 8 cells of OTHER_GUN.
                case ShowType.PLAYER:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.WEAPON:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 8;
                    break;
                case ShowType.CLOTHES:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.HAIR:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 28;
                    break;
                case ShowType.PANTS:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.SHOES:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.DECORATE:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 7;
                    break;
                case ShowType.OTHER_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 8;
                    break;
                case ShowType.SMG_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.SHOT_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.ARLMG_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.SNIPER_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 18;
                    break;
            }
            // A later entry still holds the last tab's cells, so they are redrawn for this tab.
            loopVerticalScrollRect.RefreshCells();
            // A new preview is spawned on every entry; ReturnCallBack destroys it, while OnExit
            // and OnPause leave it where it is.
            CreatePlayerCharacter();
            
        }

        /// <summary>
        /// Hides the view and its mask without destroying anything, so a later OnEnter can reuse
        /// the mask and listeners. OnEnter must have run first, because mask is dereferenced here.
        /// </summary>
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the view and its mask while paused; OnResume reactivates both.
        /// </summary>
        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the tab visuals and cell count from currentShowType without the isShoppingEnter
        /// reset, so the user comes back to the tab they left. Unlike OnEnter it spawns no new
        /// preview and keeps the existing one.
        /// </summary>
        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            switch (currentShowType)
            {
                case ShowType.PLAYER:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.WEAPON:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 8;
                    break;
                case ShowType.CLOTHES:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.HAIR:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 28;
                    break;
                case ShowType.PANTS:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.SHOES:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 29;
                    break;
                case ShowType.DECORATE:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 7;
                    break;
                case ShowType.OTHER_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 8;
                    break;
                case ShowType.SMG_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.SHOT_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.ARLMG_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 19;
                    break;
                case ShowType.SNIPER_GUN:
                    DisplayChangeButton(currentShowType);
                    loopVerticalScrollRect.totalCount = 18;
                    break;
            }

            // The view and mask are reactivated after the count is set, and the cells are redrawn
            // last so they use that count.
            gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
            loopVerticalScrollRect.RefreshCells();
        }

        /// <summary>
        /// Leaves the screen: shows the map UI that OnEnable hid, calls OnChangeDecorate on it,
        /// destroys this entry's preview and pops this view off the context stack.
        /// </summary>
        public void ReturnCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
           MapUILogic.Instance.gameObject.SetActive(true);
           MapUILogic.Instance.OnChangeDecorate();
            // Destroying the preview here pairs with the spawn in OnEnter, so after a return no
            // preview is left behind.
            Destroy(characterObject);
            // The pop comes last, so the map UI is already active when the context stack moves
            // back.
            Singleton<ContextManager>.Instance.Pop();
        }

        #region 创建人物

        /// <summary>
        /// Builds the preview from CharacterPrefab: places it under characterparent at 1.5 times
        /// scale, starts the idle animation, and removes the movement, collision, gravity and item
        /// components, so the copy stays still in the UI instead of acting as a playable character.
        /// </summary>
        void CreatePlayerCharacter()
        {
            characterObject = Instantiate(CharacterPrefab);
            
            cm = characterObject.GetComponent<CharacterManager>();
            cm.SortingLayerName = "UI_Front";
            // The gun manager sits on a nested child, not on the root, and is reached by this
            // fixed path.
            Transform gunRootTran = characterObject.transform.Find("character/trunk/gun_root");
            gm = gunRootTran.GetComponent<GunManager>();
            
            characterObject.transform.SetParent(characterparent);
            characterObject.transform.localScale = Vector3.one * 1.5f;
            // Local x is fixed at -30, while local y is the parent's world y plus 210; for
            // example, a parent at world y 0 puts the preview at local (-30, 210, 0).
            characterObject.transform.localPosition = new Vector3(-30, characterparent.position.y + 210, 0);
            // The Animator is on the inner character child, not on the preview's root.
            characterObject.transform.Find("character").GetComponent<Animator>().Play("IDLE");

            // Unity's Destroy takes effect at the end of the frame, so these components still
            // exist for the rest of this call.
            Destroy(characterObject.GetComponent<GroundMovement_PassDownHeld>());
            Destroy(characterObject.GetComponent<GroundMovement_MultiIdle>());
            Destroy(characterObject.GetComponent<AirMovement_DoubleJump>());

            Destroy(characterObject.GetComponent<Character>());
            Destroy(characterObject.GetComponent<AirMovement>());
            Destroy(characterObject.GetComponent<GroundMovement>());
            Destroy(characterObject.GetComponent<ItemManager>());
            Destroy(characterObject.GetComponent<BaseCollisions>());
            Destroy(characterObject.GetComponent<Gravity>());
        }

        #endregion

        /// <summary>
        /// Wires every tab button once. Each handler plays the click tone, marks its own button
        /// with buttonChangeSprite and the other four of its group with buttonNormalSprite, sets
        /// the view flags and currentShowType, then clears the list, sets the new cell count and
        /// redraws.
        /// </summary>
        private void AddButtonClickListener()
        {
            // The top-level player tab opens the clothing sub-tab by default, with 29 cells, and
            // switches the background and cut page to the player set.
            playerButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                clothesButton.image.sprite = buttonChangeSprite;
                trouserButton.image.sprite = buttonNormalSprite;
                hairButton.image.sprite = buttonNormalSprite;
                shoeButton.image.sprite = buttonNormalSprite;
                decrateButton.image.sprite = buttonNormalSprite;
                playerBackGround.SetActive(true);
                weaponBackGround.SetActive(false);
                playerCutPage.SetActive(true);
                weaponCutPage.SetActive(false);

                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.CLOTHES;
                
                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 29;
                loopVerticalScrollRect.RefreshCells();
                
            });

            // The top-level weapon tab opens the handgun sub-tab, whose type is OTHER_GUN with 8
            // cells, and shows the weapon background and cut page.
            weaponButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                handGunButton.image.sprite = buttonChangeSprite;
                smgButton.image.sprite = buttonNormalSprite;
                shotGunButton.image.sprite = buttonNormalSprite;
                assaultRifleButton.image.sprite = buttonNormalSprite;
                sniperButton.image.sprite = buttonNormalSprite;
                
                playerBackGround.SetActive(false);
                weaponBackGround.SetActive(true);
                playerCutPage.SetActive(false);
                weaponCutPage.SetActive(true);

                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.OTHER_GUN;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 8;
                loopVerticalScrollRect.RefreshCells();
            });

            //change image
            clothesButton.onClick.AddListener(() =>
            {
                // The sub-tab handlers from here on leave the backgrounds and cut pages alone;
                // they rely on the top-level tab having shown the right page already.
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                clothesButton.image.sprite = buttonChangeSprite;
                trouserButton.image.sprite = buttonNormalSprite;
                hairButton.image.sprite = buttonNormalSprite;
                shoeButton.image.sprite = buttonNormalSprite;
                decrateButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.CLOTHES;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 29;
                loopVerticalScrollRect.RefreshCells();
                
            });

            trouserButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                trouserButton.image.sprite = buttonChangeSprite;
                clothesButton.image.sprite = buttonNormalSprite;
                hairButton.image.sprite = buttonNormalSprite;
                shoeButton.image.sprite = buttonNormalSprite;
                decrateButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.PANTS;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 29;
                loopVerticalScrollRect.RefreshCells();
                
            });

            hairButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                hairButton.image.sprite = buttonChangeSprite;
                trouserButton.image.sprite = buttonNormalSprite;
                clothesButton.image.sprite = buttonNormalSprite;
                shoeButton.image.sprite = buttonNormalSprite;
                decrateButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.HAIR;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 28;
                loopVerticalScrollRect.RefreshCells();
                
            });

            shoeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                shoeButton.image.sprite = buttonChangeSprite;
                hairButton.image.sprite = buttonNormalSprite;
                trouserButton.image.sprite = buttonNormalSprite;
                clothesButton.image.sprite = buttonNormalSprite;
                decrateButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.SHOES;


                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 29;
                loopVerticalScrollRect.RefreshCells();
                
            });

            // The decoration tab uses 7 cells, one for each slot of decorateArray.
            decrateButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                decrateButton.image.sprite = buttonChangeSprite;
                shoeButton.image.sprite = buttonNormalSprite;
                hairButton.image.sprite = buttonNormalSprite;
                trouserButton.image.sprite = buttonNormalSprite;
                clothesButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = true;
                isEnterGunView = false;
                currentShowType = ShowType.DECORATE;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 7;
                loopVerticalScrollRect.RefreshCells();
                
            });
            // The handgun sub-tab selects OTHER_GUN, the same type and count of 8 that the
            // top-level weapon tab selects.
            handGunButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                handGunButton.image.sprite = buttonChangeSprite;
                smgButton.image.sprite = buttonNormalSprite;
                shotGunButton.image.sprite = buttonNormalSprite;
                assaultRifleButton.image.sprite = buttonNormalSprite;
                sniperButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.OTHER_GUN;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 8;
                loopVerticalScrollRect.RefreshCells();
            });

            smgButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                smgButton.image.sprite = buttonChangeSprite;
                handGunButton.image.sprite = buttonNormalSprite;
                shotGunButton.image.sprite = buttonNormalSprite;
                assaultRifleButton.image.sprite = buttonNormalSprite;
                sniperButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.SMG_GUN;
                
                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 19;
                loopVerticalScrollRect.RefreshCells();
            });

            shotGunButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                shotGunButton.image.sprite = buttonChangeSprite;
                smgButton.image.sprite = buttonNormalSprite;
                handGunButton.image.sprite = buttonNormalSprite;
                assaultRifleButton.image.sprite = buttonNormalSprite;
                sniperButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.SHOT_GUN;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 19;
                loopVerticalScrollRect.RefreshCells();
            });

            // The assault rifle button selects ARLMG_GUN, with 19 cells, the same count as the SMG
            // and shotgun tabs.
            assaultRifleButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                assaultRifleButton.image.sprite = buttonChangeSprite;
                shotGunButton.image.sprite = buttonNormalSprite;
                smgButton.image.sprite = buttonNormalSprite;
                handGunButton.image.sprite = buttonNormalSprite;
                sniperButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.ARLMG_GUN;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 19;
                loopVerticalScrollRect.RefreshCells();
            });

            sniperButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                sniperButton.image.sprite = buttonChangeSprite;
                assaultRifleButton.image.sprite = buttonNormalSprite;
                shotGunButton.image.sprite = buttonNormalSprite;
                smgButton.image.sprite = buttonNormalSprite;
                handGunButton.image.sprite = buttonNormalSprite;
                
                isEnterDecorateView = false;
                isEnterGunView = true;
                currentShowType = ShowType.SNIPER_GUN;

                loopVerticalScrollRect.ClearCells();
                loopVerticalScrollRect.totalCount = 18;
                loopVerticalScrollRect.RefreshCells();
                
            });
        }

        /// <summary>
        /// Passes a decoration pick to the preview's CharacterManager; this only works once
        /// CreatePlayerCharacter has set cm during OnEnter.
        /// </summary>
        public void ChangeDecorate(DecorateType dType, int index)
        {
            cm.ChangeDecorate(dType, index);
        }

        /// <summary>
        /// Passes a gun pick by index to the GunManager found on the preview's gun_root in
        /// CreatePlayerCharacter.
        /// </summary>
        public void ChangeGun(int index)
        {
            gm.CreateGun(index);
        }

        /// <summary>
        /// Redraws the visible cells with the current count, so item cells can update without a tab
        /// change or a ClearCells call.
        /// </summary>
        public void ChooseButtonRefresh()
        {
            loopVerticalScrollRect.RefreshCells();
        }

        /// <summary>
        /// Sets the page, flags and button sprites for a tab without changing the cell count, which
        /// each caller sets itself. Only the button group of the chosen page is updated, so the
        /// other group keeps whatever sprites it had; PLAYER is handled like CLOTHES and WEAPON
        /// like OTHER_GUN.
        /// </summary>
        private void DisplayChangeButton(ShowType showType)
        {
            switch (showType)
            {
                case ShowType.PLAYER:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);

                    isEnterDecorateView = true;
                    isEnterGunView = false;
                    
                    clothesButton.image.sprite = buttonChangeSprite;
                    trouserButton.image.sprite = buttonNormalSprite;
                    hairButton.image.sprite = buttonNormalSprite;
                    shoeButton.image.sprite = buttonNormalSprite;
                    decrateButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.WEAPON:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);
                    isEnterDecorateView = false;
                    isEnterGunView = true;
                    
                    handGunButton.image.sprite = buttonChangeSprite;
                    smgButton.image.sprite = buttonNormalSprite;
                    shotGunButton.image.sprite = buttonNormalSprite;
                    assaultRifleButton.image.sprite = buttonNormalSprite;
                    sniperButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.CLOTHES:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);

                    isEnterDecorateView = true;
                    isEnterGunView = false;

                    clothesButton.image.sprite = buttonChangeSprite;
                    trouserButton.image.sprite = buttonNormalSprite;
                    hairButton.image.sprite = buttonNormalSprite;
                    shoeButton.image.sprite = buttonNormalSprite;
                    decrateButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.HAIR:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);

                    isEnterDecorateView = true;
                    isEnterGunView = false;
                    
                    hairButton.image.sprite = buttonChangeSprite;
                    trouserButton.image.sprite = buttonNormalSprite;
                    clothesButton.image.sprite = buttonNormalSprite;
                    shoeButton.image.sprite = buttonNormalSprite;
                    decrateButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.PANTS:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);

                    isEnterDecorateView = true;
                    isEnterGunView = false;

                    trouserButton.image.sprite = buttonChangeSprite;
                    clothesButton.image.sprite = buttonNormalSprite;
                    hairButton.image.sprite = buttonNormalSprite;
                    shoeButton.image.sprite = buttonNormalSprite;
                    decrateButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.SHOES:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);

                    isEnterDecorateView = true;
                    isEnterGunView = false;
                    
                    shoeButton.image.sprite = buttonChangeSprite;
                    hairButton.image.sprite = buttonNormalSprite;
                    trouserButton.image.sprite = buttonNormalSprite;
                    clothesButton.image.sprite = buttonNormalSprite;
                    decrateButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.DECORATE:
                    playerBackGround.SetActive(true);
                    weaponBackGround.SetActive(false);
                    playerCutPage.SetActive(true);
                    weaponCutPage.SetActive(false);


                    isEnterDecorateView = true;
                    isEnterGunView = false;
                    
                    decrateButton.image.sprite = buttonChangeSprite;
                    shoeButton.image.sprite = buttonNormalSprite;
                    hairButton.image.sprite = buttonNormalSprite;
                    trouserButton.image.sprite = buttonNormalSprite;
                    clothesButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.OTHER_GUN:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);

                    isEnterDecorateView = false;
                    isEnterGunView = true;
                    
                    handGunButton.image.sprite = buttonChangeSprite;
                    smgButton.image.sprite = buttonNormalSprite;
                    shotGunButton.image.sprite = buttonNormalSprite;
                    assaultRifleButton.image.sprite = buttonNormalSprite;
                    sniperButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.ARLMG_GUN:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);

                    isEnterDecorateView = false;
                    isEnterGunView = true;

                    assaultRifleButton.image.sprite = buttonChangeSprite;
                    shotGunButton.image.sprite = buttonNormalSprite;
                    smgButton.image.sprite = buttonNormalSprite;
                    handGunButton.image.sprite = buttonNormalSprite;
                    sniperButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.SHOT_GUN:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);

                    isEnterDecorateView = false;
                    isEnterGunView = true;
                    
                    shotGunButton.image.sprite = buttonChangeSprite;
                    smgButton.image.sprite = buttonNormalSprite;
                    handGunButton.image.sprite = buttonNormalSprite;
                    assaultRifleButton.image.sprite = buttonNormalSprite;
                    sniperButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.SMG_GUN:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);

                    isEnterDecorateView = false;
                    isEnterGunView = true;
                    
                    smgButton.image.sprite = buttonChangeSprite;
                    handGunButton.image.sprite = buttonNormalSprite;
                    shotGunButton.image.sprite = buttonNormalSprite;
                    assaultRifleButton.image.sprite = buttonNormalSprite;
                    sniperButton.image.sprite = buttonNormalSprite;
                    break;
                case ShowType.SNIPER_GUN:
                    playerBackGround.SetActive(false);
                    weaponBackGround.SetActive(true);
                    playerCutPage.SetActive(false);
                    weaponCutPage.SetActive(true);


                    isEnterDecorateView = false;
                    isEnterGunView = true;
                    
                    sniperButton.image.sprite = buttonChangeSprite;
                    assaultRifleButton.image.sprite = buttonNormalSprite;
                    shotGunButton.image.sprite = buttonNormalSprite;
                    smgButton.image.sprite = buttonNormalSprite;
                    handGunButton.image.sprite = buttonNormalSprite;
                    break;
            }
        }
    }
}
