/*
 * Shows the achievement list as a masked popup. On first entry it creates a mask and places the
 * view just in front of it. It also builds one row per entry of the game data's achievement array,
 * filling the icon, a localized title and explanation, the count, the lock state and a tier
 * number. Later entries only reactivate the existing mask and rows, so the list is built once per
 * view instance. Exit hides the view and mask instead of destroying them, and the return button
 * plays a click and pops the context stack.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;
namespace QuavaVan
{
    public class AchievementPopupView : BaseView
    {
        /// <summary>
        /// Row template. It must contain children at the paths icon, icon/Text, title, explain,
        /// Image/Text and Image/lock, because DisplayAchievement looks each one up by path.
        /// </summary>
        public GameObject itemPrefab;
        /// <summary>
        /// Container that every created row is parented to.
        /// </summary>
        public Transform parent;
        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            // A null mask marks the first entry, and only then is the list built, so rows are
            // created once per view instance.
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                // Taking the index right after the mask makes the view the mask's next sibling, so
                // the view renders in front of its mask.
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
                CreateAchievementList();
            }
            else
            {
                mask.gameObject.SetActive(true);
            }
        }
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public void ReturnCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Pop();
        }

        public void CreateAchievementList()
        {
            // Rows follow array order, and the loop index also picks the localization keys in
            // DisplayAchievement.
            Achievement[] acAray = DataCenter.Instance.GameData.achievementArray;
            for (int i = 0; i < acAray.Length; i++)
            {
                Achievement ac = acAray[i];
                GameObject fb = Instantiate(itemPrefab);
                fb.transform.SetParent(parent);
                // SetParent keeps world scale by default, which can change localScale under a
                // scaled parent, so resetting it keeps rows at prefab size.
                fb.transform.localScale = Vector3.one;
                DisplayAchievement(fb, ac, i);
            }
        }
        /// <summary>
        /// Fills one row. The index selects two consecutive localization keys starting at 51 +
        /// 2×index; for example, index 3 gives title key 57 and explanation key 58.
        /// </summary>
        void DisplayAchievement(GameObject fb,Achievement ac,int index)
        {
            Transform icon = fb.transform.Find("icon");
            icon.GetComponent<Image>().sprite = ac.profile;

            Transform title = fb.transform.Find("title");
            title.GetComponent<Text>().text = LTLocalization.GetText((51 + index*2) + "");

            Transform explaion = fb.transform.Find("explain");
            explaion.GetComponent<Text>().text = LTLocalization.GetText((51 + index *2 + 1) + "");

            Transform countTransform = fb.transform.Find("Image/Text");
            Text t = countTransform.GetComponent<Text>();
            t.text = ac.count + "";

            Transform lockObj = fb.transform.Find("Image/lock");
            GameObject lockIcon = lockObj.gameObject;
            // A count of zero or less shows the lock and hides the count text. Any positive count
            // shows the count and then sets the tier label.
            if (ac.count <= 0)
            {
                t.gameObject.SetActive(false);
                lockIcon.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(true);
                lockIcon.SetActive(false);

                Transform t1 = fb.transform.Find("icon/Text");
                Text t1Text = t1.GetComponent<Text>();
                // The tier rises from 1 through per-type thresholds; for example, a Killer count
                // of 120 falls in 50–199 and shows 2. A positive count below the lowest threshold,
                // or a type with no case here such as ShootingMaster, leaves the label as the
                // prefab had it.
                switch (ac.type)
                {
                    case AchievementType.Killer:
                        if (ac.count >= 10 && ac.count < 50)
                        {
                            t1Text.text = 1+"";
                        }
                        else if (ac.count >= 50 && ac.count < 200)
                        {
                            t1Text.text = 2 + "";
                        }
                        else if (ac.count >= 200 && ac.count < 500)
                        {
                            t1Text.text = 3 + "";
                        }
                        else if (ac.count >= 500 && ac.count < 1000)
                        {
                            t1Text.text = 4 + "";
                        }
                        else if (ac.count >= 1000)
                        {
                            t1Text.text = 5 + "";
                        }
                        break;
                    case AchievementType.CoinReward:
                        // CoinReward uses wider bands: 10,000–49,999 is tier 1, 50,000–999,999 is
                        // tier 2 and one million or more is tier 3.
                        if (ac.count >= 10000 && ac.count < 50000)
                        {
                            t1Text.text = 1 + "";
                        }
                        else if (ac.count >= 50000 && ac.count < 1000000)
                        {
                            t1Text.text = 2 + "";
                        }
                        else if (ac.count >= 1000000)
                        {
                            t1Text.text = 3 + "";
                        }
                        break;
                    case AchievementType.WeaponMaster:
                        if (ac.count >= 10 && ac.count < 30)
                        {
                            t1Text.text = 1 + "";
                        }
                        else if (ac.count >= 30 && ac.count < 50)
                        {
                            t1Text.text = 2 + "";
                        }
                        else if (ac.count >= 50)
                        {
                            t1Text.text = 3 + "";
                        }
                        break;
                    case AchievementType.DemonHunter:
                        if (ac.count >= 10 && ac.count < 50)
                        {
                            t1Text.text = 1 + "";
                        }
                        else if (ac.count >= 50 && ac.count < 100)
                        {
                            t1Text.text = 2 + "";
                        }
                        else if (ac.count >= 100)
                        {
                            t1Text.text = 3 + "";
                        }
                        break;
                    case AchievementType.FashionInsider:
                        if (ac.count >= 10 && ac.count < 30)
                        {
                            t1Text.text = 1 + "";
                        }
                        else if (ac.count >= 30 && ac.count < 50)
                        {
                            t1Text.text = 2 + "";
                        }
                        else if (ac.count >= 50)
                        {
                            t1Text.text = 3 + "";
                        }
                        break;
                }
            }
        }
    }

}
