/*
 * Start screen: loads the GameData asset asynchronously, hands it to DataCenter, then swaps the
 * loading image for a localized prompt and a finger icon and arms the play button. Play clears the
 * context stack and loads the home scene. Pausing this view destroys it.
 */
namespace QuavaVan
{
    using UnityEngine;
    using System.Collections;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using QuameVik;

    public class StartSceneContext : BaseContext
    {
        public StartSceneContext():base(UIType.StartSceneMenu){}        
    }

    public class StartSceneView : BaseView
    {
        public Text txt;
        public Image load;
        public Image finger;
        public Button playButton;        

        public override void OnEnter(BaseContext context)
        {
            // Loading starts before base.OnEnter. The play button gets its listener only after
            // loading, so earlier taps do nothing here.
            StartCoroutine(Load());
            base.OnEnter(context);
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            DestroySelf();
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        IEnumerator Load()
        {
            ResourceRequest request = Resources.LoadAsync("Data/GameData");
            yield return request;
            // as yields null if the asset is not GameData, and that value still goes to
            // DataCenter.Init.
            var gameData = request.asset as GameData;

            DataCenter.Instance.Init("0", gameData);
            load.gameObject.SetActive(false);
            txt.gameObject.SetActive(true);
            finger.gameObject.SetActive(true);
            txt.text = LTLocalization.GetText("1");

            playButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                // Disabling the button on the first tap keeps later taps from running this
                // listener again.
                playButton.enabled = false;
                Singleton<ContextManager>.Instance.ClearStack();
                SceneLoader.Instance.LoadHomeScene();

            });
        }
    }
}
