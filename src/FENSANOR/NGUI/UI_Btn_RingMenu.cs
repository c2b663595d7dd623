/*
 * Builds one ring-menu button. Setup stores the wheel, the bundle ID and the slot index. Each
 * enable loads that bundle's texture into the icon while a loading group is shown, and a click
 * reports the slot index back to the wheel.
 */
using UnityEngine;
using System.Collections;

namespace FENSANOR.NGUI
{
    [ManagedBehaviourManager("WindowManager")]
    public class UI_Btn_RingMenu : ManagedBehaviour
    {
        private UIObjectWheel _objectWheel;

        public UITexture iconRef;

        public GameObject groupLoading;

        private string _bundleID;
        private int _index;

        public void Setup(UIObjectWheel inObjectWheel, string inBundleID, int inIndex)
        {
            _objectWheel = inObjectWheel;
            _index = inIndex;
            _bundleID = inBundleID;
            base.gameObject.name = _bundleID;
        }

        public override void MOnEnable()
        {
            base.MOnEnable();
            // The load runs on SYBEVAN.instance rather than on this component, so it is tied to
            // that object's lifetime. It repeats on every enable and needs Setup to have set
            // _bundleID first.
            SYBEVAN.instance.StartCoroutine(SetTexture());
        }

        public void BtnClicked()
        {
            _objectWheel.BtnClicked(_index);
        }

        private IEnumerator SetTexture()
        {
            Loading(true);
            Texture2D iconStore = null;
            yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(_bundleID, (Texture2D loadedAsset) =>
            {
                iconStore = loadedAsset;
            }));
            if (iconStore != null && iconRef != null)
            {
                iconRef.mainTexture = iconStore;
                iconRef.MakePixelPerfect();
            }

            Loading(false);
        }

        private void Loading(bool inLoading)
        {
            SharedUtils.SetActiveUI(groupLoading, inLoading);
        }
    }

}
