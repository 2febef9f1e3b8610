/*
 * Binds the fight scene's context to UIType.FightSceneMenu.
 */
using LitJson;
using UnityEngine;

namespace QuavaVan {
    public class FightSceneContext : BaseContext {
        public FightSceneContext() : base(UIType.FightSceneMenu) {

        }
    }
}
