/*
 * Offers two diamond packs when the player lacks diamonds. InitPanel picks a "just enough" pack
 * and a "best value" pack from the IAP catalog and shows their prices. UpdatePanel then fills the
 * names, descriptions and icons from those two picks. Both buttons destroy the panel and start the
 * purchase of their pack. Language-change updates are subscribed and unsubscribed only when
 * GameModel.IsTestMode is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class FundingModalPanel : AlertModalPanel
    {
        public MeshText EnoughValueLabel;
        public MeshText BestValueLabel;
        public MeshText EnoughValueText;
        public MeshText BestValueText;
        public MeshText EnoughValuePrice;
        public MeshText BestValuePrice;

        public Image EnoughValueIcon;
        public Image BestValueIcon;

        private TapHeroIAPItem m_enoughValueIAP;
        private TapHeroIAPItem m_bestValueIAP;


        private string m_locTitle = "NOT_ENOUGH_DIAMOND";
        private string m_locJustEnoughLabel = "JUST_ENOUGH";
        private string m_locBestValueLabel = "BEST_VALUE";
        private string m_locFreeDiamondsButtonText = "FREE";
        private string shopButtonText = "STORE";

        protected override void Start()
        {
            base.Start();

            // Outside test mode the panel returns early and does not follow language changes.
            if (!GameModel.IsTestMode)
            {
                return;
            }

            LocalizationModel.LanguageChangedDelegate += this.UpdateLanguage;
        }

        protected override void OnDestroy()
        {
            if (GameModel.IsTestMode)
            {
                LocalizationModel.LanguageChangedDelegate -= this.UpdateLanguage;
            }

            base.OnDestroy();
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            UpdatePanel();
        }

        /// <summary>
        /// Needs at least one item with ItemClass "Diamonds", because indexing at Length - 1 throws
        /// on an empty array. "Just enough" is the smallest pack whose Amount is at least
        /// iDiamondNeeded, or the largest pack if none is. "Best value" is the next larger pack, or
        /// the largest. Example: amounts 100, 500, 1200 with 300 needed give 500 and 1200. With
        /// 2000 needed, both picks are 1200. iConversionItem is not read.
        /// </summary>
        public void InitPanel(int iDiamondNeeded, string iConversionItem)
        {
            // Get sorted dictionaries or new lists passed only by diamonds.
            var tapHeroItemsDiamond =
                IAPModel.Instance.TapHeroItems.Values.Where(x => x.ItemClass == "Diamonds").ToArray();

            // Packs are sorted by Amount in ascending order, so the last element is the largest
            // and the index loop below walks from the smallest pack upward.
            var arrayDimaondType = tapHeroItemsDiamond.OrderBy(x => x.Amount).ToArray();
            var maxDimaondType = arrayDimaondType[arrayDimaondType.Length - 1];

            m_enoughValueIAP = maxDimaondType;

            var iAPListIndex = 0;
            var dicLength = arrayDimaondType.Length;
            foreach (var item in arrayDimaondType)
            {
                if (item.Amount >= iDiamondNeeded)
                {
                    m_enoughValueIAP = item;
                    break;
                }
                iAPListIndex++;
            }
            EnoughValuePrice.Text = m_enoughValueIAP.LocalizedPrice;

            // The loop leaves iAPListIndex at Length when no pack is big enough, so this check
            // also falls back to the largest pack.
            if (iAPListIndex + 1 < dicLength)
            {
                m_bestValueIAP = arrayDimaondType[iAPListIndex + 1];
            }
            else
            {
                m_bestValueIAP = maxDimaondType;
            }

            BestValuePrice.Text = m_bestValueIAP.LocalizedPrice;

            UpdatePanel();
        }

        /// <summary>
        /// Reads m_enoughValueIAP and m_bestValueIAP, so it must not run before InitPanel.
        /// </summary>
        public void UpdatePanel()
        {
            var localizationModel = LocalizationModel.Instance;
            Title.Text = localizationModel.GetLocalizedString(m_locTitle);
            EnoughValueLabel.Text = localizationModel.GetLocalizedString(m_enoughValueIAP.Description);
            BestValueLabel.Text = localizationModel.GetLocalizedString(m_bestValueIAP.Description);
            EnoughValueText.Text = m_enoughValueIAP.Name;
            BestValueText.Text = m_bestValueIAP.Name;
            EnoughValueIcon.sprite = IconsCache.Instance.Diamonds[GetImageIndex(m_enoughValueIAP.Amount)];
            BestValueIcon.sprite = IconsCache.Instance.Diamonds[GetImageIndex(m_bestValueIAP.Amount)];
        }

        public void JustEnoughButtonPressed()
        {
            // The panel is destroyed before the purchase starts.
            Destroy();
            IAPModel.Instance.PurchaseIAP(m_enoughValueIAP.ItemId);
        }

        public void BestValueButtonPressed()
        {
            Destroy();
            IAPModel.Instance.PurchaseIAP(m_bestValueIAP.ItemId);
        }

        /// <summary>
        /// Maps a pack size to an index into IconsCache.Diamonds by upper bound. Example: 500 gives
        /// 1, 501 gives 2, and anything above 6500 gives 5, so that array needs at least six
        /// sprites.
        /// </summary>
        private int GetImageIndex(int amount)
        {
            if (amount <= 180)
            {
                return 0;
            }
            else if (amount <= 500)
            {
                return 1;
            }
            else if (amount <= 1200)
            {
                return 2;
            }
            else if (amount <= 3100)
            {
                return 3;
            }
            else if (amount <= 6500)
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }
    }
}
