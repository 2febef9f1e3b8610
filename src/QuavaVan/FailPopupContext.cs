/*
 * Binds the fail popup's context to UIType.FailMenu.
 */
using LitJson;
using UnityEngine;

namespace QuavaVan {
    public class FailPopupContext : BaseContext {
        public FailPopupContext() : base(UIType.FailMenu) {

        }
    }
}
