/*
 * Confirms a finished purchase by listing the bought goods. Both InitPanel overloads route each
 * item through AddItem. AddItem handles only Diamond: it instantiates IAPDiamondsItemPrefab under
 * ItemArea and passes the amount to IAPItemUI. Any other type adds nothing. From Start until
 * OnDestroy the panel listens for language changes and relocalizes its title and OK label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class SuccessIAPModalPanel : ModalPanel
    {
        public MeshText Title;
        public MeshText OkLabel;
        public MeshText DiamondsValue;

        public Transform ItemArea;
        public GameObject IAPDiamondsItemPrefab; 

        private int m_DiamondsToSpawn;

        protected override void Start()
        {
            base.Start();
            
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        public void InitPanel(List<KeyValuePair<IAPItemType, double>> cartList)
        {
            // Adds one row per pair, so a cart with two diamond entries produces two rows.
            foreach(KeyValuePair<IAPItemType, double> pair in cartList)
            {
                AddItem(pair.Key, pair.Value);
            }
        }

        public void InitPanel(IAPItemType item, double value)
        {
            AddItem(item, value);
        }

        private void AddItem(IAPItemType type, double value)
        {
            switch (type)
            {
                case IAPItemType.Diamond:
                    CreateItemDiamond(value);
                    break;
                // Types without a case are ignored, and no row appears for them.
                default:
                    break;
            }
        }

        private void CreateItemDiamond(double value)
        {
            GameObject item = Instantiate(IAPDiamondsItemPrefab, ItemArea);
            item.GetComponent<IAPItemUI>().Initialize(value);
        }

        public void YesButtonPressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            HideAndDestroyPanel();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Title);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(OkLabel);
        }

        /// <summary>
        /// Waits waitTime seconds of scaled time, then closes the panel the same way the OK button
        /// does.
        /// </summary>
        IEnumerator DestroyAfterDiamonds(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            HideAndDestroyPanel();
        }
    }
}
